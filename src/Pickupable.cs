using UnityEngine;

/// <summary>
/// A flower or a crystal: interacting counts it on PlayerResources and removes it.
/// </summary>
public class Pickupable : MonoBehaviour, IInteractable
{
    public bool isCrystal;

    public void Interact()
    {
        if (isCrystal)
        {
            Manager<PlayerResources>.Instance.numberOfCrystals++;
        }
        else
        {
            Manager<PlayerResources>.Instance.numberOfFlowers++;
            Manager<PlayerResources>.Instance.CheckForEnd();
        }
        Destroy(gameObject);
    }
}
