/*
 * Tests how the HQ takes damage, hits back and ends the level, and how a destroyed train fails the
 * mission. Scene resets the host and builds an 8 by 5 empty level with the HQ at tile (2, 2),
 * keeping the results screen in a static field the tests read; monsters are spawned on row 2 so
 * they reach the HQ. Until steps the game until its condition holds or 600 frames pass, so a
 * broken case fails its asserts instead of hanging.
 */
using System;
using UnityEngine;
using Xunit;

public class HQTests
{
    static ResultsScreen results;

    // A level scene with the HQ at (2, 2); monsters come later, spawned next to what they attack.
    static HQ Scene()
    {
        Host.Reset();
        Level.RepairSmoke();
        Level.MainCamera();
        Level.TileMap("........", "........", "........", "........", "........");
        Level.Grid();
        HQ hq = Level.HQ(Level.Tile(2, 2));
        Level.Commander(Level.Tile(2, 4));
        Level.GameController(0);
        Level.MonsterController();
        Level.PeopleController();
        Level.PickupController();
        Level.AudioManager();
        Level.Achievements();
        Level.BuildingController();
        Level.Intro();
        results = Level.ResultsScreen(0);
        return hq;
    }

    static GameObject Kaiju(float health, float damage)
    {
        return Level.Monster("RedBall1", health, damage, Level.Crystal());
    }

    static Monster Spawn(float health, float damage, int x)
    {
        return (Monster)MonsterController.SpawnMonster(Kaiju(health, damage), Level.Tile(x, 2)).GetComponent(typeof(Monster));
    }

    static void Until(Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); i++)
        {
            Host.Step();
        }
    }

    /// <summary>
    /// True while a one-shot sound object plays the HQ's warning clip.
    /// </summary>
    static bool Siren(HQ hq)
    {
        GameObject sound = GameObject.Find("OneShotAudio");
        return sound && ((AudioSource)sound.GetComponent(typeof(AudioSource))).clip == hq.warningMusic;
    }

    [Fact]
    public void HQHitByAMonsterShakesFocusesSoundsTheSirenBelowThreeAndIsLostAtZero()
    {
        HQ hq = Scene();
        Level.Spawner(Level.Tile(4, 2), Level.Wave(60, Kaiju(100, 4), 1, 0.1f)); // the camera turns to the HQ once a minute
        Level.Begin();
        Host.SetMouse(new Vector3(640, 360, 0));
        Host.Run(60, 0.5f);
        // Each hit costs 4 health from full: 10 to 6 shakes the sprite without the siren and a
        // step later the camera focuses the HQ, 6 to 2 drops below three and sounds it, and the
        // next hit ends the game.
        Until(() => hq.health < 10);
        Assert.Equal(6, hq.health);
        Assert.NotEqual(0, hq.spriteTransform.localPosition.x);
        Assert.False(Siren(hq));
        Host.Step();
        Assert.Equal(hq.transform.position, ((MoveCamera)Camera.main.GetComponent(typeof(MoveCamera))).focusTarget);
        Until(() => hq.health < 6);
        Assert.True(Siren(hq));
        Until(() => hq.health <= 0);
        Assert.True(GameController.gameOver);
        Host.Run(5.9f); // explosions 4 s, the siren fades out 1 s, 2 s more
        Assert.False(results.hQDestroyedScreen.activeInHierarchy);
        Host.Run(1.2f);
        Assert.True(results.hQDestroyedScreen.activeInHierarchy);
        Assert.False(results.win || hq.gameObject.activeInHierarchy);
        Assert.NotNull(GameObject.Find("HQ Rubble"));
    }

    /// <summary>
    /// Hit-back is four times the damage kept between 10 and 50: damage 1 gives 4, raised to 10; 4
    /// gives 16; 20 gives 80, cut to 50.
    /// </summary>
    [Theory]
    [InlineData(1, 10)]
    [InlineData(4, 16)]
    [InlineData(20, 50)]
    public void HQHitsBackFourfoldBetweenTenAndFifty(float damage, float hitBack)
    {
        HQ hq = Scene();
        Level.Begin();
        Monster monster = Spawn(100, damage, 4);
        Until(() => hq.health < 10);
        Assert.Equal(100 - hitBack, monster.health);
    }

    [Fact]
    public void HQDestroyedByTheLastMonsterLosesTheLevel()
    {
        HQ hq = Scene();
        Level.Begin();
        // Health 2 and damage 10: one hit destroys the HQ and the hit-back kills the monster, and
        // the HQ-destroyed screen shows rather than a win.
        Monster monster = Spawn(2, 10, 4);
        Host.Run(9);
        Assert.False(monster.isAlive);
        Assert.True(results.hQDestroyedScreen.activeInHierarchy);
        Assert.False(results.win || results.screen1.gameObject.activeInHierarchy);
    }

    [Fact]
    public void TrainDestroyedByAMonsterFailsTheMissionASecondLater()
    {
        Scene();
        var go = new GameObject("Train");
        go.SetActive(false);
        go.tag = "MovingTarget";
        go.transform.position = Level.Tile(5, 2);
        var train = (Train)go.AddComponent(typeof(Train));
        train.col = (Collider)go.AddComponent(typeof(BoxCollider));
        train.trainModel = new GameObject("Model");
        train.trainModel.transform.parent = go.transform;
        train.spriteTransform = train.trainModel.transform;
        go.SetActive(true);
        Level.Begin();
        // Spawned at tile (7, 2) to chase the moving target, the train at (5, 2), instead of the
        // HQ.
        Spawn(100, 3, 7).chaseMovingTarget = true;
        Until(() => !train.isAlive);
        Assert.False(train.col.enabled || train.trainModel.activeInHierarchy);
        // The failure screen appears between 0.9 and 1.1 s after the train dies, by which time the
        // train object is destroyed.
        Host.Run(0.9f);
        Assert.False(results.missionFailedScreen.activeInHierarchy);
        Host.Run(0.2f);
        Assert.True(results.missionFailedScreen.activeInHierarchy && GameController.gameOver && !train);
    }
}
