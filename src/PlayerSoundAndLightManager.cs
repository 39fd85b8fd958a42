/*
 * Each frame asks the planet's GravityAttractor whether the player is outside. When that answer
 * changes, it switches the Wwise "Player_Location" state, the tagged directional lights and the
 * ambient colour. While outside, scene lights other than shard children and directional lights are
 * switched off every frame. In the cave, a timed pass uses an overlap sphere around the player to
 * choose which lights go per-pixel and on. Trigger colliders with known names set and clear the
 * public zone flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerSoundAndLightManager : MonoBehaviour
{

    /// <summary>
    /// This is queried every frame, and true means the player is on the surface.
    /// </summary>
    GravityAttractor planet;

    GameObject[] directionalLights;
    public Light[] stuffHavingLight;

    public Collider[] closeGameObjects;

    public List<GameObject> closeGameObjectWithLights;

    /// <summary>
    /// Seconds left before the next cave light pass. It counts down in every frame, so after time
    /// spent outside the first pass in the cave runs at once.
    /// </summary>
    float checkForCloseLightsTimer;


    //zone etat
    //out
    public bool outside;
    /// <summary>
    /// Starts false, so a first frame outside runs the transition. A first frame in the cave does
    /// not, and the cave state and black ambient are first set only on a later surface-to-cave
    /// crossing.
    /// </summary>
    bool lastOutside;
    public bool zone_out_snow;
    public bool zone_out_forest;
    public bool zone_out_desert;
    public bool zone_out_village;
    public bool zone_out_stonenge;
    public bool zone_out_goodshard;
    public bool zone_out_badshard;
    //in
    public bool zone_in_mushrooms;
    public bool zone_in_hole;
    public bool zone_in_village;
    public bool zone_in_goodshard;
    public bool zone_in_badshard;


    // Use this for initialization
    void Start()
    {
        planet = GameObject.FindGameObjectWithTag("Planet").GetComponent<GravityAttractor>();

        directionalLights = GameObject.FindGameObjectsWithTag("DirectionalLight");
        // Collected once here, so lights created after Start are never touched by the passes
        // below.
        stuffHavingLight = (Light[])FindObjectsOfType(typeof(Light));

        // The first cave pass waits 2 seconds, and later passes are 0.5 seconds apart.
        checkForCloseLightsTimer = 2.0f;
    }

    // Update is called once per frame
    void Update()
    {


        //is inside the world or not
        outside = planet.GetInsideOutside();

        checkForCloseLightsTimer -= Time.deltaTime;

        //Outside <--> Inside transition
        if (lastOutside != outside)
        {
            lastOutside = outside;
            if (!outside)
            {
                AkSoundEngine.SetState("Player_Location", "Cave");

                foreach (var item in directionalLights)
                {
                    item.SetActive(false);
                }

                RenderSettings.ambientLight = Color.black;
            }
            else
            {
                AkSoundEngine.SetState("Player_Location", "Outside");

                foreach (var item in directionalLights)
                {
                    item.SetActive(true);
                }

                RenderSettings.ambientLight = Color.white;
            }
        }



        if (outside)
        {

            foreach (var light in stuffHavingLight)
            {
                // Runs every frame while outside; lights whose parent is tagged Shard and directional
                // lights stay as they were. A light with no parent is no shard child.
                if ((light.transform.parent == null || !light.gameObject.transform.parent.gameObject.CompareTag("Shard")) && !light.gameObject.CompareTag("DirectionalLight"))
                {
                    light.enabled = false;
                }
            }
        }
        else if (checkForCloseLightsTimer < 0)
        {
            // Gathers every collider within 100 units of the player's position.
            closeGameObjects = Physics.OverlapSphere(this.transform.position, 100.0f);
            // The list is rebuilt from scratch on each pass, so objects that left the sphere no
            // longer give their lights per-pixel mode.
            closeGameObjectWithLights.Clear();
            foreach (var c in closeGameObjects)
            {
                // GetComponentInChildren also checks the collider's own object, so an object
                // holding a light itself counts. An object with several colliders is added once
                // per collider, which only repeats the same match below.
                if (c.gameObject.GetComponentInChildren<Light>() != null)
                {
                    closeGameObjectWithLights.Add(c.gameObject);
                }
            }
            foreach (var light in stuffHavingLight)
            {
                // Lights tagged ImportantLight are forced on and per-pixel on every pass, whatever
                // their distance.
                if (light.gameObject.CompareTag("ImportantLight"))
                {
                    light.renderMode = LightRenderMode.ForcePixel;
                    light.enabled = true;
                }
                else
                {
                    // Every other light starts each pass as per-vertex. currentMode records
                    // whether a match was found, so the match is applied at most once.
                    LightRenderMode currentMode = LightRenderMode.ForceVertex;
                    light.renderMode = LightRenderMode.ForceVertex;
                    foreach (var go in closeGameObjectWithLights)
                    {
                        // A light matches only when its direct parent is a listed object. Example:
                        // a torch light under a crate's collider object 40 units away is enabled
                        // and per-pixel; with the crate 150 units away it stays per-vertex, and
                        // its enabled state is unchanged.
                        if (light.transform.parent != null && go.Equals(light.transform.parent.gameObject) && currentMode != LightRenderMode.ForcePixel)
                        {
                            currentMode = LightRenderMode.ForcePixel;
                            light.enabled = true;
                        }
                    }
                    light.renderMode = currentMode;
                    if (light.enabled == false && currentMode == LightRenderMode.ForceVertex)
                    {
                        light.enabled = false;
                    }
                }
            }
            // Restarts the half-second wait only after a pass has run.
            checkForCloseLightsTimer = 0.5f;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Zone names are matched against the current outside flag; leaving is matched by the
        // zone's own name, so a zone left after switching between surface and cave is cleared.
        if (outside)
        {
            switch (other.gameObject.name)
            {
                case "Zone_collider_OUT_SNOW":
                    zone_out_snow = true;
                    break;
                case "Zone_collider_OUT_FOREST":
                    zone_out_forest = true;
                    break;
                case "Zone_collider_OUT_DESERT":
                    zone_out_desert = true;
                    break;
                case "Zone_collider_OUT_VILLAGE":
                    zone_out_village = true;
                    break;
                case "Zone_collider_OUT_STONENGE":
                    zone_out_stonenge = true;
                    break;
                case "Zone_collider_OUT_GOODSHARD":
                    zone_out_goodshard = true;
                    break;
                case "Zone_collider_OUT_BADSHARD":
                    zone_out_badshard = true;
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (other.gameObject.name)
            {
                case "Zone_collider_IN_HOLE":
                    zone_in_hole = true;
                    break;
                case "Zone_collider_IN_MUSHROOMS":
                    zone_in_mushrooms = true;
                    break;
                case "Zone_collider_IN_VILLAGE":
                    zone_in_village = true;
                    break;
                case "Zone_collider_IN_GOODSHARD":
                    zone_in_goodshard = true;
                    break;
                case "Zone_collider_IN_BADSHARD":
                    zone_in_badshard = true;
                    break;
                default:
                    break;
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // The name prefix alone picks the switch, whatever outside is. Names without the OUT_
        // prefix go to the cave switch, and unmatched names change nothing.
        if (other.gameObject.name.StartsWith("Zone_collider_OUT_"))
        {
            switch (other.gameObject.name)
            {
                case "Zone_collider_OUT_SNOW":
                    zone_out_snow = false;
                    break;
                case "Zone_collider_OUT_FOREST":
                    zone_out_forest = false;
                    break;
                case "Zone_collider_OUT_DESERT":
                    zone_out_desert = false;
                    break;
                case "Zone_collider_OUT_VILLAGE":
                    zone_out_village = false;
                    break;
                case "Zone_collider_OUT_STONENGE":
                    zone_out_stonenge = false;
                    break;
                case "Zone_collider_OUT_GOODSHARD":
                    zone_out_goodshard = false;
                    break;
                case "Zone_collider_OUT_BADSHARD":
                    zone_out_badshard = false;
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (other.gameObject.name)
            {
                case "Zone_collider_IN_HOLE":
                    zone_in_hole = false;
                    break;
                case "Zone_collider_IN_MUSHROOMS":
                    zone_in_mushrooms = false;
                    break;
                case "Zone_collider_IN_VILLAGE":
                    zone_in_village = false;
                    break;
                case "Zone_collider_IN_GOODSHARD":
                    zone_in_goodshard = false;
                    break;
                case "Zone_collider_IN_BADSHARD":
                    zone_in_badshard = false;
                    break;
                default:
                    break;
            }
        }
    }
}
