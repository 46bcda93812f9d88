/*
 * Persistent singleton for device utilities on Android: camera API and analytics setup,
 * screenshots, gallery saving, share intents, connectivity checks and screen-hit tracking.
 * SaveScreenshotToGallery stores the image name, subscribes OnScreenshotReadyFunc to
 * OnScreenshotReady and starts SaveScreenshot. That coroutine waits for the end of the frame,
 * copies the screen into a texture and raises the callback. The handler unsubscribes itself, keeps
 * the texture for sharing, saves it and shows a preview in OnGUI for one second. Scene loads,
 * except "Loading", and URL opens are sent as analytics screen hits.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;


public class UtilityManager : MonoBehaviour
{
	
	public Image ScreenshotPic;
	public Image flashEffect;
	public Texture2D textureToShare;
	public int scoreToBeat;
	/// <summary>
	/// Receives each captured screenshot; when no handler is subscribed, the capture is discarded.
	/// </summary>
	public Action<Texture2D> OnScreenshotReady;
	public bool showImage;
	public string gameUrl = "https://play.google.com/store/apps/details?id=com.examplestudio.game";

	private string _lastImageName = string.Empty;
	private static UtilityManager m_Instance = null;
	/// <summary>
	/// Lazy singleton: it finds an existing instance or instantiates the "UtilityManager" Resources
	/// prefab.
	/// </summary>
	public static UtilityManager Instance{
		get{
			if(m_Instance == null)
			{
				m_Instance = FindObjectOfType(typeof(UtilityManager)) as UtilityManager;
				
				if(m_Instance == null)
				{
					UtilityManager prefab = Resources.Load("UtilityManager", typeof(UtilityManager)) as UtilityManager;
					
					m_Instance = Instantiate(prefab) as UtilityManager;
				}
			}
			
			return m_Instance;
		}
	}
	
	
	void Start ()
	{
		DontDestroyOnLoad(this);
		// The capture-mode enum is passed to the native camera init as its integer value.
		int state = (int)AndroidNativeSettings.Instance.CameraCaptureMode;
		
		
		AndroidNative.InitCameraAPI (AndroidNativeSettings.Instance.GalleryFolderName, 
		                             AndroidNativeSettings.Instance.MaxImageLoadSize, 
		                             state);
		InitAnalytics ();
	}
	
	public void LoadScene(string name)
	{
		Application.LoadLevel (name);
	}
	
	public void EnableImmersiveMode()
	{
		SA_Singleton<ImmersiveMode>.instance.EnableImmersiveMode ();
	}
	
	public void ShareIntent()
	{
		// For scoreToBeat 42 the text reads "Bet you can't beat my score of 42 at " followed by
		// gameUrl. The image is the last screenshot taken.
		AndroidSocialGate.StartShareIntent("Hello", "Bet you can't beat my score of " + Instance.scoreToBeat +" at " + Instance.gameUrl,  Instance.textureToShare,  string.Empty);
	}
	
	public void GetScreenshot()
	{
		StartCoroutine (SaveScreenshot ());
	}
	
	/// <summary>
	/// Only Android performs a real check; every other platform reports a connection.
	/// </summary>
	public bool HasConnection()
	{
		if (Application.platform == RuntimePlatform.Android) {
			return AndroidBridge.instance.isNetworkAvailable();
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			return true;
		}
		return true;
		
	}
	
	
	public void SaveScreenshotToGallery(string name = "")
	{
		Instance._lastImageName = name;
		// Subscribing before the capture starts ensures the handler is attached when
		// SaveScreenshot raises the event.
		Instance.OnScreenshotReady += Instance.OnScreenshotReadyFunc;
		Instance.GetScreenshot ();
	}

	private void OnScreenshotReadyFunc (Texture2D tex)
	{
		// Unsubscribing makes each SaveScreenshotToGallery call produce one save.
		Instance.OnScreenshotReady -= Instance.OnScreenshotReadyFunc;

		Instance.textureToShare=tex;
		AndroidCamera.instance.SaveImageToGallery(tex, Instance._lastImageName);
		Debug.Log("texture to share ok");
		Instance.showImage = true;
		// Hides the preview one second later via removeImage.
		Invoke("removeImage",1);
	}

	public void removeImage()
	{
		Instance.showImage=false;
	}

	void OnGUI()
	{
		if (showImage)
		{
			// The preview sits at the left edge, a quarter of the screen wide and tall, a quarter
			// down; on 1080x1920 that is Rect(0, 480, 270, 480).
			GUI.DrawTexture(new Rect(0,Screen.height/4f,Screen.width/4f,Screen.height/4f),Instance.textureToShare);
		}
	}

	IEnumerator SaveScreenshot ()
	{
		// ReadPixels must run after rendering completes, or it copies an unfinished frame.
		yield return new WaitForEndOfFrame ();
		
		int width = Screen.width;
		int height = Screen.height;

		// RGB24 drops alpha and false disables mipmaps; Apply uploads the copied pixels.
		Texture2D tex = new Texture2D (width, height, TextureFormat.RGB24, false);
		tex.ReadPixels (new Rect (0, 0, width, height), 0, 0);
		tex.Apply ();

		if (Instance.OnScreenshotReady != null) {
			Instance.OnScreenshotReady (tex);

		}
	}

	public void InitAnalytics ()
	{
		GoogleAnalytics.StartTracking ();
		Instance.SendPage ("Home");
	}
	
	public void SendPage (string message)
	{
		GameManager.Log ("Sending analytics : " + message);
		GoogleAnalytics.Client.SendScreenHit (message);
	}

	void OnLevelWasLoaded ()
	{

		// The "Loading" scene is not reported as a screen hit.
		if (Application.loadedLevelName != "Loading") {
			
			Instance.SendPage (Application.loadedLevelName);
		}
	}
	public void OpenUrl(string url)
	{
		Instance.SendPage ("Opening " + url);
		Application.OpenURL (url);

	}
}
