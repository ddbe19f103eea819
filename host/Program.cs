// The host plays Unity's player's part for the game's scripts: it builds the scenes and prefabs in code, runs the
// frames at 50 a second, holds the keys and clicks the buttons it reads, and prints the screen as text.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public const float Frame = 0.02f;
    static readonly AudioMixer masterMixer = new();
    static readonly string[] shapes = { "hexagon", "pentagon", "square", "triangle" };
    static readonly Sprite[] shapeSprites = shapes.Select(name => new Sprite { name = name }).ToArray();

    static T Make<T>(string name, string tag = "Untagged") => new GameObject(name, typeof(T)) { tag = tag }.GetComponent<T>();

    static Button Button(string name, Action click = null)
    {
        var button = Make<Button>(name);
        button.onClick.AddListener(click);
        return button;
    }

    public static void Setup()
    {
        masterMixer.SetFloat("menuMusic", 0);
        masterMixer.SetFloat("gameMusic", -80);
        Engine.scenes.Add(("Boot", () => Make<MenuController>("MenuController", "Finish").masterMixer = masterMixer));
        Engine.scenes.Add(("Menu", () =>
        {
            var menu = Make<MainScene>("MainScene");
            Button("Play", menu.LoadGame);
            Button("Credits", menu.LoadCredits);
        }));
        Engine.scenes.Add(("GameScene", BuildGame));
        Engine.scenes.Add(("Score", () =>
        {
            var score = Make<ScoreController>("ScoreController");
            (score.scoreText, score.bestScoreText, score.menuButton) = (Make<Text>("ScoreText"), Make<Text>("BestScoreText"), Button("Menu"));
            Button("Play", score.LoadGame);
            Button("Credits", score.LoadCredits);
        }));
        Engine.scenes.Add(("Credits", () => Button("Back", Make<CreditsBackButton>("CreditsBackButton").GoToMenuScene)));
        Engine.scenes.Add(("Basics", () =>
        {
            var basics = Make<Basics>("Basics");
            (basics.cubeA, basics.cubeB) = (new GameObject("cubeA").transform, new GameObject("cubeB").transform);
        }));
        Engine.scenes.Add(("Sequences", () => Make<Sequences>("Sequences").target = new GameObject("Cube").transform));

        var enemy = new GameObject("Enemy", typeof(SpriteRenderer), typeof(Light), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(EnemyController));
        (enemy.transform.localScale, enemy.GetComponent<Rigidbody2D>().mass) = (Vector3.one * 0.5f, 0.08f);
        Engine.Prefab(enemy);
        for (int i = 0; i < shapes.Length; i++)
        {
            var wave = new GameObject("Wave" + i, typeof(SpriteRenderer), typeof(PolygonCollider2D), typeof(WaveController)) { tag = shapes[i] };
            (wave.GetComponent<SpriteRenderer>().sprite, wave.GetComponent<PolygonCollider2D>().isTrigger) = (shapeSprites[i], true);
            (wave.GetComponent<WaveController>().waveSpeed, wave.GetComponent<WaveController>().lifeTime) = (3, 2.5f);
            Engine.Prefab(wave);
        }
        Engine.Prefab(new GameObject("DeathExplosion", typeof(ParticleSystem), typeof(Light)));
    }

    static void BuildGame()
    {
        // Its first AudioSource is the one the GameController plays when the game is lost.
        var game = Make<GameController>("GameController", "GameController");
        (game.bigExp, game.synthmsc, game.smallExp) = (Add<AudioSource>(game), Add<AudioSource>(game), Add<AudioSource>(game));
        game.Player = new GameObject("Player", typeof(SpriteRenderer), typeof(Light), typeof(CircleCollider2D), typeof(PlayerController)) { tag = "Player" };
        (game.Player.GetComponent<SpriteRenderer>().sprite, game.Player.GetComponent<Light>().intensity) = (shapeSprites[0], 0);
        (game.hexagon, game.pentagon, game.square, game.triangle) = (shapeSprites[0], shapeSprites[1], shapeSprites[2], shapeSprites[3]);
        var buttons = new[] { "Hex", "Penta", "Square", "Tri" }.Select((name, i) =>
        {
            var image = Make<Image>(name);
            (image.sprite, image.enabled) = (shapeSprites[i], i == 0);
            return Add<Button>(image);
        }).ToArray();
        (game.HexButton, game.PentaButton, game.SquareButton, game.TriButton) = (buttons[0], buttons[1], buttons[2], buttons[3]);
        (game.lifeBar, game.scoreText, game.UIPanel) = (Make<Image>("LifeBar"), Make<Text>("ScoreText"), Make<RectTransform>("UIPanel"));
        game.spriteArray = Enumerable.Range(0, 4).Select(i => new Sprite { name = "life" + i }).ToArray();
        game.blasts = Enumerable.Range(0, 4).Select(i => new AudioClip { name = "blast" + i }).ToArray();
        (game.rotSpeed, game.waveInterval) = (45, 1);

        var spawner = Make<EnemySpawner>("EnemyCtrl");
        spawner.spawnTransform = new GameObject("SpawnPoint").transform;
        (spawner.spawnTransform.position, spawner.spawnTransform.parent) = (new Vector3(0, 6, 0), spawner.transform);
        (game.enemyCtrl, spawner.Enemys, spawner.shapeNames, spawner.geometrySprites, spawner.spawnTime) = (spawner.gameObject, new GameObject("Enemies"), shapes, shapeSprites, 2);
        spawner.enemyColors = new[] { new Color(1, 0.5f, 0), new Color(0, 1, 0), new Color(0, 0.5f, 1), new Color(1, 0, 1) };
    }

    static T Add<T>(Component to) where T : Component, new() => to.gameObject.AddComponent<T>();

    public static void Run(float seconds, string key = null)
    {
        for (int frames = (int)Math.Round(seconds / Frame); frames > 0; frames--) Engine.Step(Frame, key);
    }

    // A line of input: a number runs that many seconds, a letter holds that key for a frame, a word clicks that button.
    public static void Type(string line)
    {
        if (float.TryParse(line, CultureInfo.InvariantCulture, out var seconds)) Run(seconds);
        else if (line.Length == 1) Run(Frame, line);
        else
        {
            Engine.live.FirstOrDefault(g => g.name == line)?.GetComponent<Button>()?.onClick.Invoke();
            Run(Frame);
        }
    }

    // Loads a scene and plays its first frame at time 0.
    public static void Start(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Step(0);
        Engine.Step(0);
    }

    static void Main(string[] args)
    {
        Setup();
        Start(args.FirstOrDefault() ?? "Boot");
        for (string line = "0"; line != null; line = Console.ReadLine()?.Trim())
        {
            Type(line);
            Console.WriteLine("== " + Engine.scene);
            foreach (var g in Engine.live)
            {
                var shows = g.GetComponent<Text>()?.text is string text ? '"' + text + '"' : "";
                if (g.GetComponent<SpriteRenderer>() is SpriteRenderer sprite) shows = sprite.sprite?.name + " " + sprite.color;
                if (g.GetComponent<Image>() is Image image) shows = image.enabled ? image.sprite?.name : "(hidden)";
                Console.WriteLine($"{g.name} [{g.tag}] pos {g.transform.position} rot {g.transform.rotation.eulerAngles} scale {g.transform.localScale} {shows}");
            }
        }
    }
}
