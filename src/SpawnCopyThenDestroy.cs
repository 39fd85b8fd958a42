/*
 * Replaces its object with a copy of prefabToSpawn at the same position, rotation and local scale,
 * then destroys itself even when no prefab is set.
 */
using UnityEngine;

public class SpawnCopyThenDestroy : MonoBehaviour
{

    public GameObject prefabToSpawn;

    // Use this for initialization
    void Start()
    {

        if (prefabToSpawn != null)
        {
            GameObject go = Instantiate(prefabToSpawn, this.transform.position, this.transform.rotation);
            go.transform.localScale = this.transform.localScale;
        }

        Destroy(this.gameObject);
    }
}
