using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Plays the host's scenes as a player would. The engine's state is static, so all tests are in this one class.
public class GameTests
{
    static GameTests() => Host.Setup();

    static T Find<T>() => Engine.live.Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
    static GameObject Enemy() => Find<EnemyController>()?.gameObject;
    static string Key(GameObject enemy) => "zxcv"[Array.IndexOf(Find<EnemySpawner>().shapeNames, enemy.tag)].ToString();
    static string Shown(string name) => Engine.live.First(g => g.name == name).GetComponent<Text>().text;
    static float Mixer(string name) => MenuController.menuController.masterMixer.GetFloat(name, out var value) ? MathF.Round(value) : 1;

    static GameController Play()
    {
        Host.Start("Boot");
        Host.Start("Menu");
        Host.Type("Play");
        Engine.Step(0);
        return Find<GameController>();
    }

    static void Until(Func<bool> done, float seconds)
    {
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
    public void BootKeepsOneMenuControllerAndOpensTheMenu()
    {
        if (MenuController.menuController != null) UnityEngine.Object.Destroy(MenuController.menuController.gameObject);
        Host.Start("Boot");
        var first = MenuController.menuController;
        Assert.Equal("Menu", Engine.scene);
        Host.Start("Boot");
        Assert.Same(first, Engine.live.Single(g => g.GetComponent<MenuController>() != null).GetComponent<MenuController>());
    }

    [Fact]
    public void PlayFadesTheMenuMusicIntoTheGameMusic()
    {
        Play();
        Host.Run(2);
        Assert.Equal(("GameScene", -80, 0), (Engine.scene, Mixer("menuMusic"), Mixer("gameMusic")));
    }

    [Fact]
    public void CreditsAndBack()
    {
        Host.Start("Boot");
        Host.Start("Menu");
        Host.Type("Credits");
        Assert.Equal("Credits", Engine.scene);
        Host.Type("Back");
        Assert.Equal("Menu", Engine.scene);
    }

    [Fact]
    public void ScoreScreenShowsTheSavedScoresAndLeadsOn()
    {
        PlayerPrefs.SetFloat("Score", 30);
        PlayerPrefs.SetFloat("bestScore", 50);
        foreach (var (button, scene) in new[] { ("Menu", "GameScene"), ("Play", "GameScene"), ("Credits", "Credits") })
        {
            Host.Start("Boot");
            Host.Start("Score");
            Assert.Equal("Score: 30 Best Score: 50", Shown("ScoreText") + " " + Shown("BestScoreText"));
            Host.Type(button);
            Assert.Equal(scene, Engine.scene);
        }
    }

    [Fact]
    public void ButtonsAndKeysChooseTheShape()
    {
        var game = Play();
        var buttons = new[] { game.HexButton, game.PentaButton, game.SquareButton, game.TriButton };
        foreach (var (input, shape) in new[] { ("Tri", 3), ("x", 1), ("Square", 2), ("z", 0), ("v", 3), ("Penta", 1), ("c", 2), ("Hex", 0) })
        {
            Host.Type(input);
            Assert.Equal(buttons[shape].GetComponent<Image>().sprite, game.Player.GetComponent<SpriteRenderer>().sprite);
            Assert.Equal(buttons.Select(b => b == buttons[shape]), buttons.Select(b => b.GetComponent<Image>().enabled));
        }
    }

    [Fact]
    public void WavesPulseGrowCloseAndGo()
    {
        var game = Play();
        Host.Run(1.5f);
        var wave = Find<WaveController>().gameObject;
        Assert.Equal("Wave0(Clone) 2.56 67.5 1.03", FormattableString.Invariant($"{wave.name} {wave.transform.localScale.x:F2} {game.Player.transform.rotation.eulerAngles.z:F1} {game.Player.transform.localScale.x:F2}"));
        Host.Run(1.26f);
        Assert.False(wave.GetComponent<PolygonCollider2D>().enabled);
        Host.Run(0.8f);
        Assert.True(wave == null);
    }

    [Fact]
    public void AnEnemyOfOneShapeFliesInAndAWaveOfItsShapeScoresAndBlowsItUp()
    {
        var game = Play();
        var spawner = Find<EnemySpawner>();
        Until(() => Enemy() != null, 2.1f);
        var (enemy, shape) = (Enemy(), Array.IndexOf(spawner.shapeNames, Enemy().tag));
        var color = spawner.enemyColors[shape];
        Assert.Equal((spawner.geometrySprites[shape], color, color), (enemy.GetComponent<SpriteRenderer>().sprite, enemy.GetComponent<SpriteRenderer>().color, enemy.GetComponent<Light>().color));
        Host.Run(1);
        Assert.Equal(6 - 1.5f, enemy.transform.position.magnitude, 2);
        Host.Type(Key(enemy));
        Until(() => enemy == null, 3);
        Assert.Equal("Score: 10", game.scoreText.text);
        Assert.Contains(game.smallExp.clip, game.blasts);
        Assert.Equal((color, color), (Find<ParticleSystem>().main.startColor, Find<ParticleSystem>().GetComponent<Light>().color));
    }

    [Fact]
    public void AnEnemyThatReachesThePlayerTakesALife()
    {
        var game = Play();
        Until(() => game.life < 3, 30);
        Assert.Equal(game.spriteArray[2], game.lifeBar.sprite);
        Assert.DoesNotContain(Engine.live, g => g.GetComponent<EnemyController>() != null && g.transform.position.magnitude < 0.8f);
        Host.Run(0.5f);
        Assert.InRange(game.Player.GetComponent<Light>().intensity, 7, 8);
        Assert.NotEqual(Vector3.zero, game.UIPanel.position);
    }

    [Fact]
    public void AtNoLivesTheGameEndsSavesTheScoresAndTheMenuMusicComesBackOnTheScoreScreen()
    {
        foreach (var best in new[] { 1e6f, -1 })
        {
            PlayerPrefs.SetFloat("bestScore", best);
            var game = Play();
            Until(() => game.life == 0, 60);
            Host.Run(1);
            Assert.Equal((Vector3.zero, 0, true), (game.Player.transform.localScale, game.synthmsc.volume, game.bigExp.isPlaying));
            Assert.True(Find<EnemySpawner>().Enemys == null);
            Assert.Equal(Math.Max(best, game.score), PlayerPrefs.GetFloat("bestScore"));
            Host.Run(4.1f);
            Assert.Equal(("Score", 0, -80), (Engine.scene, Mixer("menuMusic"), Mixer("gameMusic")));
            Assert.Equal("Score: " + game.score, Shown("ScoreText"));
        }
    }
}
