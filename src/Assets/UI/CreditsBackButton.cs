/*
 * Button handlers that load the scene at build index 1 or ask the static menu controller to load
 * credits.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CreditsBackButton : MonoBehaviour
{
    void Start()
    {}

    void Update()
    {}

    public void GoToMenuScene()
    {
        // Loading by build index means reordering the build's scene list changes which scene
        // opens.
        SceneManager.LoadScene(1);
    }

    public void CreditsButton()
    {
        MenuController.menuController.LoadCredits();
    }
}
