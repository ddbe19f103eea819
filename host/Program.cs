// The host plays Unity's player's part: scenes and prefabs built in code, 50 frames a second, input, the screen as text.
using System.Globalization;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Seconds per frame; durations are run as whole counts of this step.
    /// </summary>
    public const float Frame = 0.02f;
    static readonly AudioMixer masterMixer = new();
    static readonly string[] shapes = { "hexagon", "pentagon", "square", "triangle" };
    /// <summary>
    /// One Sprite per shape, in shapes' order; the prefabs, player, buttons and spawner share these
    /// same objects, so the tests can compare sprites by reference.
    /// </summary>
    static readonly Sprite[] shapeSprites = shapes.Select(name => new Sprite { name = name }).ToArray();

    /// <summary>
    /// Builds an object with a Transform and one T, and returns the T. For RectTransform this finds
    /// the added one, since the Transform every object starts with is not a RectTransform.
    /// </summary>
    static T Make<T>(string name, string tag = "Untagged") => new GameObject(name, typeof(T)) { tag = tag }.GetComponent<T>();

    static Button Button(string name, Action click = null)
    {
        var button = Make<Button>(name);
        // Without a click this adds null, which leaves the listeners unchanged, so the button does
        // nothing until other code adds a listener.
        button.onClick.AddListener(click);
        return button;
    }

    public static void Setup()
    {
        // Menu music starts at 0 and game music at -80; the tests expect the game scene to swap
        // them.
        masterMixer.SetFloat("menuMusic", 0);
        masterMixer.SetFloat("gameMusic", -80);
        // A scene's place in this list is its build index for LoadScene(int); LoadScene(string)
        // finds it by name, and the action builds it.
        Engine.scenes.AddRange(new (string, Action)[]
        {
            ("Boot", () => Make<MenuController>("MenuController", "Finish").masterMixer = masterMixer),
            ("Menu", () =>
            {
                var menu = Make<MainScene>("MainScene");
                Button("Play", menu.LoadGame);
                Button("Credits", menu.LoadCredits);
            }),
            ("GameScene", BuildGame),
            ("Score", () =>
            {
                var score = Make<ScoreController>("ScoreController");
                (score.scoreText, score.bestScoreText, score.menuButton) = (Make<Text>("ScoreText"), Make<Text>("BestScoreText"), Button("Menu"));
                Button("Play", score.LoadGame);
                Button("Credits", score.LoadCredits);
            }),
            ("Credits", () => Button("Back", Make<CreditsBackButton>("CreditsBackButton").GoToMenuScene)),
            ("Basics", () =>
            {
                var basics = Make<Basics>("Basics");
                (basics.cubeA, basics.cubeB) = (new GameObject("cubeA").transform, new GameObject("cubeB").transform);
            }),
            ("Sequences", () => Make<Sequences>("Sequences").target = new GameObject("Cube").transform),
        });

        // Prefab takes each of these out of the live list and keeps it by name for Resources.Load.
        // Since AddForce divides by mass, a mass of 0.08 makes an impulse of 1 add 12.5 to the
        // velocity.
        var enemy = new GameObject("Enemy", typeof(SpriteRenderer), typeof(Light), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(EnemyController));
        (enemy.transform.localScale, enemy.GetComponent<Rigidbody2D>().mass) = (Vector3.one * 0.5f, 0.08f);
        Engine.Prefab(enemy);
        for (int i = 0; i < shapes.Length; i++)
        {
            // Each wave is tagged with its shape's name; as a trigger, its contacts arrive as
            // OnTriggerEnter2D.
            var wave = new GameObject("Wave" + i, typeof(SpriteRenderer), typeof(PolygonCollider2D), typeof(WaveController)) { tag = shapes[i] };
            (wave.GetComponent<SpriteRenderer>().sprite, wave.GetComponent<PolygonCollider2D>().isTrigger) = (shapeSprites[i], true);
            (wave.GetComponent<WaveController>().waveSpeed, wave.GetComponent<WaveController>().lifeTime) = (3, 2.5f);
            Engine.Prefab(wave);
        }
        Engine.Prefab(new GameObject("DeathExplosion", typeof(ParticleSystem), typeof(Light)));
    }

    static void BuildGame()
    {
        var game = Make<GameController>("GameController", "GameController");
        (game.bigExp, game.synthmsc, game.smallExp) = (game.gameObject.AddComponent<AudioSource>(), game.gameObject.AddComponent<AudioSource>(), game.gameObject.AddComponent<AudioSource>());
        game.Player = new GameObject("Player", typeof(SpriteRenderer), typeof(Light), typeof(CircleCollider2D), typeof(PlayerController)) { tag = "Player" };
        (game.Player.GetComponent<SpriteRenderer>().sprite, game.Player.GetComponent<Light>().intensity) = (shapeSprites[0], 0);
        (game.hexagon, game.pentagon, game.square, game.triangle) = (shapeSprites[0], shapeSprites[1], shapeSprites[2], shapeSprites[3]);
        var buttons = new[] { "Hex", "Penta", "Square", "Tri" }.Select((name, i) =>
        {
            var image = Make<Image>(name);
            (image.sprite, image.enabled) = (shapeSprites[i], i == 0);
            return image.gameObject.AddComponent<Button>();
        }).ToArray();
        (game.HexButton, game.PentaButton, game.SquareButton, game.TriButton) = (buttons[0], buttons[1], buttons[2], buttons[3]);
        (game.lifeBar, game.scoreText, game.UIPanel) = (Make<Image>("LifeBar"), Make<Text>("ScoreText"), Make<RectTransform>("UIPanel"));
        game.spriteArray = Enumerable.Range(0, 4).Select(i => new Sprite { name = "life" + i }).ToArray();
        game.blasts = Enumerable.Range(0, 4).Select(i => new AudioClip { name = "blast" + i }).ToArray();
        (game.rotSpeed, game.waveInterval) = (45, 1);

        var spawner = Make<EnemySpawner>("EnemyCtrl");
        // The position is set before the parent, and parenting keeps it as the local offset, so
        // the point sits at the spawner plus (0, 6, 0).
        spawner.spawnTransform = new GameObject("SpawnPoint").transform;
        (spawner.spawnTransform.position, spawner.spawnTransform.parent) = (new Vector3(0, 6, 0), spawner.transform);
        (game.enemyCtrl, spawner.Enemys, spawner.shapeNames, spawner.geometrySprites, spawner.spawnTime) = (spawner.gameObject, new GameObject("Enemies"), shapes, shapeSprites, 2);
        spawner.enemyColors = new Color[] { new(1, 0.5f, 0), new(0, 1, 0), new(0, 0.5f, 1), new(1, 0, 1) };
    }

    public static void Run(float seconds, string key = null)
    {
        // Durations round to whole frames: 1.5 seconds is 75 steps, and under 0.01 seconds runs
        // none.
        for (int frames = (int)Math.Round(seconds / Frame); frames > 0; frames--) Engine.Step(Frame, key);
    }

    // A number runs seconds, a letter holds a key for a frame, a word clicks a button; a scene loaded meanwhile then starts.
    public static void Type(string line)
    {
        // Numbers are tried first, so a single digit runs seconds rather than holding a key.
        if (float.TryParse(line, CultureInfo.InvariantCulture, out var seconds)) Run(seconds);
        else if (line.Length == 1) Run(Frame, line);
        else
        {
            // Clicks the first live object of that name; with no such object or no Button nothing
            // is clicked, but the frame still runs.
            Engine.live.FirstOrDefault(g => g.name == line)?.GetComponent<Button>()?.onClick.Invoke();
            Run(Frame);
        }
        // A scene loaded during the run is built at the end of its last frame; this zero-length
        // step starts and updates its scripts without moving time on.
        Engine.Step(0);
    }

    public static void Start(string scene)
    {
        SceneManager.LoadScene(scene);
        // LoadScene only records the index: the first step builds the scene at its end, and the
        // second starts its scripts and builds any scene they load in turn.
        Engine.Step(0);
        Engine.Step(0);
    }

    static void Main(string[] args)
    {
        Setup();
        Start(args.FirstOrDefault() ?? "Boot");
        // The first pass types "0", which runs no frames, so the starting state is printed.
        for (string line = "0"; line != null; line = Console.ReadLine()?.Trim())
        {
            Type(line);
            Console.WriteLine("== " + Engine.scene);
            foreach (var g in Engine.live)
            {
                // An Image shows its sprite only while enabled; other objects show their
                // SpriteRenderer's sprite.
                var shows = g.GetComponent<Image>() is { } image ? (image.enabled ? image.sprite : null) : g.GetComponent<SpriteRenderer>()?.sprite;
                Console.WriteLine($"{g.name} [{g.tag}] pos {g.transform.position} rot {g.transform.rotation.eulerAngles} scale {g.transform.localScale} {shows?.name}{g.GetComponent<Text>()?.text}");
            }
        }
    }
}
