/*
 * Keeps one persistent object that initializes an Android interstitial-ad controller and tracks
 * whether an interstitial is ready to show. The four event handlers set AdLoaded to true only when
 * an ad loads, and to false when one opens, closes or fails to load. ShowInterstitial therefore
 * shows only an ad that has been reported loaded. CheckLoadingAd and CheckShowingAd act only when
 * a connection check passes (checked on Android only) and the played-game count is a multiple of
 * ServerManager.Frequence. A show is scheduled after ServerManager.Delayvar seconds, and any call
 * made before the controller is initialized runs Init instead.
 */
using UnityEngine;



public class AdmobManager : MonoBehaviour
{

	static AdmobManager m_Instance = null;

	public static AdmobManager instance
	{
		get
		{
			// Resolves the singleton lazily: first any existing scene object, then a copy of the
			// "AdmobManager" prefab loaded from Resources, and caches the result in m_Instance.
			if (m_Instance == null)
			{
				m_Instance = FindObjectOfType(typeof(AdmobManager)) as AdmobManager;
				if (m_Instance == null)
				{
					Object instanceManager = Resources.Load ("AdmobManager", typeof (AdmobManager));

					m_Instance = Instantiate (instanceManager) as AdmobManager;
				}
			}
			return m_Instance;
		}
	}



	[SerializeField]
	private const string MY_INTERSTISIALS_AD_UNIT_ID = "ca-app-pub-0000000000000000/0000000000";

	[HideInInspector]
	public bool AdLoaded = false;

	
	void Start()
	{
		// Keeps the manager alive across scene loads so its controller event subscriptions stay
		// attached.
		DontDestroyOnLoad(this);
		GameManager.Log("Starting Admob Manager");
		
		
		AndroidAdMobController.instance.Init(MY_INTERSTISIALS_AD_UNIT_ID);
	
		// The handlers write to instance.AdLoaded, the singleton's flag, not necessarily this
		// object's own field.
		AndroidAdMobController.instance.OnInterstitialLoaded += OnInterstisialsLoaded;
		AndroidAdMobController.instance.OnInterstitialOpened += OnInterstisialsOpen;
		AndroidAdMobController.instance.OnInterstitialClosed += OnInterstisialsClosed;
		AndroidAdMobController.instance.OnInterstitialFailedLoading += OnInterstisialsFailedLoading;
		
	}


	public void LoadInterstitial() {
		
		if(AndroidAdMobController.instance.IsInited) {
			AndroidAdMobController.instance.LoadInterstitialAd ();
		} else {
			AndroidAdMobController.instance.Init(MY_INTERSTISIALS_AD_UNIT_ID);
		}
	}
	
	
	public void ShowInterstitial() {
		if(AndroidAdMobController.instance.IsInited) {
			if(instance.AdLoaded) {
				AndroidAdMobController.instance.ShowInterstitialAd();
			}
		} else {
			AndroidAdMobController.instance.Init(MY_INTERSTISIALS_AD_UNIT_ID);
		}
		
	}
	
	private  void OnInterstisialsLoaded(){
		instance.AdLoaded = true;
	}
	
	private  void OnInterstisialsOpen(){
		instance.AdLoaded = false;
	}
	
	private  void OnInterstisialsClosed(){
		instance.AdLoaded = false;
	}
	
	
	private  void OnInterstisialsFailedLoading(){
		instance.AdLoaded = false;
	}

	public void CheckLoadingAd ()
	{

		bool network = true;
		if(Application.platform == RuntimePlatform.Android) {
			network = UtilityManager.Instance.HasConnection();
		}
	
		if(network == true) {
			// With Frequence 3, games 3, 6 and 9 request an ad; game 4 does not.
			if(GameManager.NbGamePlayed % ServerManager.Frequence == 0) {
				instance.LoadInterstitial();
			}
		}
	}

	public bool CheckShowingAd ()
	{

		GameManager.Log("CheckShowingAd nb game : "+ GameManager.NbGamePlayed + " "+ServerManager.Frequence +" adloaded : "+instance.AdLoaded);
		
		bool network = true;
		if(Application.platform == RuntimePlatform.Android) {
			network = UtilityManager.Instance.HasConnection();
		}
		
		if(network == true) {
			if(GameManager.NbGamePlayed % ServerManager.Frequence == 0 && instance.AdLoaded) {
				// Returns true as soon as the show is scheduled, not when it appears;
				// ShowInterstitial checks AdLoaded again when the delay ends.
				ShowAdWithDelay();
				return true;
			}
		}

		return false;
	}

	public void ShowAdWithDelay() {
		// Invoke finds ShowAd by its name string, so renaming ShowAd would stop the delayed show
		// without any compile error.
		Invoke("ShowAd", ServerManager.Delayvar);
	}

	public void ShowAd()
	{
		instance.ShowInterstitial();
	}



	
	
	
	
	
}
