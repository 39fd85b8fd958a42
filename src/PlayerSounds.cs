using UnityEngine;

public class PlayerSounds : MonoBehaviour
{
    public AK.Wwise.Event playFootstepSound;

    // Use this for initialization
    void Start ()
    {
    }

    // Update is called once per frame
    void Update ()
    {
    }

    /// <summary>
    /// Has no callers in this class; it is named to match an animation event that posts the
    /// footstep on this object.
    /// </summary>
    void Step()
    {
        playFootstepSound.Post(gameObject);
    }
}
