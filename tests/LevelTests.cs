/*
 * Drives the level scene frame by frame and checks gameplay only through what can be observed:
 * positions found by tag, UI texts and gauges, the engine log and static GameManager values. The
 * constructor resets the engine, registers the scenes, loads "Level" and runs it briefly before
 * each test. Triggers and collisions are simulated with SendMessage, and Engine.Step and
 * Engine.Run advance time. The engine, GameManager and Input are shared static state, which is why
 * test parallelization is turned off for the assembly.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The level scene of the example, played frame by frame.</summary>
public class LevelTests
{
    /// <summary>
    /// Points at the LevelManager of the scene loaded by the constructor; after RestartGame it
    /// still refers to the old instance.
    /// </summary>
    readonly LevelManager level;

    /// <summary>
    /// xUnit creates a new instance for each test, so every test begins from a freshly reset engine
    /// and scene.
    /// </summary>
    public LevelTests()
    {
        Engine.Reset();
        Scenes.Register();
        Application.LoadLevel("Level");
        // The 0.05 seconds let the scene's start-up run before the LevelManager is looked up;
        // later clocks include this, so 3.05 seconds of play read as "00:03".
        Engine.Run(0.05f);
        level = Find<LevelManager>("LevelManager");
    }

    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    static GameObject Car => GameObject.Find("Player");
    /// <summary>
    /// Flattens the positions of every object carrying any of the tags; duplicates are kept, which
    /// is why callers apply Distinct.
    /// </summary>
    static Vector3[] Positions(params string[] tags) => tags.SelectMany(GameObject.FindGameObjectsWithTag).Select(g => g.transform.position).ToArray();
    /// <summary>
    /// Only the z part of the relative velocity is set, so the impact speed equals the speed
    /// argument.
    /// </summary>
    static void Hit(GameObject other, float speed) => Car.SendMessage("OnCollisionEnter", new Collision { gameObject = other, relativeVelocity = new Vector3(0, 0, speed) });

    [Fact]
    public void LevelStartPlacesTheCarAndBonusesThenCopsChaseIt()
    {
        Assert.Contains(Car.transform.position, Positions("PlayerSpawn"));
        Assert.Same(Car.transform, level.GameCamera.target);
        // Four distinct bonus positions that all match spot positions show that each bonus sits on
        // its own spot.
        Assert.Equal(4, Positions("MoneyBonus", "GazBonus").Distinct().Intersect(Positions("CanSpot")).Count());
        Assert.Empty(GameObject.FindGameObjectsWithTag("Police"));
        Engine.Run(3);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Police").Count(cop => cop.GetComponent<SmartAICar>().target == Car.transform));
        Assert.Equal("00:03", Find<Text>("TimeText").text);
    }

    [Fact]
    public void OnlyThePlayerCollectsPickupsWhichMoveToFreeSpotsEvenWhenFew()
    {
        ThiefGazManager gas = Car.GetComponent<ThiefGazManager>();
        // Starting at 50 leaves room below the cap of 100 that the fuel test shows.
        gas.Gaz = 50;
        int money = GameManager.Money;
        // A pickup touched by the traffic volume's collider must pay nothing.
        GameObject.Find("money 0").SendMessage("OnTriggerEnter", Find<Collider>("TrafficVolume"));
        Assert.Equal(money, GameManager.Money);
        GameObject.Find("money 0").SendMessage("OnTriggerEnter", Car.GetComponent<Collider>());
        GameObject.Find("bonus 1").SendMessage("OnTriggerEnter", Car.GetComponent<Collider>());
        Assert.Equal((money + GameManager.MoneyInGameValue, 1, 50 + gas.gazItemAmount), (GameManager.Money, level.moneyBonusCount, gas.Gaz));
        // The same "money 1" object is collected five times, so it has to find a free spot again
        // after each move.
        for (int i = 0; i < 5; i++)
        {
            GameObject.Find("money 1").SendMessage("OnTriggerEnter", Car.GetComponent<Collider>());
        }
        Assert.Equal(4, Positions("MoneyBonus", "GazBonus").Distinct().Intersect(Positions("CanSpot")).Count());
    }

    [Fact]
    public void FuelDrainsIsCappedAndRunningOutEndsTheGameWithoutExplosion()
    {
        ThiefGazManager gas = Car.GetComponent<ThiefGazManager>();
        gas.Gaz = 150;
        // A single frame clamps the 150 down to 100.
        Engine.Step();
        Assert.Equal(100, gas.Gaz);
        // At 50 units per second, one second takes 100 down to about 50, so the gauge reads near
        // 0.5; six more seconds empty the tank.
        gas.gazRatio = 50;
        Engine.Run(1);
        Assert.InRange(Find<Image>("GazGauge").fillAmount, 0.45f, 0.55f);
        Engine.Run(6);
        Assert.True(level.isGameOver && level.outOfGaz);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Explosion"));
    }

    [Fact]
    public void OnlyFastHitsOffTheGroundCostEnergyUntilTheCarBurns()
    {
        ThiefEnergyManager energy = Car.GetComponent<ThiefEnergyManager>();
        // The ground hit at speed 50 and the two slow spot hits leave 95 of 100 energy, and the
        // gauge shows 95 / 100 = 0.95.
        Hit(new GameObject("Ground") { tag = "Ground" }, 50);
        Hit(GameObject.Find("Spot 0"), 2);
        Hit(GameObject.Find("Spot 0"), 5);
        Assert.Equal((95, 0.95f), (energy.Energy, Find<Image>("EnergyGauge").fillAmount));
        Hit(GameObject.Find("Spot 0"), 100);
        Assert.True(level.isGameOver && energy.FireAndSmoke.activeSelf);
        Assert.Single(GameObject.FindGameObjectsWithTag("Explosion"));
    }

    [Fact]
    public void GameOverRunsOnceThroughTheCinematicToTheEndScreen()
    {
        // Recorded so the end of the test can show that the game count rose by exactly one despite
        // the two GameOver calls.
        int played = GameManager.NbGamePlayed;
        Engine.Run(2);
        level.GameOver();
        level.GameOver();
        Assert.Equal((0f, false), (level.ControlesCG.alpha, level.ControlesCG.interactable));
        Assert.Single(GameObject.FindGameObjectsWithTag("Explosion"));
        // Game over came at about 2.05 seconds, yet both texts still read "00:02" 2.1 seconds
        // later, so the clock stopped at game over.
        Engine.Run(2.1f);
        Assert.Equal(("00:02", "00:02"), (Find<Text>("TimeText").text, level.TvText.text));
        Assert.True(level.BandeTV.activeSelf && level.HelicopterCam.gameObject.activeSelf && !level.GameCamera.gameObject.activeSelf);
        Find<PlusOneButton>("PlusOneBt").PlusOne.onClick.Invoke();
        Assert.Contains("OpenURL " + UtilityManager.Instance.gameUrl, Engine.Log);
        Engine.Run(2);
        // Two more seconds into the cinematic, time runs at 1.25 and a second explosion has
        // appeared.
        Assert.Equal(1.25f, Time.timeScale);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Explosion").Length);
        Engine.Run(5);
        Assert.True(GameObject.Find("EndScreen").activeSelf);
        // The score to beat is the two seconds survived.
        Assert.Equal((2, played + 1), (UtilityManager.Instance.scoreToBeat, GameManager.NbGamePlayed));
    }

    [Fact]
    public void PauseHoldsTheTimersAndTheControlsFlipRestartAndGoHome()
    {
        level.PauseGame();
        // Cops appear after three seconds of play, so none after four paused seconds shows that
        // pause holds the spawn timer.
        Engine.Run(4);
        Assert.True(level.PauseScreen.activeSelf);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Police"));
        level.UnPauseGame();
        Engine.Run(3);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Police").Length);
        // A rotation with only x set to 1 leaves the car upside down; FlipCar has to restore the
        // identity.
        Car.transform.rotation = new Quaternion { x = 1 };
        level.FlipCar();
        Assert.Equal(Quaternion.identity, Car.transform.rotation);
        level.RestartGame();
        Engine.Step();
        Assert.NotSame(level, Find<LevelManager>("LevelManager"));
        Find<LevelManager>("LevelManager").GoHome();
        Engine.Step();
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Fact]
    public void TheLoadingScreenAnimatesItsDotsWhileItLoadsTheNextScene()
    {
        GameManager.NextScene = "Menu";
        Application.LoadLevel("Loading");
        Engine.Step();
        // After the first frame, 0.7 seconds of animation produce this dot text.
        Engine.Step(0.7f);
        Assert.Equal(" . .", Find<Text>("LoadingText").text);
        Engine.Run(0.1f);
        Assert.Contains("progress 0.45", Engine.Log);
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Fact]
    public void PinchingZoomsTheCameraWithinItsBounds()
    {
        Camera camera = Find<Camera>("GameCamera");
        // Between frames the gap between the two fingers grows from 6 to 10. One frame sets the
        // field of view to 58. The touches stay set, so a second of pinching pins it at 40, and in
        // orthographic mode the size bottoms out at 0.1.
        Input.touches = new[] { new Touch(), new Touch { position = new Vector2(10, 0), deltaPosition = new Vector2(4, 0) } };
        Engine.Step();
        Assert.Equal(58, camera.fieldOfView);
        Engine.Run(1);
        Assert.Equal(40, camera.fieldOfView);
        camera.isOrthoGraphic = true;
        Engine.Run(1);
        Assert.Equal(0.1f, camera.orthographicSize);
    }

    [Fact]
    public void SpawnPointsAreTakenFreedAndClaimedOtherThanTheLast()
    {
        SpawnBehind behind = Find<SpawnBehind>("SpawnBehind");
        Vector3 first = behind.Spawns[0].transform.position, second = behind.Spawns[1].transform.position;
        // A spot the car stands in becomes unavailable and hides its mesh.
        behind.Spawns[0].gameObject.SendMessage("OnTriggerEnter", Car.GetComponent<Collider>());
        Assert.False(behind.Spawns[0].isAvailable || behind.Spawns[0].Mesh.enabled);
        // Only spot 1 is free, so the first call claims it and the second finds nothing and
        // returns Vector3.zero.
        Assert.Equal(new[] { second, Vector3.zero }, new[] { behind.GetOnePos(), behind.GetOnePos() });
        behind.Spawns[0].gameObject.SendMessage("OnTriggerExit", Car.GetComponent<Collider>());
        behind.Spawns[1].gameObject.SendMessage("OnTriggerExit", Car.GetComponent<Collider>());
        Assert.True(behind.Spawns[0].Mesh.enabled);
        // Once both spots are freed, they are handed out in order again.
        Assert.Equal(new[] { first, second }, new[] { behind.GetOnePos(), behind.GetOnePos() });
    }

    [Fact]
    public void OnlyTrafficCarsLeavingTheVolumeLeaveItsList()
    {
        TSTrafficVolume volume = Find<TSTrafficVolume>("TrafficVolume");
        TSTrafficAI traffic = Scenes.Make<TSTrafficAI>("Traffic");
        volume.carsOnThisSection.Add(traffic);
        // A collider on the default layer leaving the volume is ignored; only the "Traffic Cars"
        // layer removes the car from the list.
        volume.gameObject.SendMessage("OnTriggerExit", traffic.gameObject.AddComponent<BoxCollider>());
        Assert.Contains(traffic, volume.carsOnThisSection);
        traffic.gameObject.layer = LayerMask.NameToLayer("Traffic Cars");
        volume.gameObject.SendMessage("OnTriggerExit", traffic.GetComponent<Collider>());
        Assert.Empty(volume.carsOnThisSection);
    }
}
