/*
 * Serializable record of everything saved; PersistentData fills it before writing and reads it
 * back, and the fixed array sizes give five difficulty slots and fifteen characters.
 */
using System;

[Serializable]
public class ScoreData
{
	public float[] highScore= new float[5];
	public bool[] unlockedCharacters = new bool[15];
	public int[] bossLvlReached = new int[5];
	public string character;
	public int diaCount;
	public int bossLvlSelect;
	public float audioVolume;
	public float musicVolume;
	public float sens;
	public bool musicMuted;
	public bool audioMuted;
	public bool tutorial;
	public float selectArrowPosition;
	public int difficulty;
	public TimeSpan totalPlayTime;
	public bool tablet;
	public DateTime doubleDiamStart;
	public bool bundlePurchased;
	public bool ratedGame;
	public int gameStarts;
	public string palette;
	public int paletteNum;
}
