/*
 * Drains the thief's energy on hard non-ground collisions. Each impact faster than 2 units per
 * second subtracts its relative speed, and the gauge shows Energy as a fraction of its starting
 * value. Dropping below 1 calls GameOver and shows FireAndSmoke.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThiefEnergyManager : MonoBehaviour {

    public float Energy=100;
    public Image EnergyGauge;
    float BaseEnergy = 0f;
    LevelManager lvl;
    public GameObject FireAndSmoke;
    public bool FirstContact = false;

	// Use this for initialization
	void Start () {
        EnergyGauge = GameObject.Find("EnergyGauge").GetComponent<Image>();
        BaseEnergy = Energy;
        lvl = GameObject.Find("LevelManager").GetComponent<LevelManager>();
	}

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Ground")
        {
        }
        else
        {
            if (collision.relativeVelocity.magnitude > 2)
            {
                // A 5 units per second hit with BaseEnergy 100 takes Energy from 100 to 95 and the
                // fill to 0.95.
                Energy -= collision.relativeVelocity.magnitude;
                EnergyGauge.fillAmount = Energy / BaseEnergy;
                // This is checked on every qualifying hit, so later impacts call GameOver again.
                if (Energy < 1)
                {
                    lvl.GameOver();
                    FireAndSmoke.gameObject.SetActive(true);
                }
            }
        }
    }
}
