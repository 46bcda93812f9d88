using UnityEngine;

public class SpawnAvaible : MonoBehaviour {

    public MeshRenderer Mesh;
    public bool isAvailable;
    int inside;

    /// <summary>
    /// Any collider entering marks this point taken and hides it; the last one leaving frees it.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        inside++;
        isAvailable = false;
        Mesh.enabled = false;
    }

    void OnTriggerExit(Collider other)
    {
        if (--inside > 0)
        {
            return;
        }
        isAvailable = true;
        Mesh.enabled = true;
    }
}
