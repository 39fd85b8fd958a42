using UnityEngine;

public class GravityAttractor : Manager<GravityAttractor>
{
    // Distance from the planet's centre to its surface.
    public float radius;

    /// <summary>
    /// True while the player is on the surface, false while inside the caves.
    /// </summary>
    public bool GetInsideOutside()
    {
        return Vector3.Distance(Manager<PrinomexThirdPersonMovement>.Instance.transform.position, transform.position) > radius;
    }
}
