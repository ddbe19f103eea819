/*
 * Runs a round: the selected shape, from buttons or the z, x, c, v keys, decides which Wave prefab
 * is spawned at the player every waveInterval seconds, with the player pulsing in time.
 * EnemyController lowers life and WaveController raises score, and both call ChangeText to refresh
 * the UI; life reaching 0 triggers Lose. Lose stops spawning and saves scores to PlayerPrefs.
 * Three seconds later it asks the MenuController tagged Finish to load the score scene.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public Button HexButton, PentaButton, SquareButton, TriButton;
    public GameObject Player;
    public Sprite hexagon, pentagon, square, triangle;
    public int shapeindex;
    public int score;
    public int life;
    public Image lifeBar;
    public Sprite[] spriteArray;
    public GameObject enemyCtrl;
    public Text scoreText;
    public float rotSpeed;
    public Tween punchTween;
    public float second;
    public float waveInterval;
    private float randomSize;
    private bool gameOn;
    public RectTransform UIPanel;
    public AudioSource synthmsc;
    public AudioClip[] blasts;
    public AudioSource bigExp;
    public AudioSource smallExp;

    // Use this for initialization
    private void Start()
    {
        gameOn = true;
        // Runs first 20 s in, then every 40 s.
        InvokeRepeating("SpawnFaster", 20, 40);
        life = 3;
        score = 0;
        ChangeText();
        synthmsc.Play();
        HexButton.onClick.AddListener(HexButtonListener);
        PentaButton.onClick.AddListener(PentButtonListener);
        SquareButton.onClick.AddListener(SquareButtonListener);
        TriButton.onClick.AddListener(TriButtonListener);
    }

    void SpawnFaster()
    {
        // Halves toward a floor of 0.625: 2.5 gives 1.25, then 0.625, which both checks leave
        // unchanged.
        if(waveInterval > .625f)
        {
            waveInterval *= 0.5f;
        }
        if(waveInterval<.625f)
        {
            waveInterval = .625f;
        }
    }

    public void ChangeText()
    {
        scoreText.text = "Score: " + score;
        // spriteArray is indexed by life, so it needs an entry for each value from 0 up to the
        // starting 3.
        lifeBar.sprite = spriteArray[life];
        if (life == 0)
        {
            Lose();
        }
    }

    public void BlastSound()
    {
        // Range with int bounds excludes the upper one, giving 0 to 3, so blasts needs four clips.
        int blastIndex = UnityEngine.Random.Range(0, 4);
        smallExp.clip = blasts[blastIndex];
        smallExp.Play();
    }

    void Lose()
    {
        CancelInvoke("SizeRandomer");
        // FastBeyond360 makes the player spin through the full 720 degrees rather than taking the
        // shortest path.
        Player.transform.DORotate(new Vector3(Player.transform.rotation.x, Player.transform.rotation.y, Player.transform.rotation.z + 720), 1, RotateMode.FastBeyond360);
        Player.transform.DOScale(Vector3.zero, 1);
        {
            GameObject particles = Instantiate(Resources.Load("DeathExplosion"), Player.transform.position, Player.transform.rotation) as GameObject;
            EnemySpawner enemySpawner = enemyCtrl.GetComponent<EnemySpawner>();
            enemySpawner.StopShoot();
            DestroyPart(particles);
            // Clearing gameOn stops Update from spawning further waves.
            gameOn = false;
            GetComponent<AudioSource>().Play();
            DestroyPart(Player);
            PlayerPrefs.SetFloat("Score", score);
            // GetFloat returns 0 when no best score is stored yet, so the first finished round
            // with a positive score sets it.
            if (score > PlayerPrefs.GetFloat("bestScore"))
            {
                PlayerPrefs.SetFloat("bestScore", score);
            }
            // The delay lets the 1 s spin and shrink play and the 2 s destroys finish first.
            Invoke("ScoreScreen", 3.0f);
            synthmsc.DOFade(0,1);
        }
    }
    void DestroyPart(GameObject go)
    {
        Destroy(go, 2.0f);
    }
    void ScoreScreen()
    {
        GameObject mainController = GameObject.FindGameObjectWithTag("Finish");
        MenuController mainMenu = mainController.GetComponent<MenuController>();
        mainMenu.LoadEndScene();
    }

    public void GetHit()
    {
        ChangeText();
        Sequence hitSequence = DOTween.Sequence();
        Light playerLight = Player.GetComponentInChildren<Light>();
        // The player's light flashes to intensity 8 and back to 0, half a second each, while the
        // UI panel shakes for 2 s.
        hitSequence.Append(playerLight.DOIntensity(8, .5f));
        hitSequence.Append(playerLight.DOIntensity(0, .5f));
        UIPanel.DOShakePosition(2, 10, 10, 90f, true);
    }
    void HexButtonListener()
    {
        ChangeShape(hexagon);
        // shapeindex picks the prefab in SpawnWave: 0 hexagon, 1 pentagon, 2 square, 3 triangle.
        // Each listener enables only its own button's Image as the selection marker.
        shapeindex = 0;
        HexButton.GetComponent<Image>().enabled = true;
        PentaButton.GetComponent<Image>().enabled = false;
        TriButton.GetComponent<Image>().enabled = false;
        SquareButton.GetComponent<Image>().enabled = false;
    }

    void PentButtonListener()
    {
        shapeindex = 1;
        ChangeShape(pentagon);
        HexButton.GetComponent<Image>().enabled = false;
        PentaButton.GetComponent<Image>().enabled = true;
        TriButton.GetComponent<Image>().enabled = false;
        SquareButton.GetComponent<Image>().enabled = false;
    }

    void SquareButtonListener()
    {
        ChangeShape(square);
        shapeindex = 2;
        HexButton.GetComponent<Image>().enabled = false;
        PentaButton.GetComponent<Image>().enabled = false;
        TriButton.GetComponent<Image>().enabled = false;
        SquareButton.GetComponent<Image>().enabled = true;
    }

    void TriButtonListener()
    {
        ChangeShape(triangle);
        shapeindex = 3;
        HexButton.GetComponent<Image>().enabled = false;
        PentaButton.GetComponent<Image>().enabled = false;
        TriButton.GetComponent<Image>().enabled = true;
        SquareButton.GetComponent<Image>().enabled = false;
    }

    void ChangeShape(Sprite spr)
    {
        ChangeSprite(spr);

    }

    void ChangeSprite(Sprite sprite)
    {
        Player.GetComponent<SpriteRenderer>().sprite = sprite;
    }

    void SpawnWave()
    {
        Transform thisTransform = Player.GetComponent<Transform>();
        // For example, shapeindex 2 loads the Resources prefab "Wave2".
        string waveToSpawn = "Wave" + shapeindex;
        Instantiate(Resources.Load(waveToSpawn), thisTransform.position, thisTransform.rotation);
    }

    void SizeRandomer()
    {
        // The punch lasts waveInterval seconds, so each pulse spans the gap until the next wave.
        punchTween = Player.transform.DOPunchScale(new Vector3(.03f, .03f, .03f), waveInterval, 0, 0);
    }

    void getDamage()
    {

    }

    void Update()
    {

        second += Time.deltaTime;

        // The 0.01 margin fires slightly early: with waveInterval 1, a wave spawns once second
        // passes 0.99.
        if (second > (waveInterval - .01f) && gameOn)
        {
            SpawnWave();
            second = 0;
            SizeRandomer();
        }

        Player.transform.Rotate(new Vector3(0, 0, 1 * rotSpeed) * Time.deltaTime); //rotate player

        // GetKey is true on every frame the key is held, so the listener reruns on each of those
        // frames.
        if (Input.GetKey("z"))
        {
            HexButtonListener();
        }

        if (Input.GetKey("x"))
        {
            PentButtonListener();
        }

        if (Input.GetKey("c"))
        {
            SquareButtonListener();
        }

        if (Input.GetKey("v"))
        {
            TriButtonListener();
        }
    }
}
