using UnityEngine;
using Xunit;
using static Level;
using static TestLevel;

public class AchievementsTests
{
    static GameObject Prefab(string name, System.Type component)
    {
        var p = Host.Prefab(name);
        p.AddComponent(component);
        return p;
    }

    // A level with what an orbital strike on a boss touches: the main camera with the HUD, the GameController (damage
    // numbers), the Achievements, the MonsterController and a BossZilla (tag Monster) of that health at the origin.
    static BossZilla BuildLevel(float bossHealth)
    {
        // The counts asserted below must start from what Host.Reset leaves, so it comes first.
        Host.Reset();
        // Built inactive and switched on only after its children and components are in place.
        var camera = Obj("MainCamera", null, false);
        camera.tag = "MainCamera";
        Add<Camera>(camera);
        var resources = Obj("Resources", Obj("Anchor (UpperLeft)", Obj("HUD", Obj("HUDCamera", camera))));
        Add<tk2dTextMesh>(Obj("Resources Text", resources));
        Obj("Pause Screen", Obj("Anchor (MiddleCenter)", Obj("Unblured HUDCamera", camera)));
        camera.SetActive(true);

        var gc = Obj("GameController", null, false);
        var game = Add<GameController>(gc);
        game.rangeIndicator = Obj("Range", gc);
        Add<tk2dSprite>(game.rangeIndicator);
        game.damageNumbers = Prefab("DamageNumber", typeof(tk2dTextMesh));
        // The DamageNumber's text is the prefab's own tk2dTextMesh.
        Add<DamageNumber>(game.damageNumbers).text = (tk2dTextMesh)game.damageNumbers.GetComponent(typeof(tk2dTextMesh));
        gc.SetActive(true);
        Add<Achievements>(Obj("Achievements"));
        Add<MonsterController>(Obj("MonsterController"));

        var go = Obj("BossZilla", null, false);
        go.tag = "Monster";
        Add<Rigidbody>(go);
        var sprite = Obj("Sprite", go);
        Add<tk2dSprite>(sprite);
        Add<tk2dSpriteAnimator>(sprite);
        var boss = Add<BossZilla>(go);
        boss.monsterID = "bosszilla";
        boss.maxHealth = bossHealth;
        boss.acidEffect = Prefab("Acid", typeof(ParticleSystem));
        boss.shieldBreakEffect = Host.Prefab("Shield Break");
        boss.burnEffect = Add<ParticleSystem>(Obj("Burn", go));
        go.SetActive(true);
        // One step, so the level's start-up has run before the strike drops.
        Host.Step();
        return boss;
    }

    // The orbital strike as the build menu drops it (its prefab, a main laser and three more), over the boss.
    static void Strike()
    {
        var strike = Host.Prefab("OrbitalStrike");
        var orbital = (OrbitalStrike)strike.AddComponent(typeof(OrbitalStrike));
        orbital.mainLaser = Host.Prefab("Main Laser");
        orbital.mainLaser.transform.parent = strike.transform;
        orbital.subLasers = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            orbital.subLasers[i] = Host.Prefab("Laser" + i);
            orbital.subLasers[i].transform.parent = strike.transform;
        }
        // Instantiated through CacheManager, as the build menu drops it.
        CacheManager.Instantiate(strike, Vector3.zero, Quaternion.identity);
    }

    [Fact]
    public void AnOrbitalStrikeThatKillsABossCountsTheNukeTheKillAndNukeABoss()
    {
        var boss = BuildLevel(50);
        // Starting at 7, the 8 asserted below shows the kill adds one to the count and does not
        // set it.
        PlayerPrefs.SetInt("Kills", 7);
        Strike();
        // The nuke is counted as it drops, before any time has passed.
        Assert.Equal(1, PlayerPrefs.GetInt("Nukes"));
        Host.Run(8f); // the main laser and the three after it, which find the boss dead
        Assert.False(boss.isAlive);
        Assert.Equal(8, PlayerPrefs.GetInt("Kills"));
        Assert.Equal(1, PlayerPrefs.GetInt("NukeABoss"));
        // The per-kind count is keyed by the monsterID set in BuildLevel.
        Assert.Equal(1, MyPlayerPrefs.GetInt("bosszilla"));
    }

    [Fact]
    public void ABossThatLivesThroughTheStrikeEarnsNothingButTheNuke()
    {
        // A health of 1000 is far more than the strike takes, so the boss lives.
        var boss = BuildLevel(1000);
        Strike();
        Host.Run(8f);
        Assert.True(boss.isAlive);
        Assert.Equal(1, PlayerPrefs.GetInt("Nukes"));
        Assert.Equal(0, PlayerPrefs.GetInt("Kills"));
        // Not even a 0 is written for NukeABoss.
        Assert.False(PlayerPrefs.HasKey("NukeABoss"));
    }
}
