/*
 * Checks the special behaviour of each monster kind: growing into a next stage, splitting on
 * death, burrowing, breaking out of a shell, swimming, leaving slime and eating crystals. Each
 * test builds a three-row map with MonsterTests.Scene and makes the kind's prefab with Prefab. It
 * wires the kind's particle systems and other parts, calls Level.Begin and spawns the monster on
 * the right side of the map. It then steps time and asserts on state flags, live monsters, kill
 * counts and pickups.
 */
using UnityEngine;
using Xunit;
using static MonsterTests;

// Each kind as its prefab is built: the base monster prefab with the kind's component and fields, on a small map.
public class MonsterKindsTests
{
    /// <summary>
    /// One row of eight land tiles; three such rows make the map, with the HQ on tile (1,1).
    /// </summary>
    const string Land = "........";

    static ParticleSystem Ps(Component owner, string name)
    {
        // Each particle system is made as a child of its owner, so it sits under the monster's
        // transform.
        var go = new GameObject(name);
        go.transform.parent = owner.transform;
        return (ParticleSystem)go.AddComponent(typeof(ParticleSystem));
    }

    static Renderer Body(Monster m)
    {
        // Returns the renderer on the child named Sprite, which shows whether a burrowed monster
        // is hidden.
        return (Renderer)m.transform.Find("Sprite").GetComponent(typeof(Renderer));
    }

    [Fact]
    public void AntlerBallGrowsIntoItsNextStageAfterItsTime()
    {
        Scene(Land, Land, Land);
        var p = Prefab<AntlerBall>("AntlerBall1", 5, 1);
        p.snowParticles = Ps(p, "Snow");
        p.nextStage = Prefab<Monster>("AntlerBall2", 10, 1).gameObject;
        p.stageUpTime = 1;
        Level.Begin();
        AntlerBall m = Spawn(p, 7, 1);
        Host.Run(1.2f);
        // With a stageUpTime of 1, by 1.2 s the first stage is gone and the second stage is the
        // only live monster. Growing is not a kill, so Kills stays at 0.
        Assert.False(m.gameObject.activeInHierarchy);
        GameObject next = Assert.Single(MonsterController.liveMonsters);
        Assert.Equal("AntlerBall2", ((Monster)next.GetComponent(typeof(Monster))).monsterID);
        Assert.Equal(0, PlayerPrefs.GetInt("Kills"));
    }

    [Fact]
    public void BlackBallSplitsIntoItsSplitMonstersWhenItDies()
    {
        Scene(Land, Land, Land);
        var p = Prefab<BlackBall>("BlackBall", 5, 1);
        p.splitEffect = Host.Prefab("Split");
        p.splitMonster = Prefab<Monster>("BlackBallling", 1, 1).gameObject;
        p.splitNumber = 3;
        Level.Begin();
        BlackBall m = Spawn(p, 7, 1);
        // Dealing 5 damage to a 5-health BlackBall kills it at once. It spawns splitNumber 3
        // BlackBallling monsters and counts one kill.
        m.Damage(5, true);
        Assert.Equal(3, MonsterController.liveMonsters.Count);
        Assert.All(MonsterController.liveMonsters, g => Assert.Equal("BlackBallling", g.name));
        Assert.Equal(1, MyPlayerPrefs.GetInt("BlackBall"));
        Assert.Equal(1, PlayerPrefs.GetInt("Kills"));
    }

    [Fact]
    public void LouseTravelsBurrowedAndFireproofThenSurfacesToAttack()
    {
        HQ hq = Scene(Land, Land, Land);
        var p = Prefab<Louse>("Louse", 25, 1);
        p.diggerParticles = Ps(p, "Digging");
        p.emergeParticles = Ps(p, "Emerge");
        Level.Begin();
        Louse m = Spawn(p, 7, 1);
        // Fire does no harm while the louse is burrowed: after 1 s its health is still 25.
        m.FlameDamage(5, true);
        Host.Run(1);
        Assert.True(m.burrowed);
        Assert.False(Body(m).enabled);
        Assert.Equal(25, m.health);
        // The loop steps until the HQ first loses health or 600 frames pass; by then the louse has
        // surfaced and shows its body.
        for (int i = 0; i < 600 && hq.health == hq.maxHealth; i++)
        {
            Host.Step();
        }
        Assert.False(m.burrowed);
        Assert.True(Body(m).enabled);
    }

    [Fact]
    public void DevilChickBreaksOutOfItsShellBelowHalfHealth()
    {
        Scene(Land, Land, Land);
        var p = Prefab<DevilChick>("DevilChick", 10, 1);
        p.maxArmour = 2;
        Level.Begin();
        DevilChick m = Spawn(p, 7, 1);
        Assert.True(m.inShell);
        // Inside its shell, the chick hits for 0.4.
        Assert.Equal(0.4f, m.damage);
        m.Damage(Shot(7)); // a shot: 5 through the shell's armour, not below half
        Host.Run(0.1f);
        Assert.True(m.inShell);
        // This hit leaves 4 of 10 health, below half, so the chick breaks out with armour 0,
        // damage 1 and accel 3.
        m.Damage(1, true); // as a mine, a strike or a burn hits
        Host.Run(0.1f);
        Assert.False(m.inShell);
        Assert.Equal(0, m.armour);
        Assert.Equal(1, m.damage);
        Assert.Equal(3, m.accel);
    }

    [Fact]
    public void WaterMonsterSwimsAcrossWaterToTheHQAndNeverBurns()
    {
        // Columns 3 and 4 are water, lying between the spawn tile at x 7 and the HQ at x 1.
        HQ hq = Scene("...~~...", "...~~...", "...~~...");
        var p = Prefab<WaterMonster>("Swampling", 30, 1);
        p.pathType = AIPathType.WaterPath;
        p.splashParticles = Ps(p, "Splash");
        p.wakeParicles = Ps(p, "Wake");
        p.splashingParticles = Ps(p, "Splashing");
        Level.Begin();
        WaterMonster m = Spawn(p, 7, 1);
        // The burn is applied at once but takes no health, so the only loss is the HQ's hit back:
        // 30 - 10 = 20.
        m.Burn(5, 5);
        bool swam = false, splashed = false;
        // The loop runs until the HQ is first hit or 900 frames pass, noting whether the monster
        // was ever in water and whether its splash ever played.
        for (int i = 0; i < 900 && hq.health == hq.maxHealth; i++)
        {
            Host.Step();
            swam |= m.wasInWater;
            splashed |= m.splashParticles.isPlaying;
        }
        Assert.True(swam && splashed);
        Assert.Equal(20, m.health); // only the HQ's hit back
    }

    [Fact]
    public void JellyWalkerLeavesSlimeFieldsOnLand()
    {
        Scene(Land, Land, Land);
        var p = Prefab<JellyWalker>("JellyWalker", 5, 1);
        p.splashParticles = Ps(p, "Splash");
        p.wakeParicles = Ps(p, "Wake");
        p.splashingParticles = Ps(p, "Splashing");
        p.slimeField = Host.Prefab("Slime Field");
        ((SlimeField)p.slimeField.AddComponent(typeof(SlimeField))).slimeParticles = Ps(p.slimeField.transform, "Slime");
        Level.Begin();
        JellyWalker m = Spawn(p, 7, 1);
        // After 2.5 s of walking toward the HQ at lower x, the walker has left a slime field
        // behind it at a greater x.
        Host.Run(2.5f);
        GameObject slime = GameObject.Find("Slime Field");
        Assert.True(slime);
        Assert.True(slime.transform.position.x > m.transform.position.x);
        // Dealing 5 damage kills the 5-health walker and counts it under its own key.
        m.Damage(5, false);
        Assert.Empty(MonsterController.liveMonsters);
        Assert.Equal(1, MyPlayerPrefs.GetInt("JellyWalker"));
    }

    [Fact]
    public void DiggerDigsToTheHQAndEmergesToAttack()
    {
        HQ hq = Scene(Land, Land, Land);
        var p = Prefab<Digger>("Digger", 15, 1);
        p.diggerParticles = Ps(p, "Digging");
        p.emergeParticles = Ps(p, "Emerge");
        p.burrowingSound = (AudioSource)p.gameObject.AddComponent(typeof(AudioSource));
        p.burrowingSound.clip = Host.Clip("digging", 1);
        p.burrowingSound.loop = true;
        Level.Begin();
        // Spawned at x 3, nearer the HQ, the digger starts burrowed and hidden, with its looped
        // digging sound on.
        Digger m = Spawn(p, 3, 1);
        Assert.True(m.burrowed && m.burrowingSound.isPlaying);
        Assert.False(Body(m).enabled);
        for (int i = 0; i < 900 && hq.health == hq.maxHealth; i++)
        {
            Host.Step();
        }
        Assert.False(m.burrowed || m.burrowingSound.isPlaying);
        Assert.True(Body(m).enabled);
        Host.Run(0.5f); // the HQ hits back 10 a hit
        // Two hits of 10 end its 15 health, so no monster is left alive and one Digger is counted.
        Assert.Empty(MonsterController.liveMonsters);
        Assert.Equal(1, MyPlayerPrefs.GetInt("Digger"));
    }

    [Fact]
    public void LatteGoatEatsALargeCrystalAndDropsSixteenCrystalsWhenItDies()
    {
        Scene(Land, Land, Land);
        var p = Prefab<LatteGoat>("LatteGoat", 40, 1);
        p.eatingParticles = Ps(p, "Eating");
        p.mouthPos = p.transform;
        p.crystal = Level.Crystal();
        var go = new GameObject("Large Crystal");
        go.SetActive(false);
        go.tag = "LargeCrystal";
        // The large crystal sits on tile (6,1), where the goat spawns, with a trigger collider and
        // the LargeCrystal tag.
        go.transform.position = Level.Tile(6, 1);
        ((Collider)go.AddComponent(typeof(BoxCollider))).isTrigger = true;
        var c = (Crystal)go.AddComponent(typeof(Crystal));
        c.crystalValue = 1000;
        c.spriteValue = new[] { new CrystalValueSprite { sprite = "crystal" } };
        c.sprite = (tk2dSprite)go.AddComponent(typeof(tk2dSprite));
        c.buildRangeIndicator = (Renderer)go.AddComponent(typeof(Renderer));
        go.SetActive(true);
        Level.Begin();
        LatteGoat m = Spawn(p, 6, 1);
        Host.Run(1);
        // After 1 s of eating, the crystal's value is 1000 - 0.5 × 60 = 970, checked to whole
        // numbers, and the goat is within half a unit of the crystal.
        Assert.Equal(1000 - 0.5f * 60, c.crystalValue, 0);
        Assert.True((m.transform.position - Level.Tile(6, 1)).magnitude < 0.5f);
        m.Damage(40, false);
        Host.Run(3);
        Assert.Empty(MonsterController.liveMonsters);
        // Three seconds after the goat's death, 16 crystal pickups exist.
        Assert.Equal(16, PickupController.crystals.Count);
    }
}
