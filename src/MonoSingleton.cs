using UnityEngine;

/// <summary>
/// The scene's one instance of T, reachable through Instance once its Awake has run.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    public static T Instance;

    protected void Awake()
    {
        Instance = (T)this;
    }
}
