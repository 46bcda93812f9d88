/*
 * Provides a persistent singleton that answers network-availability queries by calling
 * isNetworkAvailable on a Java Bridge object through JNI.
 */
using UnityEngine;



public class AndroidBridge : MonoBehaviour
{

	static AndroidBridge m_Instance = null;
	
	public static AndroidBridge instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = FindObjectOfType(typeof(AndroidBridge)) as AndroidBridge;
				if (m_Instance == null)
				{
					Object instanceManager = Resources.Load ("AndroidBridge", typeof (AndroidBridge));
					
					m_Instance = Instantiate (instanceManager) as AndroidBridge;
				}
			}
			return m_Instance;
		}
	}
	
	AndroidJavaObject ajo;
	
	void Start()
	{
		DontDestroyOnLoad(this);
		GameManager.Log("Starting Android Bridge");
	}
	
	public bool isNetworkAvailable() {
	
		// Attaches the calling thread to the JVM before the Java call; the Java object is created
		// once and cached on the singleton.
		AndroidJNI.AttachCurrentThread();
		if (instance.ajo == null)
		{
			instance.ajo = new AndroidJavaObject("com.jalrano.androidnetworkcheck.Bridge"); 
		}


		return instance.ajo.Call<bool>("isNetworkAvailable");

		
	}

}
