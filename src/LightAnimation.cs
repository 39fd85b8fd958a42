/*
 * Flickers this object's Light by easing its intensity toward a new random value between 3 and 6
 * every half second, and removes itself if no Light is present.
 */
using UnityEngine;

public class LightAnimation : MonoBehaviour
{
    private Light lightComponent;

    private float intensity;
    private float oldintensity;
    private float timeout = 1f;
    private void Start()
    {
        lightComponent = gameObject.GetComponent<Light>();
        if (lightComponent == null)
        {
            Destroy(this);
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (timeout > 0)
        {
            timeout -= Time.deltaTime;
        }
        else
        {
            oldintensity = lightComponent.intensity;
            intensity = Random.Range(3f, 6f);
            timeout = 0.5f;
        }
        // The interpolation factor rises from 0 to 1 as timeout falls from 0.5 to 0; with 0.25
        // left it is halfway.
        lightComponent.intensity = Mathf.Lerp(oldintensity, intensity, 2f*(0.5f -timeout));
        
    }
}
