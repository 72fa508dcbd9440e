using System.Threading;
using UnityEngine;
using Xunit;

public class SpecialBuildingTests
{
    static GameObject kaiju;

    // A level with the special buildings unlocked, the HQ at tile (1, 4), the Commander at (5, 2) and a kaiju prefab.
    static void Scene()
    {
        Host.Reset();
        foreach (int id in new[] { 15, 17, 18 })
        {
            MyPlayerPrefs.SetInt("turretUnlock" + id, 1);
        }
        MyPlayerPrefs.SetInt("orbitalstrikeupgrade", 2);
        Level.RepairSmoke();
        kaiju = Level.Monster("RedBall1", 10, 1, Level.Crystal());
        foreach (System.Func<GameObject> prefab in new System.Func<GameObject>[] { TestLevel.Harvester, TestLevel.Beacon, TestLevel.Barricade, TestLevel.Mine, TestLevel.OrbitalStrike })
        {
            prefab();
        }
        Level.MainCamera();
        Level.TileMap("..........", "..........", "..........", "..........", "..........", "..........", "..........", "..........");
        Level.Grid();
        Level.HQ(Level.Tile(1, 4));
        Level.Commander(Level.Tile(5, 2));
        Level.GameController(1000);
        Level.MonsterController();
        Level.PeopleController();
        Level.PickupController();
        Level.AudioManager();
        Level.Achievements();
    }

    // A kaiju spawned there; one that stands still (kinematic) when fixed.
    static Monster Kaiju(Vector3 at, bool fixd = true, GameObject prefab = null)
    {
        var m = (Monster)MonsterController.SpawnMonster(prefab ?? kaiju, at).GetComponent(typeof(Monster));
        ((Rigidbody)m.GetComponent(typeof(Rigidbody))).isKinematic = fixd;
        return m;
    }

    static T Placed<T>(int id, Vector3 at) where T : Component
    {
        Assert.True(Level.PlaceTurret(id, at));
        return (T)GameObject.Find(TurretManager.turretData[id].name).GetComponent(typeof(T));
    }

    [Theory]
    [InlineData(-1, 10)]
    [InlineData(1, 15)]
    public void AHarvesterDigsTheNearestCrystalIntoChunksUntilNoneIsLeft(int upgrade4, float chunk)
    {
        Scene();
        MyPlayerPrefs.SetInt("turret16Upgrade4", upgrade4);
        Crystal near = TestLevel.CrystalNode(Level.Tile(5, 4), 20), far = TestLevel.CrystalNode(Level.Tile(6, 6), 10);
        Level.Begin();
        ((TurretManager)GameObject.Find("GameController").GetComponent(typeof(TurretManager))).SetTurret(16);
        Host.Step();
        Assert.True(near.buildRangeIndicator.enabled); // crystals show their range while a Harvester is being placed
        var h = Placed<Harvester>(16, Level.Tile(5, 5));
        Host.Run(5.6f); // landed and built
        Assert.False(h.underConstruction);
        // Every 2.7 s one chunk is dug from the nearest crystal. Near goes 20 → 10 → gone, then
        // far 10 → gone: three pickups in all.
        Host.Run(2.7f);
        Assert.Equal(10f, near.crystalValue);
        Assert.Equal("crystal_small", near.sprite.CurrentSprite.name);
        Assert.Equal(chunk, PickupController.crystals[0].value);
        Host.Run(2.7f);
        Assert.False(near.gameObject.activeInHierarchy);
        Assert.Equal(10f, far.crystalValue);
        Host.Run(2.7f);
        Assert.False(far.gameObject.activeInHierarchy);
        Assert.Equal(3, PickupController.crystals.Count);
        // Greyed once no crystal is left.
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1), h.buildingSprite.color);
    }

    // Built, the Beacon is a decoy: the path maps lead to it, so a kaiju nearer to it than to the HQ goes for it.
    [Fact]
    public void AKaijuGoesForABuiltBeaconAndNotTheHQ()
    {
        Scene();
        Level.Begin();
        var b = Placed<Beacon>(15, Level.Tile(8, 3));
        Assert.Equal("Player", b.gameObject.tag);
        Host.Run(5.6f);
        Assert.Equal("Decoy", b.gameObject.tag);
        // Waits up to 5000 sleeps of at least 1 ms for the quickest-path distance at the Beacon's
        // tile to reach 0.
        for (int i = 0; i < 5000 && GridManager.aiPaths[(int)AIPathType.QuickestPath].pathGrid[8, 3].distance != 0; i++)
        {
            Thread.Sleep(1); // the path maps, worked out again on threads, now lead to it
        }
        Monster m = Kaiju(Level.Tile(8, 6), false); // the HQ is further, to the left
        Host.Run(5);
        Assert.False(b.gameObject.activeInHierarchy); // three hits, each hurting the kaiju back
        // Three hits of 1 each: 10 → 7.
        Assert.Equal(7f, m.health);
        Assert.InRange((m.transform.position - b.transform.position).magnitude, 0, 3.5f);
    }

    // Upgraded, every 2 s its lightning strikes the nearest kaiju in range, and with the last upgrade jumps on to the next.
    [Theory]
    [InlineData("turret15Upgrade3", 10f)]
    [InlineData("turret15Upgrade4", 9.5f)]
    public void AnUpgradedBeaconStrikesTheNearestKaijuWithLightningThatMayChain(string upgrade, float secondHealth)
    {
        Scene();
        MyPlayerPrefs.SetInt(upgrade, 1);
        Level.Begin();
        Vector3 at = Level.Tile(8, 3);
        Placed<Beacon>(15, at);
        // First is 5 away. Second is √(7² + 5²) ≈ 8.6 from the Beacon and 7 from first. Without
        // the last upgrade second stays at 10; with it the strike jumps on and costs 0.5.
        Monster first = Kaiju(at + new Vector3(0, 0, 5)), second = Kaiju(at + new Vector3(-7, 0, 5));
        Host.Run(7.6f);
        Assert.Equal(9.5f, first.health);
        Assert.Equal(secondHealth, second.health);
    }

    // A kaiju walking to the HQ stops at a Barricade and hits it, hurting itself as much; upgraded, the Barricade mends
    // itself once 5 s have passed since the last hit.
    [Fact]
    public void ABarricadeStopsAKaijuThatHurtsItselfOnItAndUpgradedMendsItself()
    {
        Scene();
        MyPlayerPrefs.SetInt("turret17Upgrade4", 1);
        Level.Begin();
        var b = Placed<Barricade>(17, Level.Tile(5, 4));
        Monster m = Kaiju(Level.Tile(7, 4), false);
        // Health 2 dies on the Barricade, which keeps 1. 3.5 s later it is still 1; after 3 s more
        // it has mended to 3.
        m.health = 2;
        Host.Run(3);
        Assert.False(m.isAlive);
        Assert.InRange(m.transform.position.x, b.transform.position.x, b.transform.position.x + 3.5f);
        Assert.Equal(1f, b.health);
        Host.Run(3.5f);
        Assert.Equal(1f, b.health);
        Host.Run(3);
        Assert.Equal(3f, b.health);
    }

    // A Mine goes off when a ground kaiju comes within 2 (not a flying one nor a burrowed one) and hits every ground
    // kaiju within 3, burrowed or not, for 5.
    [Fact]
    public void AMineBlowsUpUnderAGroundKaijuAndHitsEveryGroundKaijuAroundIt()
    {
        Scene();
        GameObject flyer = Level.Monster("Flyer", 4, 1, null);
        flyer.layer = Level.Layer("FlyingMonster");
        Level.Begin();
        Vector3 at = Level.Tile(5, 4);
        var mine = Placed<Mine>(18, at);
        Monster air = Kaiju(at, true, flyer), under = Kaiju(at + Vector3.right);
        under.burrowed = true;
        Host.Run(0.5f);
        Assert.True(mine.gameObject.activeInHierarchy);
        // Near is 1.5 away, within the 2 that sets the mine off. Far is 2.8 away, outside 2 but
        // within the 3 that is hit. The burrowed kaiju 1 away did not set it off in the 0.5 s
        // before.
        Monster near = Kaiju(at + new Vector3(0, 0, 1.5f)), far = Kaiju(at + new Vector3(0, 0, -2.8f));
        foreach (Monster m in new[] { under, near, far })
        {
            // 4 is less than the 5 a blast deals, so each one hit dies.
            m.health = 4;
        }
        Host.Step();
        Assert.False(mine.gameObject.activeInHierarchy);
        Assert.False(under.isAlive || near.isAlive || far.isAlive);
        Assert.Equal(4f, air.health);
    }

    // 2.5 s after it is dropped, the main laser hits every kaiju within 10 for 100 / distance (the lasers after it
    // fall later).
    [Fact]
    public void AnOrbitalStrikeHitsEveryKaijuInRange()
    {
        Scene();
        Level.Begin();
        Vector3 at = Level.Tile(5, 5);
        // Distances 0, 1, 9 and 11. The one at 9 takes 100 / 9 ≈ 11.1, over its 10; the one at 11
        // is out of range.
        Monster[] m = { Kaiju(at), Kaiju(at + Vector3.right), Kaiju(at + new Vector3(-9, 0, 0)), Kaiju(at + new Vector3(11, 0, 0)) };
        Placed<OrbitalStrike>(19, at);
        Host.Run(2.4f);
        Assert.Equal(10f, m[1].health);
        Host.Run(0.2f);
        Assert.False(m[0].isAlive || m[1].isAlive || m[2].isAlive);
        Assert.Equal(10f, m[3].health);
    }

    [Fact]
    public void AGeneratorsLightsFlicker()
    {
        Host.Reset();
        Level.RepairSmoke();
        Generator g = TestLevel.Generator(Vector3.zero);
        var seen = new System.Collections.Generic.HashSet<float>();
        for (int i = 0; i < 30; i++)
        {
            Host.Step();
            Assert.InRange(g.lights.color.a, 0, 1.3f);
            seen.Add(g.lights.color.a);
        }
        // The alpha must take more than 20 different values in 30 frames, each between 0 and 1.3.
        Assert.True(seen.Count > 20);
    }
}
