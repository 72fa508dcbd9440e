/*
 * Tests each special monster kind on a small tile map. Scene builds the level's controllers. Kind
 * turns Level's generic monster prefab into the kind, the test then sets the kind's own fields,
 * and Level.Begin starts play. Spawn places the monster through MonsterController.SpawnMonster, as
 * a wave does. Host.Run moves game time on, and the asserts check positions, health, HQ damage,
 * the kill counts kept in preferences, and what MonsterController and PickupController still
 * track.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using static Level;

// The monsters that fly, swarm or are bosses, each built as its prefab would be and spawned as a wave would spawn it
// on a small map: a mountain ridge between the east side, where they come from, and the HQ at tile (1, 2).
public class BossAndFlyerTests
{
    /// <summary>
    /// The '^' cells in column 4 of the three middle rows form the ridge. The top and bottom rows
    /// stay open around it.
    /// </summary>
    static readonly string[] Ridge = { "........", "....^...", "....^...", "....^...", "........" };

    /// <summary>
    /// With withHQ false there is no HQ and the method returns null. The Commander is placed at
    /// tile (0, 0) in both cases.
    /// </summary>
    static HQ Scene(bool withHQ, string[] map)
    {
        Host.Reset();
        Level.MainCamera();
        Level.TileMap(map);
        Level.Grid();
        HQ hq = withHQ ? Level.HQ(Level.Tile(1, 2)) : null;
        Level.Commander(Level.Tile(0, 0));
        Level.GameController(0);
        Level.MonsterController();
        Level.PeopleController();
        Level.PickupController();
        Level.Achievements();
        return hq;
    }

    // The kind's prefab: Level's monster prefab with the kind's component (same inspector fields) in place of
    // Monster, which is gone once the level has begun.
    static Monster Kind(Type kind, string name, float health)
    {
        GameObject go = Level.Monster(name, health, 1, Host.Prefab("Kaiju Heart"));
        Monster monster = (Monster)go.GetComponent(typeof(Monster));
        Monster made = (Monster)go.AddComponent(kind);
        // GetFields with no flags returns only public fields, so just those are copied. The kind's
        // own fields keep their defaults until the test sets them.
        foreach (FieldInfo field in typeof(Monster).GetFields())
        {
            field.SetValue(made, field.GetValue(monster));
        }
        UnityEngine.Object.Destroy(monster);
        return made;
    }

    static T Spawn<T>(T prefab, int x, int y) where T : Monster
    {
        // The kind's component is read from the object SpawnMonster returns, not from the prefab.
        // That object can be one handed back from the cache, as the devil bird test shows.
        return (T)MonsterController.SpawnMonster(prefab.gameObject, Level.Tile(x, y)).GetComponent(typeof(T));
    }

    // An enemy bullet prefab (tag EnemyBullet) that hits what is on the Default layer, where civilians are.
    static GameObject Bullet(string name)
    {
        GameObject go = Host.Prefab(name);
        go.tag = "EnemyBullet";
        EnemyBullet bullet = (EnemyBullet)go.AddComponent(typeof(EnemyBullet));
        // One ParticleSystem serves as both the bullet's particles and its hit effect.
        bullet.particles = bullet.hitFX = (ParticleSystem)go.AddComponent(typeof(ParticleSystem));
        bullet.layerMask = Level.Mask("Default");
        return go;
    }

    static Tentacle TentaclePrefab()
    {
        Tentacle t = (Tentacle)Kind(typeof(Tentacle), "Tentacle", 20);
        t.crystal = Level.Crystal();
        // The attack points sit 3 units to either side of the tentacle. The slam test puts the
        // Commander on the right one.
        t.rockParticles = Get<ParticleSystem>(Part(t.gameObject, "Rocks", typeof(ParticleSystem)));
        t.attackLeft = Part(t.gameObject, "Left").transform;
        t.attackLeft.localPosition = new Vector3(-3, 0, 0);
        t.attackRight = Part(t.gameObject, "Right").transform;
        t.attackRight.localPosition = new Vector3(3, 0, 0);
        return t;
    }

    [Fact]
    public void FlyingMonsterFliesOverTheRidgeToTheHQAndDiesOfItsHitBack()
    {
        HQ hq = Scene(true, Ridge);
        Monster prefab = Kind(typeof(FlyingMonster), "Flyer", 10);
        prefab.accel = 10;
        Level.Begin();
        // Tile (7, 2) is on the east side, in the HQ's row, with the ridge between the two.
        FlyingMonster flyer = Spawn((FlyingMonster)prefab, 7, 2);
        Host.Run(2);
        // Two seconds in, the flyer is partway west. Three more seconds take it to the HQ, which
        // drops to 9, and the hit back kills the flyer, leaving no live monsters.
        Assert.InRange(flyer.transform.position.x, 14.4f, 17.6f);
        Host.Run(3);
        Assert.Equal(9f, hq.health);
        Assert.False(flyer.isAlive);
        Assert.Empty(MonsterController.liveMonsters);
    }

    // A level without an HQ: the flyer has no target until a decoy is there (its Move used to return null, which
    // Unity's StartCoroutine throws on, ending the flyer's AI).
    [Theory]
    [InlineData(typeof(FlyingMonster))]
    [InlineData(typeof(Phantom))]
    public void WithNoHQAFlyerGoesForADecoyOnceThereIsOne(Type kind)
    {
        Scene(false, Ridge);
        GridManager.hqTileX = GridManager.hqTileY = 0; // as a fresh game has it, not an earlier level's HQ tile
        Monster prefab = Kind(kind, "Flyer", 10);
        prefab.accel = 10;
        Level.Begin();
        Monster flyer = Spawn(prefab, 7, 2);
        Host.Run(1);
        // With no HQ and no decoy, the flyer stays on its spawn tile.
        Assert.Equal(Level.Tile(7, 2), flyer.transform.position);
        // The decoy's position is never set, so it sits at the origin. Within two seconds the
        // flyer moves toward it.
        new GameObject("Beacon").tag = "Decoy";
        Host.Run(2);
        Assert.InRange(flyer.transform.position.x, 0, 19.2f);
        // An empty error log shows that the flyer's AI kept running.
        Assert.DoesNotContain(Host.Log, line => line.StartsWith("Error"));
    }

    [Fact]
    public void BatSonarPanicsCiviliansNearItThenItHitsTheHQ()
    {
        HQ hq = Scene(true, Ridge);
        // The civilian stands 2.2 units along z from the bat's spawn tile. The assert expects its
        // new walk target to be 8 units from where it stands.
        People civilian = Level.Civilian("Brian", Level.Tile(7, 2) + new Vector3(0, 0, 2.2f));
        Bat prefab = (Bat)Kind(typeof(Bat), "Bat", 10);
        prefab.accel = 10;
        prefab.sonar = Get<tk2dSpriteAnimator>(Part(prefab.gameObject, "Sonar", typeof(tk2dSprite), typeof(tk2dSpriteAnimator)));
        Level.Begin();
        // The bat spawns only after 3 s, and its sonar animation must already be playing at that
        // moment.
        Host.Run(3);
        Bat bat = Spawn(prefab, 7, 2);
        Assert.True(bat.sonar.IsPlaying("Sonar"));
        Assert.Equal(8f, (civilian.walkTarget - civilian.transform.position).magnitude, 3);
        Host.Run(5);
        // Five seconds later the bat has reached the HQ and struck it once, leaving it at 9.
        Assert.Equal(9f, hq.health);
    }

    // A bee whose swarm grows a member each half second, up to three.
    static KillerBee Bee()
    {
        KillerBee prefab = (KillerBee)Kind(typeof(KillerBee), "Bee", 10);
        // The three members start inactive on the prefab. Two seconds in, the swarm size must be 2
        // with all three member objects active.
        prefab.spawnTime = 0.5f;
        prefab.swarm = new GameObject[3];
        prefab.swarmSprite = new tk2dSprite[3];
        prefab.swarmVel = new Vector2[3];
        for (int i = 0; i < 3; i++)
        {
            prefab.swarm[i] = Part(prefab.gameObject, "Bee " + i, typeof(tk2dSprite));
            prefab.swarmSprite[i] = Get<tk2dSprite>(prefab.swarm[i]);
            prefab.swarm[i].SetActive(false);
        }
        return prefab;
    }

    [Fact]
    public void KillerBeeSwarmGrowsTakesTheBlowsAndTheBeeIsGoneTwoSecondsAfterDying()
    {
        Scene(true, Ridge);
        KillerBee prefab = Bee();
        Level.Begin();
        KillerBee bee = Spawn(prefab, 7, 2);
        Host.Run(2);
        Assert.Equal(2, bee.swarmSize);
        Assert.All(bee.swarm, member => Assert.True(member.activeInHierarchy));
        bee.Damage(1f, true); // as a mine, beacon or orbital strike hits it
        // That blow costs a swarm member instead of health: the size goes from 2 to 1 and health
        // stays at 10.
        Assert.Equal(1, bee.swarmSize);
        Assert.Equal(10f, bee.health);
        // A bullet of 12 exceeds the 10 health. The bee dies, its collider turns off and both kill
        // counts rise. It still stays in liveMonsters until just over 2 s have passed.
        bee.Damage(new BulletData { damage = 12 });
        Assert.False(bee.isAlive);
        Assert.False(Get<Collider>(bee.gameObject).enabled);
        Assert.Contains(bee.gameObject, MonsterController.liveMonsters);
        Assert.Equal(1, PlayerPrefs.GetInt("Kills"));
        Assert.Equal(1, MyPlayerPrefs.GetInt("Bee"));
        Host.Run(2.1f);
        Assert.Empty(MonsterController.liveMonsters);
    }

    // With no Commander in the level, the bee's swarm stings the building it hovers by.
    [Fact]
    public void KillerBeeStingsTheBuildingItIsBesideWithNoCommanderAbout()
    {
        Scene(true, Ridge);
        // With the Commander's object destroyed, the bee has only the building to sting.
        UnityEngine.Object.Destroy(Commander.main.gameObject);
        KillerBee prefab = Bee();
        // With accel set to 0, the bee hovers where it spawned, beside the wall placed 2.5 units
        // away along z.
        prefab.accel = 0;
        Level.Begin();
        GameObject wall = CacheManager.Instantiate(TestLevel.Barricade(), Level.Tile(7, 2) + new Vector3(0, 0, 2.5f), Quaternion.identity);
        wall.SendMessage("SetBuildingID", 17);
        Spawn(prefab, 7, 2);
        Host.Run(8);
        // Eight seconds of stings must take the wall below 3 health.
        Assert.True(((Building)wall.GetComponent(typeof(Building))).health < 3);
    }

    [Fact]
    public void MothraShootsARingOfBulletsWhenPeopleAreNearAndOneHitsACivilian()
    {
        Scene(true, Ridge);
        People civilian = Level.Civilian("Brian", Level.Tile(7, 0));
        Mothra prefab = (Mothra)Kind(typeof(Mothra), "Mothra", 10);
        prefab.detectRange = 50;
        prefab.fireDelay = 1;
        prefab.mothBullet = Bullet("Moth Bullet");
        // The four shoot directions are turned 0, 90, 180 and 270 degrees about y. The assert
        // expects one ring of four bullets as soon as Mothra spawns.
        prefab.shootDirs = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            prefab.shootDirs[i] = Part(prefab.gameObject, "Dir " + i).transform;
            prefab.shootDirs[i].localRotation = Quaternion.Euler(0, 90 * i, 0);
        }
        Level.Begin();
        Host.Run(1);
        Spawn(prefab, 7, 2);
        Assert.Equal(4, GameObject.FindGameObjectsWithTag("EnemyBullet").Length);
        Host.Run(0.8f);
        Assert.Equal(2f, civilian.health);
        // One bullet hit the civilian and is gone, so three remain and the civilian is down to 2.
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("EnemyBullet").Length);
    }

    [Fact]
    public void PhantomCannotBeHitWhileFadedAndHitsTheHQWhenItGetsThere()
    {
        HQ hq = Scene(true, Ridge);
        Monster prefab = Kind(typeof(Phantom), "Phantom", 10);
        prefab.accel = 4;
        Level.Begin();
        Phantom phantom = Spawn((Phantom)prefab, 7, 2);
        Collider body = Get<Collider>(phantom.gameObject);
        Host.Run(1.5f); // its alpha is sin(time)
        Assert.True(body.enabled);
        // At about 1.5 s, sin is near 1, so the phantom is shown and its collider is on. At about
        // 4.5 s, sin is near -0.98, so it has faded, its collider is off and burrowed is true.
        Assert.False(phantom.burrowed);
        Host.Run(3);
        Assert.False(body.enabled);
        Assert.True(phantom.burrowed);
        Host.Run(5.75f);
        var decoy = new GameObject("Beacon") { tag = "Decoy" }; // far off, it does not show the phantom near the HQ
        decoy.transform.position = Level.Tile(7, 20);
        Host.Run(0.1f);
        Assert.True(phantom.burrowed);
        UnityEngine.Object.Destroy(decoy);
        Host.Run(3.25f);
        // Once the decoy is destroyed, the phantom goes on and strikes the HQ, which ends at 9.
        Assert.Equal(9f, hq.health);
    }

    // At the HQ its Attack and Move both end at once; it goes on striking once a second (a hang fails on the timeout).
    [Fact(Timeout = 30000)]
    public async Task ZigzagFlyerDashesToOneSideThenTheOtherThenHomesInAndKeepsStriking()
    {
        // Running the body as a task lets the 30-second timeout fail the test if the game loop
        // hangs.
        await Task.Run(() =>
        {
            HQ hq = Scene(true, Ridge);
            ZigzagFlyingMonster prefab = (ZigzagFlyingMonster)Kind(typeof(ZigzagFlyingMonster), "Zigzag", 100);
            prefab.pointer = Part(prefab.gameObject, "Pointer").transform;
            Level.Begin();
            ZigzagFlyingMonster zigzag = Spawn(prefab, 7, 2);
            Host.Run(4);
            // Over the first 4 s, z stays between 0 and 4. Two seconds later it is between 7 and
            // 10: first one side, then the other.
            Assert.InRange(zigzag.transform.position.z, 0, 4);
            Host.Run(2);
            Assert.InRange(zigzag.transform.position.z, 7, 10);
            Host.Run(4.5f);
            // The first strike leaves the HQ at 9, and three more seconds leave it at 6, one
            // strike a second. Each strike costs the zigzag 10 of its own health: four strikes
            // take it from 100 to 60.
            Assert.Equal(9f, hq.health);
            Host.Run(3);
            Assert.Equal(6f, hq.health);
            Assert.Equal(60f, zigzag.health);
        });
    }

    [Fact]
    public void BossZillaDiesSlowlyThenDropsTwentyCrystalsAndItsHeart()
    {
        HQ hq = Scene(true, Ridge);
        BossZilla prefab = (BossZilla)Kind(typeof(BossZilla), "Zilla", 20);
        prefab.crystal = Level.Crystal();
        prefab.accel = 20;
        Level.Begin();
        BossZilla boss = Spawn(prefab, 7, 2);
        // By 5.5 s the boss has taken the HQ to 8 and died. It stays in liveMonsters while it dies
        // slowly. Three seconds later it is gone, and it has dropped 20 crystals and the Kaiju
        // Heart prefab passed in by Kind.
        Host.Run(5.5f);
        Assert.Equal(8f, hq.health);
        Assert.False(boss.isAlive);
        Assert.Contains(boss.gameObject, MonsterController.liveMonsters);
        Assert.Equal(1, MyPlayerPrefs.GetInt("Zilla"));
        Host.Run(3);
        Assert.Empty(MonsterController.liveMonsters);
        Assert.Equal(20, PickupController.crystals.Count);
        Assert.NotNull(GameObject.Find("Kaiju Heart"));
    }

    [Fact]
    public void BossSwampyWadesThroughWaterSubmergedAndFireDoesNotBurnIt()
    {
        // The two rows of '~' are water lying between the boss's spawn row and the first row. With
        // WaterPath, the boss is routed through that water.
        Scene(true, new[] { "........", "~~~~~~~~", "~~~~~~~~", "........", "........", "........" });
        Host.LoopClips("walk", "walk back", "submerged", "submerged back");
        BossSwampy prefab = (BossSwampy)Kind(typeof(BossSwampy), "Swampy", 100);
        prefab.splashParticles = Get<ParticleSystem>(Part(prefab.gameObject, "Splash", typeof(ParticleSystem)));
        prefab.pathType = AIPathType.WaterPath;
        prefab.accel = 20;
        Level.Begin();
        BossSwampy boss = Spawn(prefab, 4, 5);
        tk2dSpriteAnimator anim = (tk2dSpriteAnimator)boss.GetComponentInChildren(typeof(tk2dSpriteAnimator));
        // The bullet carries 5 fire damage a second for 2 s, yet the boss's health must still be
        // 100 after 90 steps.
        boss.Damage(new BulletData { fireDPS = 5, fireDuration = 2 });
        int splashes = 0;
        // Across 90 steps, the splash particles must be playing on exactly one step, and at the
        // end the boss must be playing "submerged".
        for (int i = 0; i < 90; i++)
        {
            Host.Step();
            splashes += boss.splashParticles.isPlaying ? 1 : 0;
        }
        Assert.True(anim.IsPlaying("submerged"));
        Assert.Equal(1, splashes);
        Assert.Equal(100f, boss.health);
    }

    [Fact]
    public void DevilBirdLaysAChickEverySpawnTime()
    {
        Scene(true, Ridge);
        DevilBird prefab = (DevilBird)Kind(typeof(DevilBird), "Devil Bird", 100);
        // With spawnTime 1, a chick appears each second. After 1.1 s there are two live monsters,
        // the bird and a chick, and after 2.1 s there are three.
        prefab.spawnTime = 1;
        prefab.devilBirdBaby = Level.Monster("Devil Chick", 1, 1, null);
        Level.Begin();
        Spawn(prefab, 7, 2);
        Host.Run(1.1f);
        Assert.Equal(2, MonsterController.liveMonsters.Count);
        Assert.Equal("Devil Chick", MonsterController.liveMonsters[1].name);
        Host.Run(1);
        Assert.Equal(3, MonsterController.liveMonsters.Count);
    }

    // Killed, it goes back to the cache with its body stopped; spawned again from there, it walks again.
    [Fact]
    public void ADevilBirdSpawnedAgainFromTheCacheWalks()
    {
        Scene(true, Ridge);
        DevilBird prefab = (DevilBird)Kind(typeof(DevilBird), "Devil Bird", 100);
        prefab.accel = 10;
        Level.Begin();
        DevilBird first = Spawn(prefab, 7, 2);
        // The 100 damage equals the bird's 100 health, so it dies. After 3.5 s it has faded and
        // gone into the cache.
        first.Damage(100, false);
        Host.Run(3.5f); // dies, fades and is cached
        DevilBird bird = Spawn(prefab, 7, 2);
        Assert.Same(first, bird);
        Host.Run(2);
        // The cache hands back the same object, and in 2 s it must move west by more than half a
        // unit.
        Assert.True(bird.transform.position.x < Level.Tile(7, 2).x - 0.5f);
    }

    [Fact]
    public void TentacleEmergesAfterFiveSecondsSlamsTheCommanderAndDiesIntoSixCrystals()
    {
        Scene(true, Ridge);
        Host.LoopClips("idle");
        Tentacle prefab = TentaclePrefab();
        Level.Begin();
        Tentacle tentacle = Spawn(prefab, 6, 4);
        // The tentacle spawns at (6, 4), and the Commander is placed on its right attack point.
        Commander.main.transform.position = tentacle.attackRight.position;
        Host.Run(4.5f);
        Assert.True(tentacle.burrowed);
        // It stays burrowed until it emerges after five seconds. By 9.5 s it has slammed the
        // Commander down to 1 health.
        Host.Run(5);
        Assert.False(tentacle.burrowed);
        Assert.Equal(1f, Commander.main.health);
        // Damage of 20 equals its health. One step later it is out of liveMonsters, six crystals
        // have dropped and its kill count is 1.
        tentacle.Damage(new BulletData { damage = 20 });
        Host.Step();
        Assert.Empty(MonsterController.liveMonsters);
        Assert.Equal(6, PickupController.crystals.Count);
        Assert.Equal(1, MyPlayerPrefs.GetInt("Tentacle"));
    }

    [Fact]
    public void EndBossSpraysBulletsDownwardFromOneShootLoopThenSummonsTentacles()
    {
        Scene(true, Ridge);
        Host.LoopClips("idle");
        // The EndBoss is built by hand instead of from Level's monster prefab. Its object stays
        // inactive until all its fields are set.
        GameObject go = new GameObject("EndBoss");
        go.SetActive(false);
        go.transform.position = Level.Tile(4, 4);
        go.AddComponent(typeof(AudioSource));
        EndBoss boss = (EndBoss)go.AddComponent(typeof(EndBoss));
        boss.anim = Get<tk2dSpriteAnimator>(Part(go, "Sprite", typeof(tk2dSprite), typeof(tk2dSpriteAnimator)));
        boss.shootPoint1 = Part(go, "Gun 1").transform;
        boss.shootPoint2 = Part(go, "Gun 2").transform;
        boss.bullet = Bullet("Boss Bullet");
        boss.tentacle = TentaclePrefab().gameObject;
        boss.player = Commander.main.transform;
        go.SetActive(true);
        Level.Begin();
        Host.Run(9.9f, 0.1f);
        Assert.True(boss.anim.IsPlaying("idle"));
        GameObject[] bullets = GameObject.FindGameObjectsWithTag("EnemyBullet");
        // After 9.9 s there must be 8 to 14 enemy bullets, and every one must be moving toward
        // negative z.
        Assert.InRange(bullets.Length, 8, 14);
        Assert.All(bullets, bullet => Assert.True(Get<EnemyBullet>(bullet).vel.z < 0));
        // By 33.9 s exactly one tentacle has been summoned, and it is tracked in liveMonsters like
        // a spawned monster.
        Host.Run(24, 0.1f);
        Assert.Single(boss.tentacles);
        Assert.Contains(boss.tentacles[0].gameObject, MonsterController.liveMonsters);
    }
}
