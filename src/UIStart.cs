using Core;
using Manager;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIStart : MonoBehaviour
{
    private void Awake()
    {
        
        
        // Raised in Awake so listeners hear the game-start event before any Start runs in this
        // scene.
        EventHandler.CallGameStart();
    }

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnClickStartGameBtn()
    {
        EventHandler.CallLoadScene("GameScene01");
    }

    /// <summary>
    /// Options and developer-list buttons load the same scene as the start button.
    /// </summary>
    public void OnClickOptionsBtn()
    {
        EventHandler.CallLoadScene("GameScene01");
    }

    public void OnClickListOfDevelopersBtn()
    {
        EventHandler.CallLoadScene("GameScene01");
    }

    public void OnClickExitBtn()
    {
        Application.Quit();
    }
}
