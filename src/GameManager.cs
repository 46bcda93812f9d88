/*
 * Keeps the game's state in static fields shared across scenes, loads it from PlayerPrefs in Start
 * and writes it back with SaveSettings.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
	public static int NbGamePlayed = 0;
	public static bool NoAds = false;
	public static int Money = 0;
	public static int MoneyInGameValue = 100;
	public static string NextScene = "Menu";

	// The settings are read back once, when the game starts.
	void Start()
	{
		DontDestroyOnLoad(this);
		// NoAds is stored as 1 or 0; a missing key reads 0, which gives false.
		NoAds = PlayerPrefs.GetInt("NoAds") == 1;
		Money = PlayerPrefs.GetInt("Money");
		NbGamePlayed = PlayerPrefs.GetInt("NbGamePlayed");
	}

	public static void SaveSettings()
	{
		PlayerPrefs.SetInt("NoAds", NoAds ? 1 : 0);
		PlayerPrefs.SetInt("Money", Money);
		PlayerPrefs.SetInt("NbGamePlayed", NbGamePlayed);
	}

	public static void Log(string message)
	{
		Debug.Log(message);
	}
}
