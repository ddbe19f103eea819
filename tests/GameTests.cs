/*
 * Drives the game through Host: each test starts scenes, runs time, and types keys or button
 * names, then checks positions, sprites, texts and mixer levels. Setup runs once, from the static
 * constructor. Each test begins with a scene load, which clears the previous scene's root objects
 * but not kept ones. Find returns the first live component of a type, and Until polls frame by
 * frame up to a time limit before asserting.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests share one class.
public class GameTests
{
    static GameTests() => Host.Setup();

    static T Find<T>() => Engine.live.Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
    static string Shown(string name) => Engine.live.First(g => g.name == name).GetComponent<Text>().text;
    /// <summary>
    /// Rounds the level read from the menu controller's mixer, and gives 1 when the name is unset,
    /// a value no assertion here expects.
    /// </summary>
    static float Mixer(string name) => MenuController.menuController.masterMixer.GetFloat(name, out var value) ? MathF.Round(value) : 1;

    /// <summary>
    /// Boot, then Menu, then a click on Play; Find then takes the first live GameController.
    /// </summary>
    static GameController Play()
    {
        Host.Start("Boot");
        Host.Start("Menu");
        Host.Type("Play");
        return Find<GameController>();
    }

    static void Until(Func<bool> done, float seconds)
    {
        // Checks before each frame, so at most about seconds divided by 0.02 frames run, about 105
        // for 2.1 seconds, and then it fails if the condition still does not hold.
        for (float t = 0; t < seconds && !done(); t += Host.Frame) Host.Run(Host.Frame);
        Assert.True(done());
    }

    [Fact]
    public void BasicsMovesBothCubesThereAndBackForEver()
    {
        Host.Start("Basics");
        Host.Run(11.3f);
        Assert.Equal("(-1.40, 1.40, 0.00) (-1.40, 1.40, 0.00)", Find<Basics>().cubeA.position + " " + Find<Basics>().cubeB.position);
    }

    [Fact]
    public void SequencesRisesTurnsFlattensSlidesAndEndsWhereItBegan()
    {
        Host.Start("Sequences");
        var cube = Find<Sequences>().target;
        Host.Run(2);
        Assert.Equal("(4.00, 2.00, 0.00) (0.00, 135.00, 0.00) (1.00, 0.20, 1.00)", $"{cube.position} {cube.rotation.eulerAngles} {cube.localScale}");
        Host.Run(7);
        Assert.Equal("(0.00, 0.00, 0.00) (1.00, 1.00, 1.00)", $"{cube.position} {cube.localScale}");
    }

    [Fact]
    public void BootKeepsOneMenuControllerAndOpensTheMenuWithCreditsAndBack()
    {
        // Destroying any earlier menu controller lets this Boot make a fresh one; the second Boot
        // must then leave just that one.
        if (MenuController.menuController != null) UnityEngine.Object.Destroy(MenuController.menuController.gameObject);
        Host.Start("Boot");
        var first = MenuController.menuController;
        Host.Type("Credits");
        Assert.Equal("Credits", Engine.scene);
        Host.Type("Back");
        Assert.Equal("Menu", Engine.scene);
        Host.Start("Boot");
        Assert.Same(first, Engine.live.Single(g => g.GetComponent<MenuController>() != null).GetComponent<MenuController>());
    }

    [Fact]
    public void PlayStartsTheGameMusicAndWavesAndButtonsAndKeysChooseTheShape()
    {
        var game = Play();
        Host.Run(1.5f);
        var wave = Find<WaveController>().gameObject;
        Assert.Equal("Wave0(Clone) 2.56 67.5 1.03", FormattableString.Invariant($"{wave.name} {wave.transform.localScale.x:F2} {game.Player.transform.rotation.eulerAngles.z:F1} {game.Player.transform.localScale.x:F2}"));
        Host.Run(1.26f);
        Assert.Equal(("GameScene", -80, 0, false), (Engine.scene, Mixer("menuMusic"), Mixer("gameMusic"), wave.GetComponent<PolygonCollider2D>().enabled));
        Host.Run(0.8f);
        // The engine's == treats a destroyed object as null, so this passes once the wave is
        // removed.
        Assert.True(wave == null);
        var buttons = new[] { game.HexButton, game.PentaButton, game.SquareButton, game.TriButton };
        // Button names and the keys z, x, c and v pick shapes 0 to 3; after each, only that
        // button's image stays enabled.
        foreach (var (input, shape) in new[] { ("Tri", 3), ("x", 1), ("Square", 2), ("z", 0), ("v", 3), ("Penta", 1), ("c", 2), ("Hex", 0) })
        {
            Host.Type(input);
            Assert.Equal(buttons[shape].GetComponent<Image>().sprite, game.Player.GetComponent<SpriteRenderer>().sprite);
            Assert.Equal(buttons.Select(b => b == buttons[shape]), buttons.Select(b => b.GetComponent<Image>().enabled));
        }
    }

    [Fact]
    public void AnEnemyOfOneShapeFliesInAndAWaveOfItsShapeScoresAndBlowsItUp()
    {
        var game = Play();
        var spawner = Find<EnemySpawner>();
        Until(() => Find<EnemyController>() != null, 2.1f);
        var enemy = Find<EnemyController>().gameObject;
        var shape = Array.IndexOf(spawner.shapeNames, enemy.tag);
        var color = spawner.enemyColors[shape];
        Assert.Equal((spawner.geometrySprites[shape], color, color), (enemy.GetComponent<SpriteRenderer>().sprite, enemy.GetComponent<SpriteRenderer>().color, enemy.GetComponent<Light>().color));
        // Holds the key for the enemy's shape for one frame.
        Host.Type("zxcv"[shape].ToString());
        Until(() => enemy == null, 3);
        Assert.Equal(("Score: 10", color), (game.scoreText.text, Find<ParticleSystem>().GetComponent<Light>().color));
    }

    [Fact]
    public void EnemiesThatReachThePlayerTakeLivesAndAtNoneTheScoreScreenShowsTheScoresAndLeadsOn()
    {
        // At -1 the stored best lies below a score of 0, so the score screen is expected to show
        // this run's score as the best.
        PlayerPrefs.SetFloat("bestScore", -1);
        var game = Play();
        Until(() => game.life < 3, 30);
        Host.Run(0.5f);
        Assert.Equal((game.spriteArray[2], 8), (game.lifeBar.sprite, MathF.Round(game.Player.GetComponent<Light>().intensity)));
        Until(() => game.life == 0, 60);
        Host.Run(2.5f);
        Assert.Null(Find<EnemyController>());
        Host.Run(2.6f);
        Assert.Equal(("Score", 0, -80), (Engine.scene, Mixer("menuMusic"), Mixer("gameMusic")));
        Assert.Equal($"Score: {game.score} Best Score: {game.score}", Shown("ScoreText") + " " + Shown("BestScoreText"));
        foreach (var (button, scene) in new[] { ("Menu", "GameScene"), ("Play", "GameScene"), ("Credits", "Credits") })
        {
            Host.Start("Score");
            Host.Type(button);
            Assert.Equal(scene, Engine.scene);
        }
    }
}
