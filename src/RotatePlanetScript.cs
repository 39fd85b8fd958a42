using UnityEngine;

public class RotatePlanetScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update () {
        // Spins around the local up axis at 20 degrees per second, independent of frame rate.
        transform.Rotate(Vector3.up, 20 * Time.deltaTime);
    }
}
