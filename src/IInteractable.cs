// Run by ColliderInteraction when E is pressed near the object.
public interface IInteractable
{
    void Interact();
}
