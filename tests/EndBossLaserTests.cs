/*
 * Drives the level's laser controller through a hand-built scene: Scene wires every field the
 * controller reads, using Set for the five numbered generator, bar and destroyed-bar fields,
 * MakeGenerator for the generators and MakeBoss for the boss, then activates the HUD object last.
 * Both tests reset the host, build the scene, step once so start-up runs, start SlideIn by hand
 * and advance time with Host.Run, checking state between runs. One test charges the laser, fires
 * it from the button and repeats until the boss dies and the camera's ResultsReceiver records a
 * win; the other destroys every generator and expects the HQ, and the level, lost.
 */
using UnityEngine;
using Xunit;
using static Level;
using static TestLevel;

public class EndBossLaserTests
{
    // Stands where the level's results screen would: the end of the level is broadcast to the camera.
    class ResultsReceiver : MonoBehaviour
    {
        /// <summary>
        /// Null until ShowResultsScreen is received, so the asserts can tell a loss (false) from no
        /// result at all.
        /// </summary>
        public bool? win;

        void ShowResultsScreen(bool w)
        {
            win = w;
        }
    }

    /// <summary>
    /// Sets a public field by name through reflection, so the numbered fields generator1 to
    /// generator5 and their bars can be filled in a loop; GetField returns null for a name that is
    /// not a public field, and SetValue on it then throws.
    /// </summary>
    static void Set(object o, string field, object value)
    {
        o.GetType().GetField(field).SetValue(o, value);
    }

    /// <summary>
    /// Builds generator i tagged Building at x = 10 * i, so generators 1 to 5 stand at x = 10 to
    /// 50; it is activated only after its sprite and lights are set.
    /// </summary>
    static Generator MakeGenerator(int i)
    {
        var go = Off("Generator" + i);
        go.tag = "Building";
        go.transform.position = new Vector3(10 * i, 0, 0);
        var generator = Add<Generator>(go);
        generator.spriteTransform = Child(go, "Sprite").transform;
        generator.lights = Add<tk2dSprite>(Child(go, "Lights"));
        go.SetActive(true);
        return generator;
    }

    // The end boss, hidden under its crystal shell until the laser breaks it.
    static EndBoss MakeBoss(Transform commander)
    {
        var go = Off("EndBoss");
        go.transform.position = new Vector3(30, 0, 40);
        Add<AudioSource>(go);
        var boss = Add<EndBoss>(go);
        boss.anim = Add<tk2dSpriteAnimator>(Child(go, "Sprite"));
        Add<tk2dSprite>(boss.anim.gameObject);
        boss.shootPoint1 = Child(go, "Gun1").transform;
        boss.shootPoint2 = Child(go, "Gun2").transform;
        boss.player = commander;
        // The bullet prefab is tagged EnemyBullet and given an EnemyBullet whose particles and hit
        // effect are the same ParticleSystem.
        boss.bullet = Host.Prefab("Bullet");
        boss.bullet.tag = "EnemyBullet";
        var bullet = Add<EnemyBullet>(boss.bullet);
        bullet.particles = bullet.hitFX = Add<ParticleSystem>(boss.bullet);
        return boss;
    }

    // Level 6.5 as its scene holds the laser: camera, Commander, HQ, five generators, the button, the boss HUD
    // with its bars, the laser, the crystal shell and the boss.
    static EndBossLaserController Scene(out Generator[] generators, out Transform commander, out ResultsReceiver results)
    {
        var smoke = Host.Prefab("RepairSmoke");
        Add<ParticleSystem>(smoke);
        Host.RegisterPrefab("Particles/RepairSmoke", smoke);
        var cam = new GameObject("MainCamera");
        cam.tag = "MainCamera";
        Add<Camera>(cam);
        var move = Add<MoveCamera>(cam);
        move.upperLeft = Child(cam, "UpperLeft").transform;
        move.lowerRight = Child(cam, "LowerRight").transform;
        results = Add<ResultsReceiver>(cam);
        commander = new GameObject("Commander").transform;
        commander.gameObject.tag = "Commander";
        Add<Rigidbody>(commander.gameObject);
        Add<SphereCollider>(commander.gameObject);

        var hqObject = Off("HQ");
        hqObject.tag = "HQ";
        Add<BoxCollider>(hqObject);
        var hq = Add<HQ>(hqObject);
        hq.spriteTransform = Child(hqObject, "Sprite").transform;
        Add<tk2dSprite>(hq.spriteTransform.gameObject);
        Add<Renderer>(hq.spriteTransform.gameObject);
        hq.smallExplosion = hq.bigExplosion = hq.destroyed = Host.Prefab("Explosion");
        hqObject.SetActive(true);

        var button = new GameObject("Button");
        // The button stands at (0, 0, -20); the first test moves the Commander there to press it.
        button.transform.position = new Vector3(0, 0, -20);
        Add<BoxCollider>(button).isTrigger = true;

        var go = Off("BossHUD");
        Add<AudioSource>(go);
        var laser = Add<EndBossLaserController>(go);
        laser.hudTransform = Child(go, "HUD").transform;
        laser.chargePercent = Add<tk2dTextMesh>(Child(go, "Percent"));
        laser.chargeBar = Add<tk2dUIProgressBar>(Child(go, "ChargeBar"));
        generators = new Generator[5];
        for (int i = 1; i <= 5; i++)
        {
            // For i from 1 to 5 this fills generator i, its bar "Bar" i and its hidden destroyed
            // marker; generators[i - 1] keeps each generator for the tests.
            Set(laser, "generator" + i, generators[i - 1] = MakeGenerator(i));
            Set(laser, "generator" + i + "Bar", Add<tk2dUIProgressBar>(Child(go, "Bar" + i)));
            var destroyedBar = Child(go, "Destroyed" + i);
            destroyedBar.SetActive(false);
            Set(laser, "destroyedBar" + i, destroyedBar);
        }
        laser.hQ = hq;
        laser.buttonTrigger = Add<ButtonTrigger>(button);
        laser.laserObject = Child(go, "Laser");
        laser.laserObject.SetActive(false);
        laser.turretGlow = Add<tk2dSprite>(Child(go, "Glow"));
        laser.endBoss = MakeBoss(commander);
        laser.bossObject = laser.endBoss.gameObject;
        laser.crystalShell = new GameObject("CrystalShell");
        laser.chargeAmount = 0.5f;
        // Activated last, once every field the controller reads is set.
        go.SetActive(true);
        return laser;
    }

    [Fact]
    public void TheLaserChargesFromItsGeneratorsBreaksTheShellThenHitsTheBossUntilItDies()
    {
        Host.Reset();
        var laser = Scene(out var generators, out var commander, out var results);
        // One step lets the scene start; before SlideIn the HUD waits at x = -5.
        Host.Step();
        Assert.Equal(-5f, laser.hudTransform.localPosition.x);
        laser.StartCoroutine(laser.SlideIn());
        // Worked case: 1.5 damage leaves generator 1's bar at 0.5, and 3 damage empties generator
        // 5's bar and shows its destroyed marker, while undamaged generator 2 stays full.
        generators[0].Damage(1.5f);
        generators[4].Damage(3f);
        Host.Run(0.2f);
        Assert.Equal(0.5f, laser.generator1Bar.Value);
        Assert.Equal(1f, laser.generator2Bar.Value);
        Assert.Equal(0f, laser.generator5Bar.Value);
        Assert.True(laser.destroyedBar5.activeInHierarchy);
        Assert.False(laser.destroyedBar1.activeInHierarchy);
        Assert.InRange(laser.chargeBar.Value, 0.3f, 0.36f);

        // A further second fills the charge to 100%, but the laser waits for the button.
        Host.Run(1f);
        Assert.Equal(1f, laser.chargeBar.Value);
        Assert.Equal("100%", laser.chargePercent.text);
        Assert.False(laser.laserObject.activeInHierarchy);

        // Putting the Commander on the button's trigger fires the laser and turns the camera to
        // the boss.
        commander.position = laser.buttonTrigger.transform.position;
        Host.Run(0.1f);
        Assert.True(laser.buttonTrigger.on);
        Assert.True(laser.laserObject.activeInHierarchy);
        Assert.Equal(laser.bossObject.transform.position, Camera.main.GetComponent<MoveCamera>().focusTarget);
        // After one second the shell is gone and the boss is shown at health 3; after another the
        // laser is off and the shot has left generators 1 and 2 at 0.3 health.
        Host.Run(1f);
        Assert.False(laser.crystalShell.activeInHierarchy);
        Assert.True(laser.bossObject.activeInHierarchy);
        Assert.Equal(3, laser.endBoss.health);
        Host.Run(1f);
        Assert.False(laser.laserObject.activeInHierarchy);
        Assert.Equal(0.3f, generators[0].health, 4);
        Assert.Equal(0.3f, generators[1].health, 4);

        // Each round refills every generator still standing, waits 1.5 s for a shot to cost the
        // boss one health (3 to 2, 1, then 0), then one more second before the next round.
        foreach (int left in new[] { 2, 1, 0 })
        {
            foreach (var generator in generators)
            {
                if (generator.gameObject.activeInHierarchy)
                {
                    generator.health = generator.maxHealth;
                }
            }
            Host.Run(1.5f);
            Assert.Equal(left, laser.endBoss.health);
            Host.Run(1f);
        }
        // With the boss dead the laser and turret glow stay off and a win is broadcast.
        Assert.False(laser.laserObject.activeInHierarchy);
        Assert.False(laser.turretGlow.gameObject.activeInHierarchy);
        Assert.True(results.win);
    }

    [Fact]
    public void LosingEveryGeneratorLosesTheHQ()
    {
        Host.Reset();
        // Only the generators and results are needed here, so the Commander is discarded.
        var laser = Scene(out var generators, out _, out var results);
        Host.Step();
        laser.StartCoroutine(laser.SlideIn());
        Host.Run(1f);
        // Destroying all five generators costs the HQ all its health and the turret its glow;
        // seven seconds later a loss is broadcast and the HQ is gone.
        foreach (var generator in generators)
        {
            generator.Damage(3f);
        }
        Host.Run(1f);
        Assert.Equal(0f, laser.hQ.health);
        Assert.False(laser.turretGlow.gameObject.activeInHierarchy);
        Host.Run(7f);
        Assert.False(results.win);
        Assert.False(laser.hQ.gameObject.activeInHierarchy);
    }
}
