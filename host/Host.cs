/*
 * Lets the game's scripts run as a console program. Scene builders create each scene's objects and
 * set the fields an editor would, and text commands drive frames, key presses, UI handlers and
 * inspection. Start resets the game's static state, hands the three builders to Engine in
 * build-index order and loads saved data; after that every step comes through Run. A builder only
 * creates objects and wires fields, because Engine holds back Awake until the builder returns and
 * calls Start on the next frame. Run reports each failure as one console line, so a bad command
 * never ends the session.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// What the Unity editor does for the game: the scenes' objects, built in code, the frames and the taps.
public static class Host {

	/// <summary>
	/// Naming RectTransform among a Make call's types gives the object a RectTransform in place of
	/// its plain Transform.
	/// </summary>
	static readonly Type RT = typeof(RectTransform);

	// A start of the game. The scripts' static fields begin empty, as in a new process, so that tests
	// can start it again in one.
	public static void Start()
	{
		// Only the assembly holding PersistentData is scanned. Const (IsLiteral) and readonly
		// (IsInitOnly) fields are left alone, and every other static field, public or private, is
		// cleared, so nothing an earlier start put in them survives.
		foreach (Type type in typeof(PersistentData).Assembly.GetTypes ())
		{
			foreach (FieldInfo field in type.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (!field.IsLiteral && !field.IsInitOnly)
				{
					field.SetValue (null, null);
				}
			}
		}
		// The pairs' order gives the build indexes: Boot 0, MainMenu 1, Level 2, so LoadScene(1)
		// builds the menu. Engine.Start builds Boot at once, including its Awake calls.
		Engine.Start (("Boot", BuildBoot), ("MainMenu", BuildMenu), ("Level", BuildLevel));
		// Comes after Boot's objects exist and have had Awake, and before any frame has run Start.
		PersistentData.instance.LoadGameData (0);
	}

	// frames N | key KEY | click OBJECT TYPE.METHOD [ARG] | show OBJECT
	public static void Run(string line)
	{
		// Runs of spaces count as one, so "frames   3" gives ["frames", "3"]. An empty or
		// all-space line gives no words and is ignored.
		string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		// A missing word, a number or key name that doesn't parse, and an exception from the
		// game's own code all end in the catch below as one "Error:" line.
		try
		{
			if (words.Length == 0)
			{
				return;
			}
			else if (words [0] == "frames")
			{
				// Counts down from N with one Engine.Frame each and stops early once
				// Application.Quit has set hasQuit. An N of 0 or less runs no frame.
				for (int i = int.Parse (words [1]); i > 0 && !Application.hasQuit; i--)
				{
					Engine.Frame ();
				}
			}
			else if (words [0] == "key")
			{
				// Runs exactly one frame in which GetKeyDown sees the key. The name must match a
				// KeyCode member's case, e.g. "key Escape".
				Engine.Frame (Enum.Parse<KeyCode> (words [1]));
			}
			else if (words [0] == "click")
			{
				// Everything after the handler is joined back with single spaces into one
				// argument, e.g. "click UIManager IAPController.BuyProduct promo_bundle".
				Click (Find (words [1]), words [2], string.Join (" ", words.Skip (3)));
			}
			else if (words [0] == "show")
			{
				// Prints each component's ToString in attach order, the Transform first.
				foreach (Component component in Find (words [1]).GetComponents<Component> ())
				{
					Console.WriteLine (component);
				}
			}
			else
			{
				Console.WriteLine ("Unknown command: " + line);
			}
		}
		catch (Exception e)
		{
			// Invoke wraps a handler's exception in TargetInvocationException; taking
			// InnerException prints the handler's own message.
			Console.WriteLine ("Error: " + (e.InnerException ?? e).Message);
		}
	}

	// What a tap, slider, toggle or dropdown on the object does: the handler of one of its components.
	static void Click(GameObject target, string handler, string arg)
	{
		// "UnlockScript.BuyCharacter" splits into a type name and a method name. A handler with no
		// dot fails at names[1].
		string[] names = handler.Split ('.');
		// Matches the component's short type name and takes the first if the object has several of
		// that type.
		Component component = target.GetComponents<Component> ().FirstOrDefault (c => c.GetType ().Name == names [0])
			?? throw new ArgumentException (target.name + " has no " + names [0]);
		// GetMethod by name alone finds only public methods, so a private one such as
		// OnBuyResponse can't be clicked, and an overloaded name throws an ambiguity error.
		MethodInfo method = component.GetType ().GetMethod (names [1]) ?? throw new ArgumentException (names [0] + " has no " + names [1]);
		// Each parameter gets the same text, converted with invariant culture. "0.5" becomes 0.5f
		// for a float in any locale, and a parameterless method such as BuyCharacter ignores the
		// text. An empty text for an int parameter throws.
		object[] args = method.GetParameters ().Select (p => Convert.ChangeType (arg, p.ParameterType, CultureInfo.InvariantCulture)).ToArray ();
		// Static methods are called without an instance, so a static handler like
		// PJarCountMM.ChangeCount can be clicked too.
		method.Invoke (method.IsStatic ? null : component, args);
	}

	/// <summary>
	/// GameObject.Find returns the first live object with that name in creation order, so
	/// "UpperBanner" gives the shop's one, not the settings menu's.
	/// </summary>
	static GameObject Find(string name)
	{
		return GameObject.Find (name) ?? throw new ArgumentException ("No object " + name);
	}

	/// <summary>
	/// Creating the GameObject already adds it, with its components, to the live objects. A null
	/// parent leaves it at the root.
	/// </summary>
	static GameObject Make(string name, GameObject parent, params Type[] components)
	{
		GameObject gameObject = new GameObject (name, components);
		gameObject.transform.SetParent (parent?.transform);
		return gameObject;
	}

	/// <summary>
	/// In the boot scene, the PersistentData object carries six AudioSources in order, which
	/// AudioController's Awake hands out as selection and song1 to song5.
	/// </summary>
	static void BuildBoot()
	{
		Make ("Main Camera", null, typeof(Camera));
		Make ("PersistentData", null, typeof(PersistentData), typeof(AudioController), typeof(AudioSource), typeof(AudioSource),
			typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource));
		GameObject manager = Make ("PopUpManager", null, typeof(Canvas), typeof(SetCamera), typeof(PopUpManager));
		GameObject popUp = Make ("PopUp", manager, RT);
		Make ("PopTitle", popUp, RT, typeof(Text));
		Make ("Message", popUp, RT, typeof(Text));
		// The pop-up and its Exit, Yes and No buttons begin at scale zero, so nothing of them
		// shows.
		popUp.transform.localScale = new Vector3 (0, 0, 0);
		foreach (string button in new[] { "Exit", "Yes", "No" })
		{
			Make (button, popUp, RT, typeof(Button)).transform.localScale = new Vector3 (0, 0, 0);
		}
	}

	static void BuildMenu()
	{
		Make ("Main Camera", null, typeof(Camera));
		GameObject player = Make ("Player", null, typeof(Animator), typeof(SpriteRenderer), typeof(SpriteSwapper));
		GameObject uiManager = Make ("UIManager", null, typeof(LoadLevel), typeof(ShowAds), typeof(IAPController), typeof(SpritePaletteSetter), typeof(ShareAndRate));
		// This is set while building, before Awake runs, because Engine calls Awake only once this
		// builder has returned.
		uiManager.GetComponent<LoadLevel> ().player = player;
		Make ("SelectArrow", null, RT);
		Make ("BlackScreen", null, typeof(SpriteRenderer));
		Make ("GameServicesLogin", null, RT, typeof(Animator), typeof(Image), typeof(SpriteSwapper));
		Make ("DiamondCount", null, RT, typeof(Text), typeof(PJarCountMM));
		Make ("BossInstructions", null, RT, typeof(Text));

		GameObject canvas = Make ("Canvas", null, typeof(Animator));
		foreach (string button in new[] { "Play", "Settings", "Leaderboard", "Title", "Shop" })
		{
			Make (button, canvas, typeof(Animator));
		}

		GameObject bundle = Make ("BundleSalePanel", null, typeof(Animator));
		for (int i = 1; i <= 3; i++)
		{
			// Slots 1 to 3 get charNumber 1, 2 and 3: the characters IAPController unlocks when
			// the bundle is bought.
			Make ("Slot" + i, bundle, typeof(NextCharacter)).GetComponent<NextCharacter> ().charNumber = i;
		}

		GameObject shop = Make ("ShopMenu", null, typeof(Animator));
		Make ("UpperBanner", shop, typeof(Animator));
		Make ("LowerBanner", shop, typeof(Animator));
		Make ("Diamonds", shop, RT);
		GameObject bosses = Make ("Bosses", shop, RT);
		for (int i = 0; i < 5; i++)
		{
			GameObject boss = Make ("Boss" + i, bosses, RT, typeof(Image), typeof(BossUnlock));
			boss.GetComponent<BossUnlock> ().bossNumber = i;
			// Boss i sits at y = 100 - 50i, so Boss0 is at 100 and Boss4 at -100.
			boss.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 100 - 50 * i);
		}
		GameObject rankMenu = Make ("RankMenu", null, RT, typeof(Animator), typeof(Image));
		// RankMenu starts 1000 units to the right with its Image off. Its four rank buttons sit at
		// y -200 and take no raycasts.
		rankMenu.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (1000, 0);
		rankMenu.GetComponent<Image> ().enabled = false;
		for (int i = 1; i <= 4; i++)
		{
			GameObject rank = Make ("Rank" + i + "Button", rankMenu, RT, typeof(Image));
			rank.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -200);
			rank.GetComponent<Image> ().raycastTarget = false;
		}

		GameObject settings = Make ("SettingsMenu", null, typeof(Animator));
		Make ("UpperBanner", settings, typeof(Animator));
		Make ("LowerBanner", settings, typeof(Animator));
		Make ("AudioSettings", settings);
		GameObject gameplay = Make ("Gameplay", settings);
		Make ("Sensitivity", gameplay, typeof(Slider));
		Make ("TabletMode", gameplay, typeof(Toggle));
		Make ("Toggle", gameplay, typeof(Toggle));
		Make ("PaletteSelection", settings, typeof(Dropdown));

		GameObject difficulty = Make ("Difficulty", null, RT);
		difficulty.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -350);
		foreach (string button in new[] { "Easy", "Hard", "Ridiculous", "StartAtBeginning", "SelectBoss" })
		{
			Make (button, difficulty, RT);
		}

		GameObject display = Make ("CharacterDisplay", null, RT);
		display.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (1200, 0);
		Make ("Run", display, typeof(Animator), typeof(RunAnimation));
		Make ("Jump", display, typeof(Animator), typeof(JumpAnimation));
		Make ("Idle", display, typeof(Animator), typeof(IdleAnimation));
		// RobinHood is character 0 at no cost; Knight is character 1 at 300 diamonds.
		MakeCharacter ("RobinHood", 0, 0);
		MakeCharacter ("Knight", 1, 300);
	}

	/// <summary>
	/// Sets the fields UnlockScript reads in BuyCharacter, before its Awake runs.
	/// </summary>
	static void MakeCharacter(string name, int charNumber, int cost)
	{
		UnlockScript character = Make (name, null, typeof(UnlockScript)).GetComponent<UnlockScript> ();
		character.charNumber = charNumber;
		character.cost = cost;
	}

	/// <summary>
	/// In the level scene, the Sensitivity script sits on Gameplay with a slider and a toggle
	/// beneath it, under the same names the menu's settings use.
	/// </summary>
	static void BuildLevel()
	{
		Make ("Main Camera", null, typeof(Camera));
		Make ("Player", null, typeof(ArcherController));
		Make ("Menu", null, typeof(Canvas), typeof(PauseGame));
		GameObject gameplay = Make ("Gameplay", null, typeof(Sensitivity));
		Make ("Sensitivity", gameplay, typeof(Slider));
		Make ("TabletMode", gameplay, typeof(Toggle));
	}
}
