using UnityEngine;

public class RaycastFromMouseForInteraction : MonoBehaviour
{
    // While true, ColliderInteraction leaves its indicator and target as they are.
    public bool isActive;
}
