/*
 * Runs once in Awake to turn the object so a chosen local axis lies along the line from the
 * planet's centre, optionally after randomising one Euler angle. With outside set, the _up axes
 * point away from the centre and the _down axes point toward it. Without it, those directions are
 * swapped. Update does nothing, so an object that moves later is not realigned.
 */
using UnityEngine;

public class setWorldUp : MonoBehaviour
{

    /// <summary>
    /// Names the local axis to align. The _up and _down members pick the two signs of the same
    /// axis.
    /// </summary>
    public enum Axis { x_up, y_up, z_up, x_down, y_down, z_down };

    GravityAttractor planet;

    public bool outside;

    public bool randomizeRotationOnSingleAxis;
    public Axis axis = Axis.y_up;

    void Awake()
    {
        // An object tagged "Planet" with a GravityAttractor must exist when Awake runs.
        planet = GameObject.FindGameObjectWithTag("Planet").GetComponent<GravityAttractor>();

        // Calculate up direction
        Vector3 gravityUp = (this.transform.position - planet.transform.position).normalized;

        // Sets the Euler angle named by axis to a random value from 0 to 360 and keeps the other
        // two angles. The alignment below then turns the result.
        if (randomizeRotationOnSingleAxis)
        {
            Vector3 r = this.transform.rotation.eulerAngles;
            switch (axis)
            {
                case Axis.y_up:
                case Axis.y_down:
                    r.y = Random.Range(0f, 360f);
                    break;
                case Axis.x_up:
                case Axis.x_down:
                    r.x = Random.Range(0f, 360f);
                    break;
                case Axis.z_up:
                case Axis.z_down:
                    r.z = Random.Range(0f, 360f);
                    break;
                default:
                    break;
            }

            this.transform.rotation = Quaternion.Euler(r);
        }

        // Example: with the planet at the origin and the object at (0, 10, 0), gravityUp is (0, 1,
        // 0). Outside with y_up, the local up ends at (0, 1, 0). Inside with y_up, it ends at (0,
        // -1, 0).
        if (outside)
        {
            switch (axis)
            {
                case Axis.y_up:
                    // FromToRotation gives only the rotation between the two directions, so it is
                    // put before the earlier rotation, which keeps the random spin.
                    this.transform.rotation = Quaternion.FromToRotation(this.transform.up, gravityUp) * this.transform.rotation;
                    break;
                case Axis.y_down:
                    this.transform.rotation = Quaternion.FromToRotation(this.transform.up, -gravityUp) * this.transform.rotation;
                    break;
                case Axis.x_up:
                    this.transform.rotation = Quaternion.FromToRotation(this.transform.right, gravityUp) * this.transform.rotation;
                    break;
                case Axis.x_down:
                    this.transform.rotation = Quaternion.FromToRotation(this.transform.right, -gravityUp) * this.transform.rotation;
                    break;
                case Axis.z_up:
                    this.transform.rotation = Quaternion.FromToRotation(this.transform.forward, gravityUp) * this.transform.rotation;
                    break;
                case Axis.z_down:
                    this.transform.rotation = Quaternion.FromToRotation(this.transform.forward, -gravityUp) * this.transform.rotation;
                    break;
                default:
                    break;
            }
        }
        else
        {


            // Inside, each case uses the opposite sign of its outside case, so the _up axes point
            // toward the planet's centre.
            switch (axis)
            {
                case Axis.y_up:
                    this.transform.rotation = Quaternion.FromToRotation(this.transform.up, -gravityUp) * this.transform.rotation;
                    break;
                case Axis.y_down:
                    this.transform.rotation = Quaternion.FromToRotation(this.transform.up, gravityUp) * this.transform.rotation;
                    break;
                case Axis.x_up:
                    this.transform.rotation = Quaternion.FromToRotation(this.transform.right, -gravityUp) * this.transform.rotation;
                    break;
                case Axis.x_down:
                    this.transform.rotation = Quaternion.FromToRotation(this.transform.right, gravityUp) * this.transform.rotation;
                    break;
                case Axis.z_up:
                    this.transform.rotation = Quaternion.FromToRotation(this.transform.forward, -gravityUp) * this.transform.rotation;
                    break;
                case Axis.z_down:
                    this.transform.rotation = Quaternion.FromToRotation(this.transform.forward, gravityUp) * this.transform.rotation;
                    break;
                default:
                    break;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
