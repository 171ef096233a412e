using UnityEngine;

namespace Core
{
    /// <summary>
    /// The scene's one instance of T, reachable through INSTANCE once its Awake has run.
    /// </summary>
    public class SingletonInstance<T> : MonoBehaviour where T : SingletonInstance<T>
    {
        public static T INSTANCE;

        protected void Awake()
        {
            INSTANCE = (T)this;
        }
    }
}
