/*
 * Checks the services of the Intro scene: the promo config read over HTTP, interstitial ads,
 * in-app purchases, screenshots, analytics, saved settings and utility calls. StartGame resets the
 * engine, clears the recorded analytics pages and loads Intro. It waits one frame, points
 * ServerManager at the base address returned by PromoServer.Start, then runs briefly. Assertions
 * read static manager fields, recorded analytics and the last lines of Engine.Log.
 */
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using UnityEngine.UI;
using Xunit;

/// <summary>The example's Intro scene, its promo config from the stand-in server.</summary>
public class ServiceTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own fresh start.
    /// </summary>
    public ServiceTests()
    {
        StartGame();
    }

    static void StartGame()
    {
        Engine.Reset();
        Scenes.Register();
        GoogleAnalytics.Tracking = false;
        // Clearing the pages means page assertions only see what was recorded after this start.
        GoogleAnalytics.Client.Pages.Clear();
        Application.LoadLevel("Intro");
        Engine.Step();
        // ServerPath is set only after one frame, once ServerManager.Instance exists.
        ServerManager.Instance.ServerPath = PromoServer.Start() + "adz/_call.php?game=";
        Engine.Run(0.1f);
    }

    static Button PromoButton()
    {
        // Loads the Menu and waits a frame so its promo button exists before the object tagged
        // "PromoBt" is found.
        Application.LoadLevel("Menu");
        Engine.Step();
        return GameObject.FindGameObjectWithTag("PromoBt").GetComponent<Button>();
    }

    [Fact]
    public void ThePromoConfigComesFromTheServerAndSetsEveryPromoButton()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // With French formatting, a decimal comma is the norm, yet Delayvar must still parse to
        // 1.5; the original culture is restored right after.
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        ServerManager.Instance.UpdateInfo();
        Engine.Run(0.1f);
        CultureInfo.CurrentCulture = culture;
        Assert.Equal(("market://details?id=com.examplestudio.othergame", "admob", "1"), (ServerManager.AutoPromoMarketUrl, ServerManager.CurrentAdNetwork, ServerManager.ModeAgressif));
        Assert.Equal((1.5f, 3, true, true), (ServerManager.Delayvar, ServerManager.Frequence, ServerManager.HomeAd, ServerManager.hasNetwork));
        Button promo = PromoButton();
        promo.onClick.Invoke();
        Assert.Equal(64, promo.GetComponent<Image>().sprite.texture.width);
        Assert.Equal("OpenURL " + ServerManager.AutoPromoMarketUrl, Engine.Log.Last());
        // After UpdateBtGoogleLink the button shows a 32-pixel image instead of 64 and opens
        // gameUrl instead of the promo market address.
        ServerManager.Instance.UpdateBtGoogleLink();
        promo.onClick.Invoke();
        Assert.Equal(32, promo.GetComponent<Image>().sprite.texture.width);
        Assert.Equal("OpenURL " + ServerManager.gameUrl, Engine.Log.Last());
    }

    [Fact]
    public void WithoutAGameIdOrAnAnswerThePromoTakesItsDefaults()
    {
        foreach (int gameId in new[] { 0, 99, 8 })
        {
            // Frequence is set to 3 each time so that the default of 2 is visibly restored by
            // UpdateInfo.
            ServerManager.Frequence = 3;
            ServerManager.Instance.GameID = gameId;
            ServerManager.Instance.UpdateInfo();
            Assert.Equal(16, PromoButton().GetComponent<Image>().sprite.texture.width);
            Assert.Equal((ServerManager.Instance.defaultMarketUrl, 2, false), (ServerManager.AutoPromoMarketUrl, ServerManager.Frequence, ServerManager.hasNetwork));
        }
    }

    [Fact]
    public void AnAdIsShownOnlyEveryFrequenceGamesAndNeverAfterNoAds()
    {
        // Games played 3 and 6 are multiples of 3, while 4 is not; the 6 case differs from a shown
        // ad only by NoAds. With no host network, zero ads are expected in every case.
        foreach ((int played, bool noAds, int shown) in new[] { (3, false, 1), (4, false, 0), (6, true, 0) })
        {
            Engine.Log.Clear();
            (GameManager.NbGamePlayed, GameManager.NoAds) = (played, noAds);
            Application.LoadLevel("Level");
            Engine.Run(0.1f);
            InGameManager.instance.LaunchEnd();
            Engine.Run(2);
            Assert.Equal(NetworkInterface.GetIsNetworkAvailable() ? shown : 0, Engine.Log.Count(line => line == "Interstitial ad shown"));
        }
    }

    [Fact]
    public void AnUnpaidPurchaseFailsAndAPaidOneGrantsItsItem()
    {
        Assert.Contains("Connection Responce: 0 Products retrieved", Engine.Log);
        int money = GameManager.Money;
        InAppManager.instance.PurchaseItem("pack_a");
        // A single frame settles the unpaid purchase; money must stay unchanged.
        Engine.Step();
        Assert.Equal(("Product Purchase Failed: 1 Not paid", money), (Engine.Log.Last(l => l.StartsWith("Product")), GameManager.Money));
        AndroidInAppPurchaseManager.instance.Paid = true;
        InAppManager.instance.PurchaseItem("pack_e");
        GameManager.NoAds = false;
        InAppManager.instance.PurchaseItem("no_ads");
        // This one frame settles both paid purchases: pack_e adds 45000, and no_ads sets the flag
        // and saves it as 1.
        Engine.Step();
        Assert.Equal((money + 45000, true, 1), (GameManager.Money, GameManager.NoAds, PlayerPrefs.GetInt("NoAds")));
        Assert.Contains("Pack E 2 EUR", UnityAnalytics.Transactions);
        Assert.Contains("No Ads Buyed", GoogleAnalytics.Client.Pages);
    }

    [Fact]
    public void AScreenshotIsShownASecondSavedToTheGalleryAndShared()
    {
        UtilityManager utility = UtilityManager.Instance;
        utility.SaveScreenshotToGallery("best-run");
        Engine.Step();
        // The image stays shown for about a second and is gone after 1.1.
        Assert.True(utility.showImage);
        Assert.Equal((utility.textureToShare, "best-run"), (AndroidCamera.instance.Image, AndroidCamera.instance.ImageName));
        Engine.Run(1.1f);
        Assert.False(utility.showImage);
        utility.scoreToBeat = 42;
        utility.ShareIntent();
        // The share message is built from scoreToBeat and gameUrl, and it sends the same texture
        // that was saved.
        Assert.Equal(("Bet you can't beat my score of 42 at " + utility.gameUrl, utility.textureToShare), (AndroidSocialGate.Message, AndroidSocialGate.Texture));
    }

    [Fact]
    public void AnalyticsStartWithTheGameAndGetEachSceneButLoading()
    {
        Application.LoadLevel("Loading");
        Engine.Run(0.2f);
        // Only Home and Menu are recorded; the Loading scene adds no page of its own.
        Assert.Equal(new[] { "Home", "Menu" }, GoogleAnalytics.Client.Pages);
        Assert.Equal("YOUR_UNITY_ANALYTICS_APP_ID", UnityAnalytics.AppId);
    }

    [Fact]
    public void TheConnectionCheckAsksTheDeviceThroughTheJavaBridge()
    {
        Assert.Equal(NetworkInterface.GetIsNetworkAvailable(), UtilityManager.Instance.HasConnection());
    }

    [Fact]
    public void SettingsAreReadBackWhenTheGameStartsAgain()
    {
        (GameManager.Money, GameManager.NoAds, GameManager.NbGamePlayed) = (500, true, 4);
        // WinMoney adds 250 to the 500. The values are then zeroed in memory, so only what was
        // saved can bring back 750, true and 4 after the restart.
        UIManager.WinMoney(250);
        (GameManager.Money, GameManager.NoAds, GameManager.NbGamePlayed) = (0, false, 0);
        StartGame();
        Assert.Equal((750, true, 4), (GameManager.Money, GameManager.NoAds, GameManager.NbGamePlayed));
    }

    [Fact]
    public void UtilityCallsOpenUrlsLoadScenesAndGoImmersive()
    {
        UtilityManager.Instance.OpenUrl("http://games.example/promo");
        // OpenUrl records a page named after the address and logs the engine's OpenURL call.
        Assert.Equal(("Opening http://games.example/promo", "OpenURL http://games.example/promo"), (GoogleAnalytics.Client.Pages.Last(), Engine.Log.Last()));
        UtilityManager.Instance.LoadScene("Menu");
        Engine.Step();
        Assert.Equal("Menu", Application.loadedLevelName);
        UtilityManager.Instance.EnableImmersiveMode();
        Assert.True(SA_Singleton<ImmersiveMode>.instance.Enabled);
    }
}
