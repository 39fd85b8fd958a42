/*
 * Drives Wwise states from where the player is. Update sets Player_Location to Cave or Outside
 * whenever the planet's inside/outside result changes. Each frame it also sets OutsideEnvironment
 * from zone flags, which trigger enter and exit set and clear by the zone collider's object name.
 * Start posts fadeMainTheme and begins BeatChange, which flips a beat state and reschedules itself
 * with Invoke at a random delay.
 */
using UnityEngine;

public class PlayerSoundManager : MonoBehaviour
{
    private GravityAttractor planet;

    public bool outside;
    /// <summary>
    /// Starts false, so a player who begins inside gets no Player_Location state until the result
    /// first changes; one who begins outside gets Outside on the first frame.
    /// </summary>
    private bool lastOutside;

    public bool zone_out_snow;
    public bool zone_out_forest;
    public bool zone_out_desert;
    public bool zone_out_village;
    public bool zone_out_stonenge;
    public bool zone_out_goodshard;
    public bool zone_out_badshard;

    public bool zone_in_mushrooms;
    public bool zone_in_hole;
    public bool zone_in_village;
    public bool zone_in_goodshard;
    public bool zone_in_badshard;

    public AK.Wwise.Event fadeMainTheme;
    public bool beatChange = true;
    // Use this for initialization
    void Start()
    {
        planet = GameObject.FindGameObjectWithTag("Planet").GetComponent<GravityAttractor>();
        BeatChange();
        fadeMainTheme.Post(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        outside = planet.GetInsideOutside();
        if (lastOutside != outside )
        {
            lastOutside = outside;

            if (!outside)
            {
                AkSoundEngine.SetState("Player_Location", "Cave");
            }
            else
            {
                AkSoundEngine.SetState("Player_Location", "Outside");
            }
        }
        // Set every frame, not only on change. Snow and desert map to Desert, forest and stonenge
        // to Forest, and Desert wins when flags from both pairs are set; for example, snow plus
        // forest gives Desert.
        if (zone_out_snow || zone_out_desert)
        {
            AkSoundEngine.SetState("OutsideEnvironment", "Desert");
        }
        else if (zone_out_forest || zone_out_stonenge)
        {
            AkSoundEngine.SetState("OutsideEnvironment", "Forest");
        }
        else
        {
            AkSoundEngine.SetState("OutsideEnvironment", "Neutral");
        }
    }

    private void BeatChange()
    {
        // The first call runs with beatChange at its default of true, setting Beat; each later
        // call alternates.
        if (beatChange)
        {
            AkSoundEngine.SetState("Beatchanging", "Beat");
            beatChange = false;
        }
        else
        {
            AkSoundEngine.SetState("BeatChanging", "NoBeat");
            beatChange = true;
        }

        // Invoke takes seconds, and the integer Range overload gives whole delays from 30 to 59
        // seconds.
        Invoke("BeatChange", Random.Range(30, 60));
    }
    private void OnTriggerEnter(Collider other)
    {
        // Entry only records zones that match the current side: OUT_ names while outside and IN_
        // names while inside. An OUT_ zone entered while inside is ignored.
        if (outside)
        {
            // Matching is by the exact GameObject name, so a zone collider renamed in the scene no
            // longer changes its flag.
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
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Exit is matched by the zone's own name, so a zone left after switching between inside
        // and outside is cleared too.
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
            }
        }
        else
        {
            // Every name without the OUT_ prefix reaches this switch; names that match no case
            // change nothing.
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
            }
        }
    }
}
