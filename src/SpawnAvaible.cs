using UnityEngine;

public class SpawnAvaible : MonoBehaviour {

    public MeshRenderer Mesh;
    public bool isAvailable;

    /// <summary>
    /// Any collider entering marks this point taken and hides it; leaving frees it.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        isAvailable = false;
        Mesh.enabled = false;
    }

    void OnTriggerExit(Collider other)
    {
        isAvailable = true;
        Mesh.enabled = true;
    }
}
