/*
 * Lets the player jump to preset points with Left Shift plus a number key while
 * isTeleportingActive is set. Start records the world positions of this object's children in order
 * and hides their renderers, so child index i becomes the slot reached with key i+1. Update checks
 * the keys each frame, and ActivateTeleport writes the stored position straight onto the player's
 * transform.
 */
using UnityEngine;

public class Teleporter : MonoBehaviour
{
    public bool isTeleportingActive;

    private Vector3[] teleportLocations;
    private Transform playerTransform;
	// Use this for initialization
	void Start ()
    {
        playerTransform = Manager<PrinomexThirdPersonMovement>.Instance.transform;
        // Positions are captured once, so moving the child markers afterwards does not change the
        // targets.
        teleportLocations = new Vector3[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            teleportLocations[i] = transform.GetChild(i).position;
            transform.GetChild(i).GetComponent<Renderer>().enabled = false;
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
		if(isTeleportingActive)
        {
            CheckForKeyInput();
        }
	}
    private void CheckForKeyInput()
    {
        // -1 means no key was pressed. The else-if chain takes the lowest number when several are
        // pressed in the same frame.
        int locationToTeleportTo = -1;
        // Check if you are pressing Left Shift and a number key, and use that number to select the location to teleport yourself to
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Alpha1))
        {
            locationToTeleportTo = 0;
        }
        else if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Alpha2))
        {
            locationToTeleportTo = 1;
        }
        else if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Alpha3))
        {
            locationToTeleportTo = 2;
        }
        else if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Alpha4))
        {
            locationToTeleportTo = 3;
        }
        else if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Alpha5))
        {
            locationToTeleportTo = 4;
        }
        else if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Alpha6))
        {
            locationToTeleportTo = 5;
        }
        else if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Alpha7))
        {
            locationToTeleportTo = 6;
        }
        else if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Alpha8))
        {
            locationToTeleportTo = 7;
        }
        else if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Alpha9))
        {
            locationToTeleportTo = 8;
        }

        // Keys beyond the number of children are ignored; with 3 children only Shift+1 to Shift+3
        // act, and at most nine slots can be reached.
        if (locationToTeleportTo != -1 && locationToTeleportTo < teleportLocations.Length)
        {
            ActivateTeleport(locationToTeleportTo);
        }
    }

    private void ActivateTeleport(int location)
    {
        // The transform position is written directly, so the player's velocity is left unchanged.
        playerTransform.position = teleportLocations[location];
    }
}
