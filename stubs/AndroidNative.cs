// Stand-in for the Android Native plug-in: interstitial ads (AdMob), in-app billing, native
// dialogs, camera and gallery, the share sheet and immersive mode. There is no device, ad or
// billing service here: each call keeps what it was given, or answers as the service would.
// The store answers every purchase unpaid, unless a test's own call sets Paid.
using System;
using UnityEngine;

public class AndroidAdMobController
{
    public static AndroidAdMobController instance = new AndroidAdMobController();
    public bool IsInited;
    public event Action OnInterstitialLoaded = delegate { };
    public event Action OnInterstitialOpened = delegate { };
    public event Action OnInterstitialClosed = delegate { };
    public event Action OnInterstitialFailedLoading = delegate { };

    public void Init(string adUnitId) => IsInited = true;
    public void LoadInterstitialAd() => OnInterstitialLoaded();

    public void ShowInterstitialAd()
    {
        Debug.Log("Interstitial ad shown");
        OnInterstitialOpened();
        OnInterstitialClosed();
    }
}

public class GooglePurchaseTemplate
{
    public string SKU;
}

public class BillingResult
{
    public int response;
    public string message;
    public GooglePurchaseTemplate purchase;
    public bool isSuccess => response == 0;
}

/// <summary>Answers on a later frame, as the store does.</summary>
public class AndroidInAppPurchaseManager
{
    public static AndroidInAppPurchaseManager instance = new AndroidInAppPurchaseManager();
    public static Action<BillingResult> ActionProductPurchased, ActionBillingSetupFinished, ActionRetrieveProducsFinished;
    public bool Paid;

    internal static void Reset()
    {
        instance = new AndroidInAppPurchaseManager();
        ActionProductPurchased = ActionBillingSetupFinished = ActionRetrieveProducsFinished = null;
    }

    static void Answer(Func<Action<BillingResult>> action, BillingResult result) => Engine.NextFrame(() => action()?.Invoke(result));

    public void loadStore() => Answer(() => ActionBillingSetupFinished, new BillingResult { message = "Billing set up" });
    public void retrieveProducDetails() => Answer(() => ActionRetrieveProducsFinished, new BillingResult { message = "Products retrieved" });

    public void purchase(string sku) => Answer(() => ActionProductPurchased, Paid
        ? new BillingResult { message = "Paid", purchase = new GooglePurchaseTemplate { SKU = sku } }
        : new BillingResult { response = 1, message = "Not paid" });
}

public static class AndroidMessage
{
    public static void Create(string title, string message) => Debug.Log(title + ": " + message);
}

public class AndroidNativeSettings
{
    public static readonly AndroidNativeSettings Instance = new AndroidNativeSettings();
    public int CameraCaptureMode;
    public string GalleryFolderName = "Gallery";
    public int MaxImageLoadSize = 1024;
}

public static class AndroidNative
{
    public static void InitCameraAPI(string folderName, int maxSize, int mode) { }
}

public class SA_Singleton<T> where T : new()
{
    public static readonly T instance = new T();
}

/// <summary>The device's gallery: keeps the last image saved and its name.</summary>
public class AndroidCamera : SA_Singleton<AndroidCamera>
{
    public Texture2D Image;
    public string ImageName;

    public void SaveImageToGallery(Texture2D image, string name)
    {
        Image = image;
        ImageName = name;
    }
}

public class ImmersiveMode
{
    public bool Enabled;
    public void EnableImmersiveMode() => Enabled = true;
}

/// <summary>The share sheet: keeps the last share.</summary>
public static class AndroidSocialGate
{
    public static string Caption, Message;
    public static Texture2D Texture;

    public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern)
    {
        Caption = caption;
        Message = message;
        Texture = texture;
    }
}
