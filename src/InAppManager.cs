/*
 * Connects to Android in-app billing at Start and applies the effect of each successful purchase.
 * Setup runs as a chain: the billing connection callback requests product details, and that
 * request's completion sets _isInited. Each setup handler unsubscribes itself, so it runs once.
 * PurchaseItem starts a purchase, and the result arrives in OnProductPurchased. On success, that
 * handler dispatches on the SKU to grant in-game money or disable ads, and it records an analytics
 * transaction and a page hit.
 */
using UnityEngine;


using UnityEngine.Cloud.Analytics;

public class InAppManager : MonoBehaviour
{
	static InAppManager m_Instance = null;
	
	public static InAppManager instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = FindObjectOfType(typeof(InAppManager)) as InAppManager;
				if (m_Instance == null)
				{
					Object instanceManager = Resources.Load ("InAppManager", typeof (InAppManager));


					m_Instance = Instantiate (instanceManager) as InAppManager;
				}
			}
			return m_Instance;
		}
	}
	
	
	
	private const string NO_ADS = "no_ads";
	private const string ITEM1 = "pack_a";
	private const string ITEM2 = "pack_b";
	private const string ITEM3 = "pack_c";
	private const string ITEM4 = "pack_d";
	private const string ITEM5 = "pack_e";

	private bool _isInited = false;
	
	// Use this for initialization
	void Start()
	{
		DontDestroyOnLoad(this);
		GameManager.Log("Starting InApp Manager");


		// Both handlers are attached before loadStore starts the store connection, so its setup
		// result can reach OnBillingConnected.
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished+= OnBillingConnected;
		
		AndroidInAppPurchaseManager.instance.loadStore ();
	}
	
	
	
	static void OnProductPurchased(BillingResult result) {
		
		if (result.isSuccess) {	
			OnProcessingPurchasedProduct (result.purchase);
		} else {
			// On failure, a native dialog shows the response code and message, and nothing is
			// granted.
			AndroidMessage.Create ("Product Purchase Failed", result.response.ToString () + " " + result.message);
		}	
		GameManager.Log ("Purchased Responce: " + result.response.ToString () + " " + result.message);
		
	}

	static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase){
		
		GameManager.Log ("Purchase " + purchase.SKU);
		// The cases repeat the SKU constants as literals, and an unmatched SKU is only logged. For
		// example, "pack_c" grants 20000 money and records a 1.50 EUR transaction.
		switch (purchase.SKU) {
		case "no_ads" :
			UnityAnalytics.Transaction("No Ads", (decimal)1.0, "EUR");
			UtilityManager.Instance.SendPage("No Ads Buyed");
			// Only the no-ads purchase calls SaveSettings here.
			GameManager.NoAds = true;
			GameManager.SaveSettings();
			break;
		case "pack_a" :
			UIManager.WinMoney(10000);
			UnityAnalytics.Transaction("Pack a", (decimal)1.0, "EUR");
			UtilityManager.Instance.SendPage("Pack a Buyed");
			break;
		case "pack_b" :
			UIManager.WinMoney(15000);
			UnityAnalytics.Transaction("Pack B", (decimal)1.25, "EUR");
			UtilityManager.Instance.SendPage("Pack b Buyed");
			break;
		case "pack_c" :
			UIManager.WinMoney(20000);
			UnityAnalytics.Transaction("Pack C", (decimal)1.50, "EUR");
			UtilityManager.Instance.SendPage("Pack c Buyed");
			break;
		case "pack_d" :
			UIManager.WinMoney(25000);
			UnityAnalytics.Transaction("Pack D", (decimal)1.80, "EUR");
			UtilityManager.Instance.SendPage("Pack d Buyed");
			break;
		case "pack_e" :
			UIManager.WinMoney(45000);
			UnityAnalytics.Transaction("Pack E", (decimal)2.0, "EUR");
			UtilityManager.Instance.SendPage("Pack e Buyed");
			break;
			
		}
		
	}
	
	
	static void OnBillingConnected(BillingResult result) {
		
		// Unsubscribing first means a later setup event will not request product details again.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		if (result.isSuccess) {
			AndroidInAppPurchaseManager.instance.retrieveProducDetails ();
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinised;
		}
		
	}
	
	static void OnRetriveProductsFinised(BillingResult result) {		
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinised;
		
		if (result.isSuccess) {
			// If retrieval fails, the flag stays false, and because the handler has been removed,
			// nothing here retries.
			instance._isInited = true;
		}
		
		GameManager.Log ("Connection Responce: "+ result.response.ToString() + " " + result.message);
		
	}
	
	public void PurchaseItem( string sku) {
		GameManager.Log ("Trying to buy " + sku);
		UtilityManager.Instance.SendPage("ClickOnShopProduct");
		// The purchase outcome comes back later through OnProductPurchased; nothing is returned
		// here.
		AndroidInAppPurchaseManager.instance.purchase(sku);
		
	}
	
}
