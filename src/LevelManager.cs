/*
 * Runs one chase round. Start picks a random spawn tagged "PlayerSpawn" and creates the thief car
 * from the Resources prefab named "Thief_" plus GlobalsData.CurrentThiefCar. It hands that car to
 * the game camera, places money and gas pickups on free "CanSpot" positions, spawns police after
 * three seconds and starts a once-per-second clock. Collected pickups go to ReplaceBonus, which
 * gives the reward and moves the pickup to another free spot. GameOver stops the clock and runs
 * the cinematic and the end sequence side by side. Pausing sets Time.timeScale to 0, and resuming
 * sets it to 1.25 rather than 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine.UI;
using DG.Tweening;

public class LevelManager : MonoBehaviour
{
    public bool isGameOver = false;
    public RCCCarCamera GameCamera;
    public RCCCarCamera HelicopterCam;

    public int MaxPoliceCar = 3;
    public int SpawnRadius = 150;
    private GameObject ThiefCar;
    private CarControllerV2 ThiefCarScript;
    public GameObject PolicesCars;
    public GameObject[] respawns;

    public int MaxBonus;
    public GameObject[] BonusSpawn;
    public List<Vector3> BonusPos = new List<Vector3>();
    public GameObject GazPrefab;
    public GameObject MoneyPrefab;
    public AudioClip MoneySound;
    public AudioClip GazSound;
    public int moneyBonusCount = 0;

    public GameObject Controles;
    public CanvasGroup ControlesCG;
    public Text TimeText;
    public int GameTime = 0;
    public GameObject Explosion;

    public GameObject BandeTV;
    public Text TvText;

    public ThiefGazManager tgm;

    public bool outOfGaz;
    private float TimeScale = 1.25f;

    public GameObject PauseScreen;
    public bool paused = false;
    public GameObject[] PlayerSpawns;

    private int lastPlayerSpawn = -1;
    private int playerSpawnIndex = 0;
    public bool firstContact = false;

    void Start()
    {
        Debug.Log("Init everyplay");
        FindPlayerSpawns();
        // Needs FindPlayerSpawns first, and at least one tagged spawn, because the chosen index is
        // used on PlayerSpawns at once.
        GetNewSpawn();
        outOfGaz = false;
        moneyBonusCount = 0;
        BandeTV.gameObject.SetActive(false);

        Debug.Log("*******************" + GlobalsData.CurrentThiefCar);
        ThiefCar = Instantiate(Resources.Load("Thief_" + GlobalsData.CurrentThiefCar), PlayerSpawns[playerSpawnIndex].transform.position, PlayerSpawns[playerSpawnIndex].transform.rotation) as GameObject;

        if (ThiefCar)
        {
            ThiefCarScript = ThiefCar.GetComponent<CarControllerV2>();
            GameCamera.DelayedStart(ThiefCar.transform);
            ThiefCar.name = "Player";

            tgm = ThiefCar.GetComponent<ThiefGazManager>();
        }
        else
        {
            Debug.Log("There is a problem : player is null");
        }

        // BonusPos has to be filled from the scene spots before SpawnSomeBonus draws from it.
        GetBonusSpawn();
        SpawnSomeBonus();

        // Police appear three seconds after the round starts, while the clock begins ticking after
        // one second.
        Invoke("SpawnCop", 3);
        InvokeRepeating("Clock", 1, 1);
    }

    public void StartRecording()
    {
    }

    public void FlipCar()
    {
        ThiefCar.transform.rotation = Quaternion.identity;
    }

    public void GetNewSpawn()
    {
        playerSpawnIndex = Random.Range(0, PlayerSpawns.Length);     
    }

    public void FindPlayerSpawns()
    {
        PlayerSpawns = GameObject.FindGameObjectsWithTag("PlayerSpawn");
    }

    public void SpawnSomeBonus()
    {
        // Places MaxBonus money pickups and then MaxBonus gas pickups. Each chosen position is
        // removed, so no two pickups share a spot, and at least 2 × MaxBonus spots are needed.
        // Example: with 10 spots and MaxBonus 3, six are used and 4 stay in BonusPos as free
        // spots.
        for (int i = 0; i < MaxBonus; i++)
        {
            int idx = Random.Range(0, BonusPos.Count);
            GameObject bonus = Instantiate(MoneyPrefab, BonusPos[idx], Quaternion.identity) as GameObject;
            bonus.name = "money " + i;
            BonusPos.RemoveAt(idx);
        }

        for (int i = 0; i < MaxBonus; i++)
        {
            int idx = Random.Range(0, BonusPos.Count);
            GameObject bonus = Instantiate(GazPrefab, BonusPos[idx], Quaternion.identity) as GameObject;
            bonus.name = "bonus " + i;
            BonusPos.RemoveAt(idx);
        }
    }

    /// <summary>
    /// The collected bonus is reused: the spot it leaves goes back to BonusPos and it moves to a
    /// free spot, which is removed from BonusPos, so the pool of free spots keeps its size.
    /// </summary>
    public void ReplaceBonus(GameObject t)
    {
        // The tag picks the reward. A pickup with any other tag gets no reward but is still moved.
        if (t.gameObject.tag == "GazBonus")
        {
            Debug.Log("Plus D'essence");
            if (tgm)
            {
                tgm.Gaz += tgm.gazItemAmount;

            }
            AudioSource.PlayClipAtPoint(GazSound, Vector3.zero);
        }
        else if (t.gameObject.tag == "MoneyBonus")
        {
            Debug.Log("Plus De cash");
            moneyBonusCount++;
            // The amount won comes from GameManager.MoneyInGameValue, not from the pickup itself.
            UIManager.WinMoney(GameManager.MoneyInGameValue);
            AudioSource.PlayClipAtPoint(MoneySound, Vector3.zero);
        }

        // The old position goes back into the pool before the draw, so the pickup can land on the
        // spot it just left.
        BonusPos.Add(t.gameObject.transform.position);
        int idx = Random.Range(0, BonusPos.Count);
        t.gameObject.transform.position = BonusPos[idx];
        BonusPos.RemoveAt(idx);
    }

    public void GetBonusSpawn()
    {
        BonusSpawn = GameObject.FindGameObjectsWithTag("CanSpot");
        foreach (GameObject spot in BonusSpawn)
        {
            BonusPos.Add(spot.transform.position);

        }
    }

    public void SpawnCop()
    {
        respawns = GameObject.FindGameObjectsWithTag("SpawnZone");

        foreach (GameObject spawn in respawns)
        {
            // The integer Random.Range excludes its upper bound, so idx is 1, 2 or 3 and one of
            // PoliceCar_1 to PoliceCar_3 is loaded.
            int idx = Random.Range(1, 4);

            StringBuilder sb = new StringBuilder("PoliceCar_");
            sb.Append(idx);

            // One cop is made per SpawnZone object. PolicesCars ends up holding only the last one
            // created.
            PolicesCars = Instantiate(Resources.Load(sb.ToString())) as GameObject;
            SmartAICar cop = PolicesCars.GetComponent<SmartAICar>();
            // Each cop is given the thief's transform as the target it chases.
            cop.DelayedStart(ThiefCar.transform);
            PolicesCars.transform.position = spawn.transform.position;
        }
    }

    public string FormateTime(int T)
    {
        // T / 60 is integer division, so Floor has nothing left to round. Example: 125 gives 2 and
        // 5, shown as "02:05".
        string minutes = Mathf.Floor((T / 60)).ToString("00");
        string seconds = (T % 60).ToString("00");
        return minutes + ":" + seconds;
    }

    public void Clock()
    {
        // The second is counted before it is shown, so the first tick shows "00:01".
        GameTime++;
        TimeText.text = FormateTime(GameTime);
    }

    IEnumerator EndSequence()
    {
        // WaitForSeconds uses scaled time, so this four-second wait also runs at the 1.25 scale.
        // After it the scale is set back to 1.25. A car that has not run out of gas gets a second
        // explosion here, four seconds after the one made in GameOver.
        yield return new WaitForSeconds(4);
        Time.timeScale = TimeScale;
        if (!outOfGaz)
        {
            Instantiate(Explosion, ThiefCar.transform.position, Quaternion.identity);

        }

        yield return new WaitForSeconds(6);
        // The end screen is launched six seconds after the second explosion point.
        InGameManager.instance.LaunchEnd();

    }

    public void RestartGame()
    {
        // Reloads the scene that is currently loaded, which runs Start again from scratch.
        Application.LoadLevel(Application.loadedLevelName);
    }

    IEnumerator Cinematic()
    {
        // Shakes the camera for two seconds, matching the wait before the TV banner and helicopter
        // view appear.
        GameCamera.transform.DOShakePosition(2, 1, 20, 90);
        yield return new WaitForSeconds(2);
        BandeTV.gameObject.SetActive(true);
        TvText.text = FormateTime(GameTime);

        HelicopterCam.DelayedStart(ThiefCar.transform);
        HelicopterCam.gameObject.SetActive(true);
        GameCamera.gameObject.SetActive(false);
        // Finds the button by its object name and asks it to build its buttons through
        // SendMessage.
        GameObject.Find("PlusOneBt").SendMessage("CreatePlusButtons");
    }

    public void GameOver()
    {
        // The flag makes any later call do nothing, so the cinematic and explosions start only
        // once.
        if (!isGameOver)
        {
            StartRecording();
            isGameOver = true;
            CancelInvoke("Clock");
            StartCoroutine("Cinematic");

            HideControlesCG();

            if (!outOfGaz)
            {
                Instantiate(Explosion, ThiefCar.transform.position, Quaternion.identity);

            }

            StartCoroutine("EndSequence");
        }
    }

    public void HideControlesCG()
    {
        ControlesCG.alpha = 0;
        ControlesCG.interactable = false;
    }

    public void PauseGame()
    {
        PauseScreen.gameObject.SetActive(true);
        // A scale of 0 also halts the Invoke-based clock and any WaitForSeconds in progress.
        Time.timeScale = 0;
    }

    public void UnPauseGame()
    {
        PauseScreen.gameObject.SetActive(false);
        // The game's normal speed is 1.25, not 1, so resuming and going home both restore that
        // value.
        Time.timeScale = TimeScale;
    }

    public void GoHome()
    {
        Time.timeScale = TimeScale;
        Application.LoadLevel("Menu");
    }
}
