using System;
using Core;

namespace Manager
{
    public static class EventHandler
    {
        public static event Action<string> LoadScene;

        public static void CallLoadScene(string sceneName)
        {
            // With no listeners subscribed, the call is skipped.
            LoadScene?.Invoke(sceneName);
        }

        public static void CallGameStart()
        {
            EventManager.InvokeGameStateChangeEvent(EGameState.GameStart);
        }
    }
}
