/*
 * Button targets that forward scene changes to the persistent MenuController instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainScene : MonoBehaviour
{
    void Start()
    { 
    }
    public void LoadCredits()
    {
        MenuController.menuController.LoadCredits();  
    }
    public void LoadGame()
    {
        MenuController.menuController.LoadGameScene();
    }
}
