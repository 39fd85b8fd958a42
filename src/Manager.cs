using UnityEngine;

/// <summary>
/// Base of the scripts that exist once per scene; Instance is the one that woke last.
/// </summary>
public class Manager<T> : MonoBehaviour where T : Manager<T>
{
    public static T Instance;

    private void Awake()
    {
        onAwake();
    }

    protected virtual void onAwake()
    {
        Instance = (T)this;
    }
}
