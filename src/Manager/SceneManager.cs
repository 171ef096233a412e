/*
 * Records the active scene at start and loads a scene by name whenever EventHandler.LoadScene
 * fires, subscribing only while enabled. This class's own name hides Unity's SceneManager, so
 * Unity's class is written fully qualified.
 */
using Core;
using UnityEngine;

namespace Manager
{
    public class SceneManager : MonoSingleton<SceneManager>
    {
        public UnityEngine.SceneManagement.Scene currentScene;

        // Start is called before the first frame update
        void Start()
        {
            currentScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
        }

        private void OnEnable()
        {
            EventHandler.LoadScene += LoadScene;
        }

        private void OnDisable()
        {
            EventHandler.LoadScene -= LoadScene;
        }

        private void LoadScene(string SceneName)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(SceneName);
        }

    }

}
