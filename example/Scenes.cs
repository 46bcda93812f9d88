/*
 * Builds the game's scenes and prefabs in code for the host engine. Register fills Engine.Scenes
 * with one builder per scene and stores prefabs through Resources.Add, which takes each prefab out
 * of the scene list. Register must run before the first level load, because Engine.Load calls
 * Scenes[level] directly. Each builder creates its objects with Make, Prefab and Hidden, and wires
 * the scripts' fields before the next Engine.Step runs their Start.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part that Unity's editor holds: the game's scenes and prefabs, built in code.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // The order of insertion gives each scene its index for OnLevelWasLoaded: Intro 0, Loading
        // 1, Menu 2, Level 3.
        Engine.Scenes["Intro"] = Intro;
        Engine.Scenes["Loading"] = Loading;
        Engine.Scenes["Menu"] = Menu;
        Engine.Scenes["Level"] = Level;
        // The managers' own prefabs, which their singletons load when a scene lacks them.
        Resources.Add("AdmobManager", Make<AdmobManager>("AdmobManager").gameObject);
        Resources.Add("UtilityManager", Make<UtilityManager>("UtilityManager").gameObject);
        Resources.Add("AndroidBridge", Make<AndroidBridge>("AndroidBridge").gameObject);
        // Thief_1 matches the default GlobalsData.CurrentThiefCar of 1.
        ThiefEnergyManager car = Make<ThiefEnergyManager>("Thief_1");
        car.gameObject.AddComponent<ThiefGazManager>();
        car.gameObject.AddComponent<CarControllerV2>();
        car.gameObject.AddComponent<BoxCollider>();
        car.FireAndSmoke = Make<Transform>("FireAndSmoke").gameObject;
        // Inactive objects are skipped by Find, by FindGameObjectWithTag and by the engine's Start
        // and Update calls until something activates them.
        car.FireAndSmoke.SetActive(false);
        Resources.Add("Thief_1", car.gameObject);
        // Makes PoliceCar_1 to PoliceCar_3, each tagged Police.
        for (int i = 1; i <= 3; i++)
        {
            Resources.Add("PoliceCar_" + i, Make<SmartAICar>("PoliceCar_" + i, "Police").gameObject);
        }
    }

    /// <summary>
    /// Creates an active object in the current scene and returns its existing T or a new one. For
    /// Transform, this is the one the GameObject constructor already added, so no second Transform
    /// is made.
    /// </summary>
    public static T Make<T>(string name, string tag = "Untagged") where T : Component, new()
    {
        GameObject made = new GameObject(name) { tag = tag };
        return made.GetComponent<T>() ?? made.AddComponent<T>();
    }

    /// <summary>
    /// A Make whose object is registered as a prefab under its own name, which takes it out of the
    /// scene list.
    /// </summary>
    static GameObject Prefab<T>(string name, string tag = "Untagged") where T : Component, new()
    {
        GameObject prefab = Make<T>(name, tag).gameObject;
        Resources.Add(name, prefab);
        return prefab;
    }

    static GameObject Hidden(string name)
    {
        GameObject hidden = new GameObject(name);
        hidden.SetActive(false);
        return hidden;
    }

    static void Intro()
    {
        Make<GameManager>("GameManager");
        Make<AdmobManager>("AdmobManager");
        Make<InAppManager>("InAppManager");
        Make<UtilityManager>("UtilityManager");
        Make<AndroidBridge>("AndroidBridge");
        Make<UnityAnalyticsLog>("UnityAnalytics");
        ServerManager promo = Make<ServerManager>("AutoPromoManager");
        promo.GameID = 7;
        promo.defaultMarketUrl = "market://details?id=com.examplestudio.game";
        promo.defaultAdNetwork = "admob";
    }

    static void Loading()
    {
        Make<LoadingManager>("LoadingManager").LoadingText = Make<Text>("LoadingText");
    }

    static void Menu()
    {
        // The host finds this button by its PromoBt tag, and the Image holds the promo picture.
        Make<Button>("PromoButton", "PromoBt").gameObject.AddComponent<Image>();
    }

    static void Level()
    {
        LevelManager level = Make<LevelManager>("LevelManager");
        level.GameCamera = Make<RCCCarCamera>("GameCamera");
        level.GameCamera.gameObject.AddComponent<Camera>();
        level.GameCamera.gameObject.AddComponent<PinchZoom>();
        level.HelicopterCam = Make<RCCCarCamera>("HelicopterCam");
        level.HelicopterCam.gameObject.SetActive(false);
        level.MaxBonus = 2;
        level.MoneyPrefab = Prefab<BonusPickup>("Money", "MoneyBonus");
        level.GazPrefab = Prefab<BonusPickup>("Gaz", "GazBonus");
        level.Explosion = Prefab<Transform>("Explosion", "Explosion");
        level.ControlesCG = Make<CanvasGroup>("Controles");
        level.Controles = level.ControlesCG.gameObject;
        level.TimeText = Make<Text>("TimeText");
        level.TvText = Make<Text>("TvText");
        level.BandeTV = level.TvText.gameObject;
        level.PauseScreen = Hidden("PauseScreen");
        // Five CanSpot points at x = 0, 20, 40, 60 and 80, all at z = 50.
        for (int i = 0; i < 5; i++)
        {
            Make<Transform>("Spot " + i, "CanSpot").position = new Vector3(20 * i, 0, 50);
        }
        // Two PlayerSpawn points at x = 0 and 10, and two SpawnZone points at (0, 0, -100) and
        // (100, 0, -100).
        for (int i = 0; i < 2; i++)
        {
            Make<Transform>("PlayerSpawn " + i, "PlayerSpawn").position = new Vector3(10 * i, 0, 0);
            Make<Transform>("SpawnZone " + i, "SpawnZone").position = new Vector3(100 * i, 0, -100);
        }
        Make<Image>("GazGauge");
        Make<Image>("EnergyGauge");
        // The +1 button starts hidden until CreatePlusButtons activates it.
        Make<PlusOneButton>("PlusOneBt").PlusOne = Hidden("PlusOne").AddComponent<Button>();
        InGameManager game = Make<InGameManager>("InGameManager");
        // Hidden until LaunchEnd activates it.
        game.EndScreen = Hidden("EndScreen");
        game.Level = level;
        SpawnBehind behind = Make<SpawnBehind>("SpawnBehind");
        behind.Spawns = new SpawnAvaible[2];
        // Two spawn points behind the start, at z = -30 and -60, both marked available.
        for (int i = 0; i < 2; i++)
        {
            behind.Spawns[i] = Make<SpawnAvaible>("Spawn " + i);
            behind.Spawns[i].Mesh = behind.Spawns[i].gameObject.AddComponent<MeshRenderer>();
            behind.Spawns[i].transform.position = new Vector3(0, 0, -30 * (i + 1));
            behind.Spawns[i].isAvailable = true;
        }
        Make<TSTrafficVolume>("TrafficVolume").gameObject.AddComponent<BoxCollider>();
    }
}
