/*
 * Persistent scene loader: the first instance survives scene loads and is reachable through the
 * static field, and later copies destroy themselves. Its loaders crossfade the menu and game music
 * parameters on masterMixer before switching scenes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
    public AudioMixer masterMixer;
    public static MenuController menuController;
    private void Awake()
    {
        // INICIA PARTE DEL CODIGO QUE NO SE DESTRUYE
        if (menuController == null)
        {
            DontDestroyOnLoad(gameObject);
            menuController = this;

            // SINO, DESTRUYE ESTE GAMEOBJECT
        } else if (menuController != this)
        {
            Destroy(gameObject);
        }
    }
    // Use this for initialization
    void Start()
    {
        // Moves on to build index 1 as soon as it starts.
        SceneManager.LoadScene(1);
           
    }
    
    // Update is called once per frame
    void Update()
    {

    }

    public void LoadGameScene()
    {
        // Menu music falls to -80 over 2 s while game music rises to 0 over 1.5 s; LoadEndScene
        // swaps these targets.
        masterMixer.DOSetFloat("menuMusic", -80, 2);
        masterMixer.DOSetFloat("gameMusic", 0, 1.5f);
        SceneManager.LoadScene("GameScene");
    }

    public void LoadEndScene()
    {
        masterMixer.DOSetFloat("menuMusic", 0, 2);
        masterMixer.DOSetFloat("gameMusic", -80, 1.5f);

        SceneManager.LoadScene("Score");
    }

    public void LoadCredits()
    {
        SceneManager.LoadScene("Credits");
    }
}
