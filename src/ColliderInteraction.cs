/*
 * Finds an interactable object near this transform each physics step, shows an indicator over it
 * and lets RunInteractCommand trigger it. FixedUpdate stores the chosen IInteractable in
 * interactionObject, which RunInteractCommand reads later. While the camera's mouse raycast script
 * is active, FixedUpdate returns at once and leaves the indicator and the stored object as they
 * were.
 */
using UnityEngine;

// Interfacebaserad
public class ColliderInteraction : Manager<ColliderInteraction>
{
    RaycastFromMouseForInteraction raycastScript;

    public float radius;
    public LayerMask layermask;
    public GameObject interactionIndicator;

    private IInteractable interactionObject;
    private void Start()
    {
        raycastScript = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<RaycastFromMouseForInteraction>();
    }
    private void FixedUpdate()
    {
        if (raycastScript.isActive == true)
            return;

        // Cleared before the game-state check, so nothing stays selected or shown outside the
        // InControl state.
        interactionIndicator.SetActive(false);
        interactionObject = null;

        if (Manager<GameManager>.Instance.currentGameState != GameManager.GameState.InControl)
            return;

        // Sweeps a sphere of the given radius upward by one radius, so hits come from a
        // capsule-shaped region around this position.
        RaycastHit[] hits = Physics.SphereCastAll(transform.position, radius, Vector3.up, radius, layermask);
        if (hits.Length != 0)
        {
            foreach (RaycastHit hit in hits)
            {
                IInteractable interactable = hit.collider.gameObject.GetComponent<IInteractable>();
                if (interactable != null)
                {
                    // Keeps only hits whose layer matches the inside/outside result: layer 12 when
                    // it is true, any other layer when it is false.
                    if (Manager<GravityAttractor>.Instance.GetInsideOutside())
                    {
                        // Do nothing unless inside layer
                        if (hit.collider.gameObject.layer != 12)
                            continue;
                    }
                    else
                    {
                        // Do nothing if inside layer
                        if (hit.collider.gameObject.layer == 12)
                            continue;
                    }


                    interactionIndicator.SetActive(true);
                    // Hovers the indicator two units along the object's up axis and points the
                    // indicator's up axis back toward the object.
                    interactionIndicator.transform.position = hit.collider.transform.position + (hit.collider.transform.up * 2);
                    interactionIndicator.transform.up = -hit.collider.transform.up;
                    // Each qualifying hit overwrites the previous one, so the last one in the hit
                    // array is the one shown and used.
                    interactionObject = interactable;
                }
            }
        }
        
        
    }

    public void RunInteractCommand()
    {
        if(interactionObject != null)
        {
            interactionObject.Interact();
        }
    }
}
