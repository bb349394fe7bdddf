using UnityEngine;

/// <summary>
/// The first to wake while no instance is alive becomes the instance. A destroyed one reads as
/// none (Unity's null), so the copy in the next loaded scene takes over. Subclasses put their Awake
/// work in OnAwake.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    public static T instance { get; protected set; }

    public static bool has_instance => instance != null;

    private void Awake()
    {
        if (!has_instance)
        {
            instance = (T)this;
        }
        OnAwake();
    }

    protected virtual void OnAwake() { }
}
