/*
 * Hands out spawn positions: GetOnePos scans Spawns in order, skips any point at the last returned
 * position, and claims the first available one by clearing its isAvailable flag and remembering
 * its position.
 */
using UnityEngine;

public class SpawnBehind : MonoBehaviour {

    public Transform[] BehindZones;
    public SpawnAvaible[] Spawns;
    Vector3 lastSpawn = new Vector3(-1000, -1000, -1000);

    // Use this for initialization
    void Start () {	
	}


    public Vector3 GetOnePos()
    {
        foreach (SpawnAvaible spawn in Spawns)
        {
            if (spawn.transform.position != lastSpawn)
            {
                if (spawn.isAvailable)
                {
                    Debug.Log("available");
                    spawn.isAvailable = false;
                    lastSpawn = spawn.transform.position;
                    return spawn.transform.position;
                }
            }
        }

        // Reached when no point qualifies, including when Spawns is empty.
        return Vector3.zero;
    }
}
