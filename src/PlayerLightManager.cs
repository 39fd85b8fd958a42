/*
 * Switches scene lighting between outside and inside modes based on the planet's inside/outside
 * result. On the first frame, and whenever that result changes, it toggles the
 * DirectionalLight-tagged objects and sets the ambient light. While outside, every frame it
 * disables the other lights that are not children of a Shard. While inside, every half second it
 * chooses pixel or vertex rendering for each light depending on whether its parent is near the
 * player. Light components are gathered only once, in Start, so lights created later are not in
 * the array.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class PlayerLightManager : MonoBehaviour {

    private GravityAttractor planet;

    GameObject[] directionalLights;

    public Light[] stuffHavingLight;

    public Collider[] closeGameObjects;
    public List<GameObject> closeGameObjectWithLights;
    /// <summary>
    /// Starts at 2 seconds and is reset to 0.5 after each inside scan.
    /// </summary>
    private float checkForCloseLightsTimer;

    public bool outside;
    private bool lastOutside;
    /// <summary>
    /// Forces the mode switch on the first Update even when the current result equals lastOutside's
    /// default.
    /// </summary>
    private bool firstFrame = true;


	// Use this for initialization
	void Start () {
        planet = GameObject.FindGameObjectWithTag("Planet").GetComponent<GravityAttractor>();
        directionalLights = GameObject.FindGameObjectsWithTag("DirectionalLight");

        stuffHavingLight = (Light[])FindObjectsOfType(typeof(Light));


        checkForCloseLightsTimer = 2;
    }
	
	// Update is called once per frame
	void Update () {
        // lastOutside holds the previous frame's value, so the test below sees each transition.
        lastOutside = outside;
        outside = planet.GetInsideOutside();
        checkForCloseLightsTimer -= Time.deltaTime;

        if (lastOutside != outside || firstFrame)
        {
            if (!outside)
            {
                foreach (GameObject directionalLight in directionalLights)
                {
                    Debug.Log("directionalLights deactivated");
                    directionalLight.SetActive(false);
                }
                
                RenderSettings.ambientLight = Color.black;
                RenderSettings.ambientIntensity = 0.3f;
            }
            else
            {
                foreach (GameObject directionalLight in directionalLights)
                {
                    Debug.Log("directionalLights activated");
                    directionalLight.SetActive(true);                    
                }
                
                RenderSettings.ambientLight = Color.white;
                RenderSettings.ambientIntensity = 1;
            }
        }

        if (outside)
        {
            foreach (Light light in stuffHavingLight)
            {
                // Outside, every light except shard children and directional lights is switched off
                // on every frame; a light with no parent is no shard child.
                if((light.transform.parent == null || !light.gameObject.transform.parent.gameObject.CompareTag("Shard")) && !light.gameObject.CompareTag("DirectionalLight"))
                {
                    light.enabled = false;
                }
            }
        }
        else if (checkForCloseLightsTimer < 0)
        {
            // Radius 100 around the player with no layer mask, so every collider in range is
            // considered.
            closeGameObjects = Physics.OverlapSphere(transform.position, 100);
            closeGameObjectWithLights.Clear();
            foreach (Collider c in closeGameObjects)
            {
                // GetComponentInChildren also checks the object itself, so a collider that holds
                // its own Light counts as well.
                if(c.gameObject.GetComponentInChildren<Light>() != null)
                {
                    closeGameObjectWithLights.Add(c.gameObject);
                }
            }

            foreach (Light light in stuffHavingLight)
            {
                // Inside, lights tagged ImportantLight are always enabled with per-pixel
                // rendering, wherever they are.
                if (light.gameObject.CompareTag("ImportantLight"))
                {
                    light.renderMode = LightRenderMode.ForcePixel;
                    light.enabled = true;
                }
                else
                {
                    LightRenderMode currentMode = LightRenderMode.ForceVertex;
                    light.renderMode = LightRenderMode.ForceVertex;
                    // A light gets pixel rendering only when its direct parent is one of the
                    // nearby objects; otherwise it ends up vertex-lit.
                    foreach (GameObject go in closeGameObjectWithLights)
                    {
                        if (light.transform.parent != null && go.Equals(light.transform.parent.gameObject))
                        {
                            if (currentMode != LightRenderMode.ForcePixel)
                            {
                                currentMode = LightRenderMode.ForcePixel;
                                // Lights are enabled only here. A light whose parent is not nearby
                                // keeps whatever enabled state it had, so one switched off while
                                // outside stays off until its parent comes within range.
                                light.enabled = true;
                            }
                        }
                    }
                    light.renderMode = currentMode;
                    if (!light.enabled && currentMode == LightRenderMode.ForceVertex)
                    {
                        light.enabled = false;
                    }
                }
            }
            checkForCloseLightsTimer = 0.5f;
        }
        if(firstFrame)
        {
            firstFrame = false;
        }
    }
}
