/*
 * Holds the shared monster test setup and checks the base Monster: pathing round mountains,
 * hitting the HQ, death effects, damage through shields and armour, burns, acid, slowing and
 * attacks by tag. Scene builds the level, Prefab makes a prefab of a given kind, and Spawn places
 * it through MonsterController. Shot builds BulletData with only the chosen damage values set.
 * MonsterKindsTests uses the same helpers. Prefabs are made before Level.Begin and monsters are
 * spawned after it.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MonsterTests
{
    // A level on this map (top row first) with the HQ on tile (1,1) and what a monster's life touches: camera,
    // Commander (in a corner), GameController, MonsterController, PeopleController, PickupController, Achievements.
    internal static HQ Scene(params string[] map)
    {
        Host.Reset();
        Level.RepairSmoke();
        Level.MainCamera();
        Level.TileMap(map);
        Level.Grid();
        HQ hq = Level.HQ(Level.Tile(1, 1));
        // map.Length - 1 is the last row, so with three rows the Commander stands on (0,2).
        Level.Commander(Level.Tile(0, map.Length - 1));
        Level.GameController(0);
        Level.MonsterController();
        Level.PeopleController();
        Level.PickupController();
        Level.Achievements();
        return hq;
    }

    // The base monster prefab (sure to drop its "Kaiju Heart"), its Monster swapped for kind T with the same
    // inspector fields; build before Level.Begin (whose frame removes the swapped-out Monster).
    internal static T Prefab<T>(string name, float health, float damage) where T : Monster
    {
        GameObject p = Level.Monster(name, health, damage, Host.Prefab("Kaiju Heart"));
        var m = (Monster)p.GetComponent(typeof(Monster));
        // This is set before the field copy below, so kind T inherits it too.
        m.dropRate = 1;
        // When T is Monster itself, the base component is returned untouched.
        if (m is T)
        {
            return (T)m;
        }
        var k = (T)p.AddComponent(typeof(T));
        // Copies every public Monster field across, so values set on the base component, such as
        // dropRate, carry over to kind T.
        foreach (FieldInfo f in typeof(Monster).GetFields())
        {
            f.SetValue(k, f.GetValue(m));
        }
        UnityEngine.Object.Destroy(m);
        return k;
    }

    internal static T Spawn<T>(T prefab, int x, int y) where T : Monster
    {
        // SpawnMonster returns the new instance, and its T component is read back so the test gets
        // the typed monster.
        return (T)MonsterController.SpawnMonster(prefab.gameObject, Level.Tile(x, y)).GetComponent(typeof(T));
    }

    internal static BulletData Shot(float damage, float ap = 0, float acid = 0, float slow = 0,
        TurretData.DamageType type = TurretData.DamageType.Physical)
    {
        // Every other BulletData value is zero or null; the argument after slow is 1 only when a
        // slow is given.
        return new BulletData(null, Vector3.zero, damage, 0, 0, slow, slow > 0 ? 1 : 0, ap, acid, 1, type);
    }

    [Fact]
    public void MonsterWalksAroundTheMountainHitsTheHQAndDiesWithEveryDeathEffect()
    {
        // Row 1 has a mountain at x 5, straight between the spawn at (7,1) and the HQ at (1,1);
        // the loop fails if the monster ever steps onto it.
        HQ hq = Scene("........", ".....^..", "........");
        Monster p = Prefab<Monster>("RedBall", 20, 1);
        Level.Begin();
        Monster m = Spawn(p, 7, 1);
        for (int i = 0; i < 600 && m.isAlive; i++)
        {
            Host.Step();
            Assert.False(m.lastNodeX == 5 && m.lastNodeY == 1);
        }
        Assert.Equal(8, hq.health); // two hits of 1; the HQ hits back 10 each
        Assert.Empty(MonsterController.liveMonsters);
        Assert.False(m.gameObject.activeInHierarchy);
        Assert.Equal(1, MyPlayerPrefs.GetInt("RedBall"));
        Assert.Equal(1, PlayerPrefs.GetInt("Kills"));
        // The AvoidDeaths path's death map counts one death at the node where the monster died.
        Assert.Equal(1, GridManager.aiPaths[(int)AIPathType.AvoidDeaths].deathsMap[m.lastNodeX, m.lastNodeY]);
        Assert.True(GameObject.Find("Kaiju Heart"));
    }

    [Theory]
    [InlineData(3, 0, 5, 1, false, 6)] // armour less armour piercing comes off the damage
    [InlineData(3, 0, 5, 5, false, 10)]
    [InlineData(6, 0, 5, 0, false, 0)]
    [InlineData(0, 8, 2, 0, true, 2)] // a laser takes 4x off shields: the first shot breaks them
    [InlineData(0, 8, 2, 0, false, 0)]
    public void TwoShotsGoThroughShieldsThenArmour(float armour, float shields, float damage, float ap, bool laser, float lost)
    {
        // Traces: with armour 3 and AP 1, each hit of 5 loses 2, so 3 × 2 = 6. AP 5 beats armour
        // 3, so the full 10 is lost. Armour 6 stops each hit of 5 entirely, so 0 is lost. A
        // non-laser 2, dealt twice, only brings shields of 8 down to 4, so 0 is lost.
        Scene("........", "........", "........");
        Monster p = Prefab<Monster>("RedBall", 20, 1);
        p.maxArmour = armour;
        p.maxShields = shields;
        p.shieldEffect = (tk2dSprite)new GameObject("Shield").AddComponent(typeof(tk2dSprite));
        p.shieldEffect.transform.parent = p.transform;
        p.shieldBreakParticles = Host.Prefab("Shield Break");
        Level.Begin();
        Monster m = Spawn(p, 7, 1);
        for (int i = 0; i < 2; i++)
        {
            m.Damage(Shot(damage, ap, type: laser ? TurretData.DamageType.Laser : TurretData.DamageType.Physical));
        }
        Assert.Equal(20 - lost, m.health);
    }

    [Theory]
    [InlineData(false, false, false, 3)] // fire: FlameDamage 3 burns 3 a second for 2 s
    [InlineData(false, true, false, 12)] // fire weak: twice the points, twice as fast
    [InlineData(false, false, true, 0)]
    [InlineData(true, false, false, 2)] // acid 2: eats 2 a second for 3 s, and 2 off the armour at once
    [InlineData(true, true, false, 4)]
    [InlineData(true, false, true, 0)]
    public void BurnsAndAcidEatHealthForASecondByWeaknessAndImmunity(bool acid, bool weak, bool immune, float lost)
    {
        Scene("........", "........", "........");
        Monster p = Prefab<Monster>("RedBall", 20, 1);
        p.maxArmour = 3;
        p.fireWeak = p.acidWeak = weak;
        p.fireImmune = p.acidImmune = immune;
        Level.Begin();
        Monster m = Spawn(p, 7, 1);
        // The acid at once takes 2 off armour 3, unless the monster is immune.
        if (acid)
        {
            m.Damage(Shot(0, acid: 2, type: TurretData.DamageType.Acid));
            Assert.Equal(immune ? 3 : 1, m.armour);
        }
        else
        {
            m.FlameDamage(3, true);
        }
        // One second: fire 3 burns 3; weak doubles both points and rate, 6 × 2 = 12; acid 2 eats
        // 2, or 4 if weak; immune loses nothing.
        Host.Run(1);
        Assert.Equal(lost, 20 - m.health, 0);
    }

    [Theory]
    [InlineData(0.5f, 0.5f)]
    [InlineData(0.01f, 0.1f)]
    public void ASlowingShotCutsTheSpeedForItsTime(float slow, float multiplier)
    {
        Scene("........", "........", "........");
        Monster p = Prefab<Monster>("RedBall", 20, 1);
        Level.Begin();
        Monster m = Spawn(p, 7, 1);
        Host.Step();
        m.Damage(Shot(0, slow: slow));
        // The multiplier follows the slow value but goes no lower than 0.1: 0.5 gives 0.5 and 0.01
        // gives 0.1. By 1.5 s it is back to 1.
        Assert.Equal(multiplier, m.speedMultiplier);
        Host.Run(1.5f);
        Assert.Equal(1, m.speedMultiplier);
    }

    // What the monster does to what it runs into, by the target's tag.
    [Theory]
    [InlineData("Building")]
    [InlineData("Props")]
    [InlineData("People")]
    [InlineData("Commander")]
    public void RunningIntoATargetAttacksItByItsTag(string tag)
    {
        Scene("........", "........", "........");
        // m starts as null and is only read inside the hit checks, which run after Spawn assigns
        // it.
        Monster p = Prefab<Monster>("RedBall", 20, 1), m = null;
        Vector3 spot = Level.Tile(4, 1);
        Func<bool> hit;
        if (tag == "People" || tag == "Commander")
        {
            People person = tag == "People" ? Level.Civilian("Edna", spot) : Commander.main;
            person.transform.position = spot;
            // A person counts as hit once the monster's damage of 1 has come off their health.
            hit = () => person.health == person.maxHealth - 1;
        }
        else
        {
            var go = new GameObject(tag);
            go.SetActive(false);
            go.transform.position = spot;
            go.tag = tag;
            go.AddComponent(typeof(BoxCollider));
            if (tag == "Props")
            {
                ((DestructableObject)go.AddComponent(typeof(DestructableObject))).particles = Host.Prefab("Debris");
            }
            else
            {
                var b = (Building)go.AddComponent(typeof(Building));
                b.spriteTransform = new GameObject("Sprite").transform;
                b.spriteTransform.parent = go.transform;
            }
            go.SetActive(true);
            hit = () => tag == "Props" ? !go : !go.activeInHierarchy && m.health == 17; // 3 hits, each reflected
        }
        Level.Begin();
        m = Spawn(p, 7, 1);
        // The loop steps up to 300 frames until the hit check holds; Unity's destroyed-object
        // check makes !go true once the prop is destroyed.
        for (int i = 0; i < 300 && !hit(); i++)
        {
            Host.Step();
        }
        Assert.True(hit());
    }
}
