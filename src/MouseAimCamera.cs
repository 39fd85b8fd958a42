/*
 * Orbits this camera around a target using accumulated mouse angles, and pulls it in when geometry
 * blocks the view or overlaps the camera. Each LateUpdate puts the camera behind the target,
 * applies pitch and then yaw around the target's own axes, and looks at the target. The object
 * named FakeCamera gets the same placement with yaw only, so it gives a level heading that does
 * not tilt with pitch.
 */
using UnityEngine;

public class MouseAimCamera : MonoBehaviour
{
    public bool hideMouseCursor;
    public float rotateSpeed = 1.0f;

    public GameObject target;

    public float clampVerticalPositive = 30f;
    public float clampVerticalNegative = -5f;
    private float maxDistanceToPlayer = 7f;

    private GameObject fakeCamera;

    private float horizontal;
    private float vertical;

    public LayerMask layermask;

    private Vector3 lastAcceptedPosition;


    void Start ()
    {
        if (hideMouseCursor)
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
        fakeCamera = GameObject.Find("FakeCamera");
    }

    void LateUpdate ()
    {
        // Angles accumulate across frames, so they are totals rather than per-frame deltas; the
        // pose is rebuilt from dest every frame.
        horizontal += Input.GetAxis("Mouse X") * rotateSpeed * Time.deltaTime;

        vertical += -Input.GetAxis("Mouse Y") * rotateSpeed * Time.deltaTime;

        var dest = target.transform.position + (-target.transform.forward * maxDistanceToPlayer);
        transform.position = dest;

        // Only pitch is clamped, to the range given by the two public limits.
        if (vertical > clampVerticalPositive)
            vertical = clampVerticalPositive;
        else if (vertical < clampVerticalNegative)
            vertical = clampVerticalNegative;

        transform.RotateAround(target.transform.position, target.transform.right, vertical);
        transform.RotateAround(target.transform.position, target.transform.up, horizontal);
        transform.LookAt(target.transform, target.transform.up);

        // The visibility pull runs before the overlap check, so the overlap test sees the already
        // shortened position.
        MakeSureCharacterIsVisible();

        MakeSureCameraIsNotWithinCollider();
        

        fakeCamera.transform.position = dest;
        fakeCamera.transform.RotateAround(target.transform.position, target.transform.up, horizontal);
        fakeCamera.transform.LookAt(target.transform, target.transform.up);
    }

    // If something collides with the camera, move it closer to the player
    private void MakeSureCameraIsNotWithinCollider()
    {
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, 0.1f, layermask);

        int iteration = 0;
        if (hitColliders.Length == 0)
            return;

        while (true)
        {
            // Each step removes 1/28 of the remaining offset, so n steps leave (27/28)^n of it.
            // The 29-step cap leaves about 0.35 of the starting distance.
            transform.position -= (transform.position - target.transform.position) / 28;
            hitColliders = Physics.OverlapSphere(transform.position, 0.1f, layermask);
            iteration++;
            if (iteration > 28 || hitColliders.Length == 0)
                break;

        }
    }

    // If something collides between the camera and the player, move camera into player
    private void MakeSureCharacterIsVisible()
    {
        RaycastHit rh;
        Physics.Raycast(transform.position, transform.forward, out rh, maxDistanceToPlayer + 0.2f);
        if (rh.collider == null)
            return;

        // A first hit on layer 10 counts as not blocking, so the camera keeps its position.
        if (rh.collider.gameObject.layer == 10)
            return;

        int iteration = 0;

        while (true)
        {
            transform.position -= (transform.position - target.transform.position) / 28;
            Physics.Raycast(transform.position, transform.forward, out rh, maxDistanceToPlayer + 0.2f);
            iteration++;
            if (iteration > 28 || rh.collider == null)
            {
                break;
            }
            // Stops once the first thing the ray hits is the Player-tagged object, meaning nothing
            // else lies in between.
            if(rh.collider.tag == "Player")
            {
                break;
            }
        }

        // One more 1/28 step is applied after the loop, whichever condition ended it.
        transform.position -= (transform.position - target.transform.position) / 28;


    }



}
