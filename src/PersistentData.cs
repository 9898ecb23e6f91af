/*
 * Keeps one scene-surviving object holding the player's progress and settings, mirrored into a
 * ScoreData record that is stored as a binary file beside the app. LoadGameData must run first: it
 * reads the file or builds defaults, fills these fields, rewrites the file and leaves scene 0 for
 * scene 1. SaveGameData copies the fields back and writes the record, and the two smaller loaders
 * re-read a single per-difficulty slot. Some values are static so other scripts can read them
 * without the instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;

[Serializable]
public class PersistentData : MonoBehaviour {

	/// <summary>
	/// Set by the first Awake; later copies destroy themselves, so other scripts reach the live
	/// object through this.
	/// </summary>
	public static PersistentData instance = null;
	public ScoreData data;
	/// <summary>
	/// Static, like palette, paletteNum and sens, so other scripts share them without the instance;
	/// saving copies them from here.
	/// </summary>
	public static string character;
	public static string palette;

	public int diaCount;
	public int bossLvlReached;
	public int bossLvlSelect;
	public int difficulty;
	public int gameStarts;
	public static int paletteNum;


	public float musicVolume;
	public float audioVolume;
	public static float sens;
	public float highScore;

	public float selectArrowPosition;

	public bool musicMuted;
	public bool audioMuted;
	public bool tutorial;
	public bool bundlePurchased;
	public bool[] unlockedCharacters;


	public bool tablet;
	public bool infiniteAmmo;
	public bool doubleDiamActive;
	public bool ratedGame;
	public bool startWithShield;

	/// <summary>
	/// Play time up to the last save; SaveGameData adds the seconds counted since
	/// timeSinceLastSave.
	/// </summary>
	public TimeSpan totalPlayTime;
	/// <summary>
	/// Seconds since startup at the last save, zero before the first save.
	/// </summary>
	public TimeSpan timeSinceLastSave;


	public DateTime doubleDiamStart;
	BinaryFormatter bf;
	FileStream file;

	void Awake()
	{
		// Only the first instance survives scene loads; any later copy is destroyed, though the
		// rest of Awake still runs on it.
		if(instance == null)
		{
			DontDestroyOnLoad (gameObject);
			instance = this;
		}
		else if(instance != this)
		{
			Destroy (gameObject);
		}
		Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
		Debug.Log ("Set Environment Variable.");

		infiniteAmmo = false;
		Application.targetFrameRate = 60;
	}

	void Update() {
		// Escape saves into the slot of the current difficulty before quitting, so progress is
		// kept on that exit path.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			SaveGameData(difficulty);
			Application.Quit();
		}
	}

	/// <summary>
	/// Drops the last segment of the platform folder and appends the file name, so a data path of
	/// /a/b/Data with file f gives /a/b/f. On iOS it climbs from the documents folder and re-enters
	/// its Documents subfolder.
	/// </summary>
	public static string pathForDocumentsFile(string filename) {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
			path = path.Substring(0, path.LastIndexOf('/'));
			return Path.Combine(Path.Combine(path, "Documents/"), filename);
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			string path = Application.persistentDataPath;
			path = path.Substring(0, path.LastIndexOf('/'));
			return Path.Combine (path, filename);
		}
		else {
			string path = Application.dataPath;
			path = path.Substring(0, path.LastIndexOf('/'));
			return Path.Combine (path, filename);
		}
	}
		
	/// <summary>
	/// i selects the difficulty slot, 0 to 4 by the ScoreData array size, that receives the high
	/// score and boss level; all other fields are copied whole.
	/// </summary>
	public void SaveGameData(int i)
	{
		bf = new BinaryFormatter ();
		string filename = pathForDocumentsFile ("ArcherDash2GameData.dat");
		FileStream file = new FileStream (filename, FileMode.OpenOrCreate, FileAccess.ReadWrite);

		data.bossLvlReached [i] = bossLvlReached;
		// The array is shared by reference, not copied, so later changes to unlockedCharacters
		// also reach data.
		data.unlockedCharacters = unlockedCharacters;
		data.character = character;
		data.highScore [i] = highScore;
		data.diaCount = diaCount;
		data.bossLvlSelect = bossLvlSelect;
		data.audioVolume = audioVolume;
		data.musicVolume = musicVolume;
		data.sens = sens;
		data.difficulty = difficulty;
		data.musicMuted = musicMuted;
		data.audioMuted = audioMuted;
		data.selectArrowPosition = selectArrowPosition;
		data.tutorial = tutorial;
		// Adds only the real time elapsed since the previous save: with 100 s stored, 250 s since
		// startup and the last save at 200 s, the total becomes 150 s. Fractions of a second are
		// dropped by the int casts.
		data.totalPlayTime = totalPlayTime +  new TimeSpan(0, 0, (int)Time.realtimeSinceStartup) - timeSinceLastSave;
		// Keeps the in-memory total equal to what was written, so the next save builds on it.
		totalPlayTime = data.totalPlayTime;
		data.tablet = tablet;
		data.bundlePurchased = bundlePurchased;
		data.doubleDiamStart = doubleDiamStart;
		data.ratedGame = ratedGame;
		data.gameStarts = gameStarts;
		data.palette = palette;
		data.paletteNum = paletteNum;
		bf.Serialize (file, data);
		file.Close ();

		// Marks this moment so the next save counts only the time after it.
		timeSinceLastSave = new TimeSpan(0, 0, (int)Time.realtimeSinceStartup);
	}


	/// <summary>
	/// Re-reads the entire file into data, replacing anything not yet saved there, and takes just
	/// the high score of slot i.
	/// </summary>
	public void LoadHighScore(int i)
	{
		string filename = pathForDocumentsFile ("ArcherDash2GameData.dat");
		BinaryFormatter bf = new BinaryFormatter ();
		FileStream file = new FileStream (filename, FileMode.OpenOrCreate, FileAccess.Read);
			
		data = (ScoreData)bf.Deserialize (file);
		highScore = data.highScore [i];

		file.Close ();
	}

	public void LoadBossUnlocks(int i)
	{
		string filename = pathForDocumentsFile ("ArcherDash2GameData.dat");
		BinaryFormatter bf = new BinaryFormatter ();
		FileStream file = new FileStream (filename, FileMode.OpenOrCreate, FileAccess.Read);

		data = (ScoreData)bf.Deserialize (file);
		bossLvlReached = data.bossLvlReached [i];

		file.Close ();
	}



	/// <summary>
	/// Loads or creates the save, sets every field from it or from a default, rewrites the file
	/// with the merged record and leaves scene 0 for scene 1. The argument is overwritten by the
	/// stored difficulty (0 for a new file), so it never selects the slot. A file that fails to
	/// deserialize is closed and the error rethrown, leaving the fields untouched.
	/// </summary>
	public void LoadGameData(int i)
	{
		bool loadedData = false;
		string filename = pathForDocumentsFile ("ArcherDash2GameData.dat");
		Debug.Log (filename);

		// A missing file creates an empty one, and every branch below then takes its default and
		// writes it into data too.
		if (!File.Exists (filename))
		{
			data = new ScoreData();
			bf = new BinaryFormatter ();
			file = new FileStream (filename, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
			loadedData = false;
		}
		else {
			bf = new BinaryFormatter ();
			file = new FileStream (filename, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
			try
			{
				data = (ScoreData)bf.Deserialize (file);
			}
			catch
			{
				file.Close ();
				throw;
			}
			loadedData = true;

		}

		if (loadedData)
		{
			difficulty = data.difficulty;
			// The stored difficulty chooses which slot of the per-difficulty arrays is read below.
			i = difficulty;
		}
		else
		{
			data.difficulty = 0;
			difficulty = 0;
			i = difficulty;
		}
		if (loadedData) {
			bossLvlReached = data.bossLvlReached [i];
			Debug.Log(string.Format("Boss Level Reached was not null, reading data. Boss Level Reached is {0}", bossLvlReached));
		}
		else
		{
			for (int j = 0; j < 5; j++)
			{
				data.bossLvlReached [j] = 0;
			}
			bossLvlReached = 0;
			Debug.Log(string.Format("Boss Level Reached was null, creating data. Highscore is {0}", bossLvlReached));
		}

		if (loadedData) {
			highScore = data.highScore [i];
			Debug.Log(string.Format("Highscore was not null, reading data. Highscore is {0}", highScore));
		}
		else
		{
			for (int j = 0; j < 5; j++)
			{
				data.highScore [j] = 0;
			}
			highScore = 0;
			Debug.Log(string.Format("Highscore was null, creating data. Highscore is {0}", highScore));
		}

		// A false first entry counts as missing data, so the list is reset with only the first
		// character unlocked and the other 14 locked.
		if (data.unlockedCharacters [0] && loadedData) {
			unlockedCharacters = data.unlockedCharacters;
			Debug.Log("Unlocked Characters was not null, reading data.");
		}
		else
		{
			data.unlockedCharacters [0] = true;
			for (int j = 1; j < 15; j++)
			{
				data.unlockedCharacters[j] = false;
			}
			unlockedCharacters = data.unlockedCharacters;
			Debug.Log("Unlocked Characters was null, creating data.");
		}

		// A null stored name falls back to the fixed default character.
		if (data.character != null && loadedData) {
			character = data.character;
			Debug.Log(string.Format("Current character was not null, reading data. Current charater is {0}", character));
		}
		else
		{
			data.character = "RobinHood";
			character = "RobinHood";
			Debug.Log (string.Format("Current character was null, creating data. Current charater is {0}", character));
		}

		if (loadedData) {
			diaCount = data.diaCount;
			Debug.Log (string.Format("Diamond Count was not null, reading data. Diamond Count is {0}", diaCount));
		}
		else
		{
			data.diaCount = 10;
			diaCount = 10;
			Debug.Log (string.Format("Diamond Count was null, creating data. Diamond Count is {0}", diaCount));
		}

		if (loadedData) {
			bossLvlSelect = data.bossLvlSelect;
			Debug.Log (string.Format("Selected Boss was not null, reading data. Selected Boss is {0}", bossLvlSelect));
		}
		else
		{
			data.bossLvlSelect = 0;
			bossLvlSelect = 0;
			Debug.Log (string.Format("Selected Boss was null, creating data. Selected Boss is {0}", bossLvlSelect));
		}

		if (loadedData) {
			selectArrowPosition = data.selectArrowPosition;
			Debug.Log ("Select Arrow Position was not null, reading data.");
		}
		else
		{
			data.selectArrowPosition = 32;
			selectArrowPosition = 32;
			Debug.Log ("Select Arrow Position was null");
		}

		if (loadedData) {
			audioMuted = data.audioMuted;
			Debug.Log ("Audio Muted Position was not null, reading data.");
		}
		else
		{
			data.audioMuted = false;
			audioMuted = false;
			Debug.Log ("Audio Muted Position was null");
		}

		if (loadedData) {
			musicMuted = data.musicMuted;
			Debug.Log ("Music Muted Position was not null, reading data.");
		}
		else
		{
			data.musicMuted = false;
			musicMuted = false;
			Debug.Log ("Music Muted Position was null");
		}

		if (loadedData) {
			musicVolume = data.musicVolume;
			Debug.Log ("Music Volume Position was not null, reading data.");
		}
		else
		{
			data.musicVolume = 0.3f;
			musicVolume = 0.3f;
			Debug.Log ("Music Volume Position was null");
		}

		if (loadedData) {
			audioVolume = data.audioVolume;
			Debug.Log ("Audio Volume Position was not null, reading data.");
		}
		else
		{
			data.audioVolume = 1f;
			audioVolume = 1f;
			Debug.Log ("Audio Volume Position was null");
		}

		if (loadedData) {
			sens = data.sens;
			Debug.Log ("Sensitivity Position was not null, reading data.");
		}
		else
		{
			data.sens = 1f;
			sens = 1f;
			Debug.Log ("Sensitivity Position was null");
		}

		if (loadedData) {
			totalPlayTime = data.totalPlayTime;
			Debug.Log ("Total Play Time Position was not null, reading data.");
		}
		else
		{
			data.totalPlayTime = new TimeSpan(0,0,0);
			totalPlayTime = new TimeSpan(0, 0, 0);
			Debug.Log ("Total Play Time Position was null");
		}

		if (loadedData) {
			tutorial = data.tutorial;
			Debug.Log ("Tutorial Position was not null, reading data.");
		}
		else
		{
			data.tutorial = true;
			tutorial = true;
			Debug.Log ("Tutorial Position was null");
		}

		if (loadedData) {
			tablet = data.tablet;
			Debug.Log ("Tablet Position was not null, reading data.");
		}
		else
		{
			data.tablet = false;
			tablet = false;
			Debug.Log ("Tablet Position was null");
		}

		if (loadedData) {
			bundlePurchased = data.bundlePurchased;
			Debug.Log (string.Format("Bundle Purchased Position was not null, reading data. {0}", bundlePurchased));
		}
		else
		{
			data.bundlePurchased = false;
			bundlePurchased = false;
			Debug.Log (string.Format("Bundle Purchased Position was null, {0}", bundlePurchased));
		}

		if (loadedData) {
			doubleDiamStart = data.doubleDiamStart;
			Debug.Log (string.Format("Doublie Diamond Date Position was not null, {0}", doubleDiamStart.ToString()));
		}
		else
		{
			data.doubleDiamStart = new DateTime(17, 1, 1);
			doubleDiamStart = new DateTime(17, 1, 1);
			Debug.Log (string.Format("Doublie Diamond Date Position was null, {0}", doubleDiamStart.ToString()));
		}

		if (loadedData) {
			ratedGame = data.ratedGame;
			Debug.Log (string.Format("Rated Game Position was not null, reading data. {0}", ratedGame));
		}
		else
		{
			data.ratedGame = false;
			ratedGame = false;
			Debug.Log (string.Format("Rated Game Position was null, {0}", ratedGame));
		}

		if (loadedData) {
			gameStarts = data.gameStarts;
			Debug.Log (string.Format("Game Starts Position was not null, reading data. {0}", gameStarts));
		}
		else
		{
			data.gameStarts = 0;
			gameStarts = 0;
			Debug.Log (string.Format("Game Starts Position was null, {0}", gameStarts));
		}

		// A null palette name falls back to Default even when the file loaded.
		if (data.palette != null && loadedData) {
			palette = data.palette;
			Debug.Log (string.Format("Palette was not null, reading data. {0}", palette));
		}
		else
		{
			data.palette = "Default";
			palette = "Default";
			Debug.Log (string.Format("Palette was null, {0}", palette));
		}

		// Taken from data in both cases; a fresh record leaves it at 0.
		paletteNum = data.paletteNum;
		Debug.Log (string.Format("Palette was not null, reading data. {0}", paletteNum));

		// Truncating first means a shorter record leaves no trailing bytes from the old one; this
		// also stores any defaults filled in above.
		file.SetLength (0);
		bf.Serialize (file, data);
		file.Close ();
		// Only after the file is closed does scene 0 hand over to scene 1; calls from other scenes
		// stay where they are.
		if (SceneManager.GetActiveScene ().buildIndex == 0)
		{
			SceneManager.LoadScene (1);
		}
	}

	/// <summary>
	/// Runs only for an authenticated local user; difficulties 0 to 4 each pick their own
	/// leaderboard ID.
	/// </summary>
	public void ReportScoreToGooglePlay(float newHighScore)
	{
		if (Social.localUser.authenticated)
		{
			string ID = string.Empty;
			if (difficulty == 0) {
				ID = "YOUR_LEADERBOARD_ID_NORMAL";
			}
			else if (difficulty == 1) {
				ID = "YOUR_LEADERBOARD_ID_HARD";
			}
			else if (difficulty == 2) {
				ID = "YOUR_LEADERBOARD_ID_NIGHTMARE";
			}
			else if (difficulty == 3) {
				ID = "YOUR_LEADERBOARD_ID_DARKNESS";
			}
			else if (difficulty == 4) {
				ID = "YOUR_LEADERBOARD_ID_SINGULARITY";
			}

			// ReportScore takes a long, and the cast drops the fraction, so 1234.9 is reported as
			// 1234.
			long newScore = (long)newHighScore;
			// The callback runs when the report finishes; a failure shows a pop-up through the
			// PopUpManager singleton.
			Social.ReportScore(newScore, ID, (bool success) => {
				// handle success or failure
				if (success) {
					Debug.Log("Score reported.");
				}
				else
				{
					PopUpManager.instance.NewPopUp("Error!", "There was an error posting to the leaderboard.");
				}
			});


		}
	}
}

[Serializable]
public class PlayerData : MonoBehaviour
{
	public int[] highscore;
	public int[] bossLvlReached;
}
