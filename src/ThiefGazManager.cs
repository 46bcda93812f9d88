/*
 * Burns gas each frame at gazRatio units per second and mirrors Gaz/BaseGaz on the gauge. Below 1,
 * it sets outOfGaz and calls GameOver on every following frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThiefGazManager : MonoBehaviour {

    public float Gaz = 100;
    public float gazRatio = 1;
    public Image GazGauge;
    float BaseGaz = 0;
    LevelManager lvl;
    public float gazItemAmount = 10;

	// Use this for initialization
	void Start () {
        GazGauge = GameObject.Find("GazGauge").GetComponent<Image>();
        BaseGaz = Gaz;
        lvl = GameObject.Find("LevelManager").GetComponent<LevelManager>();
	}
	
	// Update is called once per frame
	void Update () {

        Gaz -= (Time.deltaTime*gazRatio);
        GazGauge.fillAmount = Gaz / BaseGaz;

        // The cap applies after the fill is set, so an overfilled value shows for one frame.
        if (Gaz > 100)
        {
            Gaz = 100;
        }
		
        if(Gaz<1)
        {
            lvl.outOfGaz = true;
            lvl.GameOver();
        }
	}
}
