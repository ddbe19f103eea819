/*
 * Shows the score and best score that GameController.Lose stored in PlayerPrefs, with buttons to
 * replay through the MenuController or to open build index 4.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScoreController : MonoBehaviour
{
    public Text scoreText;
    public Text bestScoreText;
    public Button menuButton;

    // Use this for initialization
    void Start()
    {
        scoreText.text = "Score: " + PlayerPrefs.GetFloat("Score");
        bestScoreText.text = "Best Score: " + PlayerPrefs.GetFloat("bestScore");
        menuButton.onClick.AddListener(MenuButtonListener);
    }
    void MenuButtonListener()
    {
        // Here the MenuController is found by its Finish tag, while LoadGame reaches it through
        // the static field instead.
        GameObject mainController = GameObject.FindGameObjectWithTag("Finish");
        MenuController mainMenu = mainController.GetComponent<MenuController>();
        mainMenu.LoadGameScene();
    }
    // Update is called once per frame
    void Update()
    {
        
    }

    public void LoadCredits()
    {
        SceneManager.LoadScene(4);
    }
    public void LoadGame()
    {
        MenuController.menuController.LoadGameScene();
    }
    
}
