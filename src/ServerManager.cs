/*
 * Fetches a promo and ad configuration from a server for the current GameID and applies it to
 * every button tagged "PromoBt". Start marks the object persistent and calls UpdateInfo. That
 * starts GetDistantConfig, which splits the reply on "###" into the static fields, then chains
 * loadDistantPromoPic to download the promo picture into TextureToShow. UpdateBtPromos then sets
 * each tagged button's click target and sprite. If the request fails, it uses the inspector
 * defaults and a bundled picture instead. OnLevelWasLoaded applies the buttons again after each
 * scene change, because listeners and sprites belong to the objects of the previous scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.UI;



public class ServerManager : MonoBehaviour {


	[HideInInspector]
	public GameObject BtPromo;
	/// <summary>
	/// The request URL is this prefix with GameID appended; for example, GameID 12 appends "12".
	/// </summary>
	public string ServerPath="http://ads.example/adz/_call.php?game=";
	public int GameID;
	/// <summary>
	/// These statics are filled by GetDistantConfig, on success or by the fallback, and stay shared
	/// across scenes and callers.
	/// </summary>
	public static string AutoPromoMarketUrl;
	public static string AutoPromoPicture;
	public static string CurrentAdNetwork;
	public static string ModeAgressif;
	public static string twitterUrl="https://twitter.com/examplestudio";
	public static string facebookUrl = "https://www.facebook.com/examplestudio";
	public static float Delayvar;
	/// <summary>
	/// Stays 3 until a config reply overrides it; the fallback path sets it to 2.
	/// </summary>
	public static int Frequence=3;
	public static bool HomeAd;
	public static bool hasNetwork=true;
	public static string gameUrl = "http://games.example/promo";

	/// <summary>
	/// Used only when the config request fails or is rejected.
	/// </summary>
	public string defaultAdNetwork;
	public string defaultMarketUrl;
	[HideInInspector]
	public Texture defaultTexture;
	/// <summary>
	/// Holds the promo picture request started by loadDistantPromoPic.
	/// </summary>
	public static WWW loadedtexture;


	[HideInInspector]
	public Texture2D TextureToShow;
	//singleton
	private static ServerManager m_Instance;
	/// <summary>
	/// Lazy singleton: it reuses a ServerManager in the scene, otherwise it instantiates the
	/// "ServerManager" prefab from Resources.
	/// </summary>
	public static ServerManager Instance{
		get{
			if(m_Instance == null)
			{
				m_Instance = FindObjectOfType(typeof(ServerManager)) as ServerManager;
				
				if(m_Instance == null)
				{
					ServerManager prefab = Resources.Load("ServerManager", typeof(ServerManager)) as ServerManager;
					
					m_Instance = Instantiate(prefab) as ServerManager;
				}
			}
			
			return m_Instance;
		}
	}
	// Use this for initialization
	void Start () {
		GameManager.Log( "ServerManagerStart");
		// Persisting across scene loads lets OnLevelWasLoaded apply the buttons in every later
		// scene.
		DontDestroyOnLoad (gameObject);
		UpdateInfo ();
	}
	public  void UpdateInfo()
	{
		StartCoroutine ("GetDistantConfig");
	}

	/// <summary>
	/// Points the first tagged button at gameUrl and gives it the bundled "getitongoogleimage"
	/// sprite instead of the downloaded promo picture.
	/// </summary>
	public void UpdateBtGoogleLink()
	{

		Button bt = null;
		Image bti =  null; 
		if(BtPromo==null)
		{
			BtPromo  =GameObject.FindGameObjectWithTag("PromoBt");
		}
		if(BtPromo!=null)
		{
			bt = BtPromo.GetComponent<Button>();
			bti = BtPromo.GetComponent<Image>();
		}
		if(bt!=null)
		{
			// Clearing the listeners first keeps repeated calls from stacking several OpenURL
			// handlers on one click.
			bt.onClick.RemoveAllListeners();
			// The lambda reads gameUrl when clicked, not when added, so later changes to the
			// static take effect.
			bt.onClick.AddListener(() => Application.OpenURL(gameUrl));
		}

		Texture2D tex= Resources.Load("getitongoogleimage") as Texture2D;
		if(bti!=null && tex!=null)
		{
			// The sprite spans the whole texture with a centred pivot.
			bti.sprite= Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0.5f, 0.5f));
		}
	}

	public void UpdateBtPromos()
	{
		GameObject[] gos = GameObject.FindGameObjectsWithTag("PromoBt");
		for (int i=0;i<gos.Length;i++)
		{
			UpdateSpecificBtPromo(gos[i]);
		}
	}
	/// <summary>
	/// Gives one button the current AutoPromoMarketUrl and TextureToShow. A null argument is logged
	/// and ignored.
	/// </summary>
	public void  UpdateSpecificBtPromo(GameObject btProm)
	{
		Button bt = null;
		Image bti =  null; 
		if(btProm==null)
		{
			GameManager.Log("BtPromo is null");
			return;
		}
		bt = btProm.GetComponent<Button>();
		bti = btProm.GetComponent<Image>();
		if(bt!=null)
		{
			bt.onClick.RemoveAllListeners();
			bt.onClick.AddListener(() => Application.OpenURL(AutoPromoMarketUrl));
		}
		// Without a loaded TextureToShow the button keeps its existing sprite and only its click
		// target changes.
		if(bti!=null && TextureToShow!=null)
		{
			bti.sprite= Sprite.Create (TextureToShow, new Rect (0, 0, TextureToShow.width ,TextureToShow.height ), new Vector2 (0.5f, 0.5f));
		}
	}
	/// <summary>
	/// Applies only to the single cached BtPromo, found by tag if unset. The failure path in
	/// GetDistantConfig uses it, unlike the picture path, which updates every tagged button.
	/// </summary>
	public void UpdateBtPromo()
	{
		Button bt = null;
		Image bti =  null; 
		//Reset btPromo if null
		if(BtPromo==null)
		{
			BtPromo  =GameObject.FindGameObjectWithTag("PromoBt");
			GameManager.Log("BtPromo is null");
		}
		//Link button and texture
		if(BtPromo!=null)
		{
			GameManager.Log("found it "+BtPromo.name);
			bt = BtPromo.GetComponent<Button>();
			bti = BtPromo.GetComponent<Image>();
		}

		//Paste functions
		if(bt!=null)
		{
			bt.onClick.RemoveAllListeners();
			bt.onClick.AddListener(() => Application.OpenURL(AutoPromoMarketUrl));
		}
		if(bti!=null && TextureToShow!=null)
		{
			bti.sprite= Sprite.Create (TextureToShow, new Rect (0, 0, TextureToShow.width ,TextureToShow.height ), new Vector2 (0.5f, 0.5f));
		}



	}


	IEnumerator GetDistantConfig()
	{
		WWW www = new WWW(ServerPath+GameID); 
		yield return www;
 
		// The reply is accepted only with no error, a nonzero GameID and at least 8
		// "###"-separated fields, so indices 0 to 7 exist. For example,
		// "a###b###c###d###e###f###g###h" gives 8 parts; field 0 is never read.
		if(www.error == null && GameID!=0 && www.text.Split (new string[] {"###"}, StringSplitOptions.None).Length>7)
		{
			hasNetwork=true;

			  GameManager.Log("J'ai récupérer les data serveur");
		      string ts =www.text;
		      string[] arr = ts.Split (new string[] {"###"}, StringSplitOptions.None);
		      string debuglog= string.Empty;
			for (int i=0;i<arr.Length;i++)
			{
				// Builds a single log line of the form "0 : a ,1 : b ,".
				debuglog+=i+" : "+arr[i]+" ,";
		      }
			GameManager.Log("{"+debuglog+"}");
	     
			AutoPromoMarketUrl=arr[1];
			AutoPromoPicture=arr[2];

			CurrentAdNetwork=arr[3];
			ModeAgressif=arr[4];
			// Invariant culture makes "0.75" parse the same on devices whose locale uses a decimal
			// comma.
			Delayvar=float.Parse(arr[5], CultureInfo.InvariantCulture);
			Frequence=int.Parse(arr[6]);
	      	// Any value other than the exact string "0" turns HomeAd on.
	      	if(arr[7]=="0"){HomeAd=false;}
			else{HomeAd=true;}


			GameManager.Log("Je suis en mode agressif ?"+ModeAgressif);
			// Started only after AutoPromoPicture is assigned, because the picture request builds
			// its URL from it.
			StartCoroutine("loadDistantPromoPic");
		} 
		else 
		{
			if(www.error != null)
			{
				GameManager.Log("Pas de réseau");
			}
			if(GameID==0)
			{
				GameManager.Log("GameID is not set : Intro -> AutoPromoManager -> ServerManager !!!");
			}
			if(Instance.defaultMarketUrl==string.Empty)
			{
				GameManager.Log("Default Market Url is not set : Intro -> AutoPromoManager -> ServerManager !!!");
			}
			if(www.error != null)
			{
				GameManager.Log("WWW Error: "+www.error);
			}
			// Fallback values, used when the reply has an error, GameID is 0 or the reply has too
			// few fields.
			hasNetwork=false;
			AutoPromoMarketUrl=Instance.defaultMarketUrl;
			CurrentAdNetwork=Instance.defaultAdNetwork;
			ModeAgressif="0";
			Delayvar=0.75f;
			Frequence=2;
		      TextureToShow= Resources.Load("DefaultPromoPicture") as Texture2D;
			UpdateBtPromo();
			
		}
	}
	IEnumerator loadDistantPromoPic()
	{

		loadedtexture = new WWW( "http://"+AutoPromoPicture );
		GameManager.Log("Loading assigné");
		yield return loadedtexture;
		
		
		if(loadedtexture.error == null) 
		{
			TextureToShow=loadedtexture.texture;
			GameManager.Log("texture Chargée" );
		} else {
			// A failed download still leaves the buttons with the bundled default picture.
			TextureToShow= Resources.Load("DefaultPromoPicture") as Texture2D;
			GameManager.Log("Erreur Chargement TEXTURE" );
		}
		UpdateBtPromos();
	}
	/// <summary>
	/// Unity calls this after each scene load. The new scene's tagged buttons start unbound, so
	/// they are updated again here.
	/// </summary>
	public void  OnLevelWasLoaded()
	{
		GameManager.Log("updating BtPromo");
		UpdateBtPromos();
	}
		
}
