/*
 * Runs the level's end: LaunchEnd shows the end screen, stores the level time as the score to
 * beat, shows an ad unless NoAds is set, then counts the game and saves the settings.
 */
using UnityEngine;

public class InGameManager : MonoBehaviour
{
	static InGameManager m_Instance = null;

	public static InGameManager instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = FindObjectOfType(typeof(InGameManager)) as InGameManager;
			}
			return m_Instance;
		}
	}

	public GameObject EndScreen;
	public LevelManager Level;

	void Start()
	{
		if (!GameManager.NoAds)
		{
			AdmobManager.instance.CheckLoadingAd();
		}
	}

	public void LaunchEnd()
	{
		EndScreen.SetActive(true);
		UtilityManager.Instance.scoreToBeat = Level.GameTime;
		if (!GameManager.NoAds)
		{
			AdmobManager.instance.CheckShowingAd();
		}
		GameManager.NbGamePlayed++;
		GameManager.SaveSettings();
	}
}
