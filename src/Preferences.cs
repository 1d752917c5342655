using UnityEngine;

/// <summary>
/// Progress and settings, kept in PlayerPrefs so they last between visits.
/// </summary>
public class Preferences {

	public static readonly Preferences Instance = new Preferences();

	public int Level { get { return PlayerPrefs.GetInt("Level", 1); } set { PlayerPrefs.SetInt("Level", value); } }
	public int CarrerMode { get { return PlayerPrefs.GetInt("CarrerMode", 0); } set { PlayerPrefs.SetInt("CarrerMode", value); } }
	public int LevelUnlock { get { return PlayerPrefs.GetInt("LevelUnlock", 1); } set { PlayerPrefs.SetInt("LevelUnlock", value); } }
	public int RateUs { get { return PlayerPrefs.GetInt("RateUs", 0); } set { PlayerPrefs.SetInt("RateUs", value); } }
}
