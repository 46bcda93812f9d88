using UnityEngine;

public class BonusPickup : MonoBehaviour
{
    LevelManager lvl;

    void Start()
    {
        lvl = GameObject.Find("LevelManager").GetComponent<LevelManager>();
    }

    // Only the thief car, which the level names "Player", collects the bonus.
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Player")
        {
            lvl.ReplaceBonus(gameObject);
        }
    }
}
