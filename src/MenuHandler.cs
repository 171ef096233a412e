/*
 * Button handlers that start the battle through BattleManager or quit the application.
 */
using Manager;
using UI;
using UnityEngine;

public class MenuHandler : MonoBehaviour
{
    public void StarGame()
    {
        BattleManager.INSTANCE.StartGame();
    }

    public void QuitGame()
    {
        Application.Quit();
        
    }
}
