/*
 * xUnit tests that build a small level through the Level helpers, step simulated time with
 * Host.Run and check how monster spawners, their warning sprite and arrow, and train monsters feed
 * MonsterController.liveMonsters and the won state. Each test calls Scene first, which resets the
 * host and refills the static prefab and results fields that KillAll and Won read. Spawners and
 * other changes to the scene go after Scene and before Level.Begin.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WaveTests
{
    static GameObject red, louse;
    static ResultsScreen results;

    // A level scene with the HQ far west of where the monsters come from, and the monster prefabs.
    static Sequence Scene()
    {
        Host.Reset();
        red = Level.Monster("RedBall1", 2, 1, Level.Crystal());
        louse = Level.Monster("Louse1", 2, 1, Level.Crystal());
        Level.MainCamera();
        Level.TileMap("............", "............", "............", "............", "............");
        Level.Grid();
        Level.HQ(Level.Tile(1, 2));
        Level.Commander(Level.Tile(1, 4));
        Level.GameController(0);
        Level.MonsterController();
        Level.PeopleController();
        Level.PickupController();
        Level.AudioManager();
        Level.Achievements();
        Level.BuildingController();
        Sequence intro = Level.Intro();
        results = Level.ResultsScreen(0);
        return intro;
    }

    /// <summary>
    /// Loops over a ToArray snapshot so that it never enumerates liveMonsters while Damage might be
    /// changing it.
    /// </summary>
    static void KillAll()
    {
        foreach (GameObject monster in MonsterController.liveMonsters.ToArray())
        {
            ((Monster)monster.GetComponent(typeof(Monster))).Damage(2, false);
        }
    }

    /// <summary>
    /// All three must hold, so a lost game, or a game over before the first results screen shows,
    /// does not count as a win.
    /// </summary>
    static bool Won()
    {
        return GameController.gameOver && results.win && results.screen1.gameObject.activeInHierarchy;
    }

    [Fact]
    public void ASpawnerWithNoWarningIconSendsItsWaveAllTheSame()
    {
        Scene();
        Level.Spawner(Level.Tile(10, 2), Level.Wave(1, red, 1, 0.5f)).warningIcon = null;
        Level.Begin();
        Host.Run(1.5f);
        Assert.Single(MonsterController.liveMonsters);
    }

    [Fact]
    public void SpawnerSendsEachGroupAtItsTimeThenRemovesItself()
    {
        Scene();
        MonsterSpawnWaves spawner = Level.Spawner(Level.Tile(10, 2), Level.Wave(1, red, 2, 0.5f), Level.Wave(3, louse, 1, 0.5f));
        Level.Begin();
        var arrow = (IndicatorArrow)Camera.main.GetComponentInChildren(typeof(IndicatorArrow));
        Assert.Same(spawner.warningSprite.GetComponent(typeof(Renderer)), arrow.target);
        Assert.Equal("warning_red_ball_stage1", spawner.warningSprite.CurrentSprite.name);
        // The sample times fall either side of the spawns the test expects, near 1.5 and 2.0 for
        // the two red balls and 3.5 for the louse. Only after the last spawn, at index 4, is the
        // SpawnPoint object gone.
        float[] times = { 1.4f, 1.6f, 2.1f, 3.4f, 3.6f };
        int[] live = { 0, 1, 2, 2, 3 };
        for (int i = 0; i < times.Length; i++)
        {
            // Runs for the difference so that each step ends at the absolute time times[i].
            Host.Run(times[i] - Time.time);
            Assert.Equal(live[i], MonsterController.liveMonsters.Count);
            Assert.Equal(i < 4, GameObject.FindGameObjectsWithTag("SpawnPoint").Length == 1);
        }
        Assert.Equal("warning_louse_stage1", spawner.warningSprite.CurrentSprite.name);
        Assert.Equal(new[] { "RedBall1", "RedBall1", "Louse1" }, MonsterController.liveMonsters.Select(m => m.name));
    }

    [Fact]
    public void LevelIsWonFourSecondsAfterTheLastDeathOnceNoSpawnerIsLeftAndTheSequenceIsDone()
    {
        Sequence intro = Scene();
        // A single item that waits for a click keeps Sequence.isDone false until PressMouse.
        intro.sequence = new[] { new SequenceItem { dialogue = "", continueWithMouseClick = true,
            setActive = new GameObject[0], deactivate = new GameObject[0] } };
        Level.Spawner(Level.Tile(10, 1), Level.Wave(0.5f, red, 1, 0.1f));
        // This later wave keeps a spawner alive after the first red ball is killed.
        Level.Spawner(Level.Tile(10, 3), Level.Wave(6, red, 1, 0.1f));
        Level.Begin();
        Host.Run(1);
        KillAll(); // none alive, but a spawner is left
        Host.Run(5.5f);
        Assert.False(GameController.gameOver);
        KillAll(); // none alive, no spawner, but the sequence waits for a click
        Host.Run(5);
        Assert.False(GameController.gameOver || Sequence.isDone);
        Host.PressMouse(0);
        // The countdown is measured from the click that finishes the sequence: 3.9 s is not enough
        // and 4.1 s is.
        Host.Run(3.9f);
        Assert.False(GameController.gameOver);
        Host.Run(0.2f);
        Assert.True(Won());
    }

    [Fact]
    public void TrainMonstersCountAsLiveOnceWokenAndTheirDeathsEndTheLevel()
    {
        Scene();
        var group = new GameObject("Train Monsters");
        // While the group is inactive its children are not counted as live, as Assert.Empty after
        // Begin confirms.
        group.SetActive(false);
        group.AddComponent(typeof(TrainMonsterSpawn));
        for (int i = 0; i < 2; i++)
        {
            ((GameObject)Object.Instantiate(red, Level.Tile(9, 1 + 2 * i), Quaternion.identity)).transform.parent = group.transform;
        }
        Level.Begin();
        Assert.Empty(MonsterController.liveMonsters);
        group.SetActive(true); // as Level4_5 wakes them when the train passes a switch
        Assert.Equal(2, MonsterController.liveMonsters.Count);
        KillAll();
        // 4.1 s is just past the four-second wait after the last death.
        Host.Run(4.1f);
        Assert.True(Won());
    }
}
