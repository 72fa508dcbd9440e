/*
 * Runs turrets against monsters in a small level. Scene builds the ground and controllers and
 * spawns standing monsters, Kind builds one turret kind and places it at At the way TurretManager
 * does, Buy marks an upgrade as bought in the prefs, and Until steps time until a monster loses
 * health. Tests that use Buy call it before Kind. They then step the Host clock and check health,
 * ammo, positions or objects found by name.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TurretFireTests
{
    internal static readonly Vector3 At = Level.Tile(3, 3);

    /// <summary>
    /// z runs forward from At and x to its side: Ahead(6, 4) is 6 forward and 4 to the right.
    /// </summary>
    internal static Vector3 Ahead(float z, float x = 0)
    {
        return At + new Vector3(x, 0, z);
    }

    // The level's ground with what turret fire needs, and monsters (kinematic: they stand) at the spots.
    internal static Monster[] Scene(float health, float armour, params Vector3[] spots)
    {
        Host.Reset();
        Level.RepairSmoke();
        GameObject crystal = Level.Crystal();
        Level.MainCamera();
        // Ten rows of ten '.' characters make a 10 by 10 map.
        Level.TileMap(Enumerable.Repeat("..........", 10).ToArray());
        Level.Grid();
        Level.Commander(Vector3.zero);
        Level.GameController(1000);
        Level.MonsterController();
        Level.PeopleController();
        Level.Achievements();
        Level.Begin();
        // The kinematic flag and maxArmour are set on this template before any monster is spawned
        // from it.
        GameObject blob = Level.Monster("Blob", health, 1, crystal);
        ((Rigidbody)blob.GetComponent(typeof(Rigidbody))).isKinematic = true;
        ((Monster)blob.GetComponent(typeof(Monster))).maxArmour = armour;
        // Monsters come back in the order of the spots, so m[0] is the first spot's.
        return spots.Select(s => (Monster)MonsterController.SpawnMonster(blob, s).GetComponent(typeof(Monster))).ToArray();
    }

    static GameObject Shot<T>() where T : Bullet
    {
        return TestLevel.Shot<T>(typeof(T).Name, TestLevel.Explosion("Explosion")).gameObject;
    }

    // The kind's prefab (15: AcidSprayTurret, not in the table, on the Quad Acid's row) placed at At as TurretManager
    // places it (instantiated, sent its id; a directional turret confirmed with a click), left to build.
    internal static Turret Kind(int id, bool build = true)
    {
        // The Quad Cannon's shell gets a cluster of 4 bomblets that burst into the same explosion
        // as the shell itself.
        Bullet shell = TestLevel.Shot<Bullet>("Shell", TestLevel.Explosion("Explosion"));
        shell.cluster = TestLevel.Cluster<QuadCannonCluster>(4, shell.monsterHit);
        switch (id)
        {
            case 0: TestLevel.Turret<QuadCannon>("Quad Cannon", 4, shell.gameObject); break;
            case 1: TestLevel.Turret<AutoCannon>("Auto Cannon", 1, Shot<Bullet>()); break;
            case 2: TestLevel.Turret<SniperCannon>("Sniper Cannon", 1, Shot<Bullet>()); break;
            case 3: TestLevel.Turret<Turret3D>("Gatling Gun", 1, Shot<Bullet>()); break;
            case 4: TestLevel.Turret<LaserTurret>("Laser Turret", 1, null); break;
            case 5: TestLevel.Turret<MultiLaser>("Multi Laser", 1, Shot<Bullet>()); break;
            case 6: TestLevel.Turret<MegaLaser>("Mega Laser", 1, Shot<MegaLaserBeam>()); break;
            case 7: TestLevel.Turret<Turret>("Pulse Laser", 1, Shot<PulseLaser>()); break;
            case 8: TestLevel.Turret<QuadAcid>("Quad Acid", 4, Shot<Bullet>()); break;
            case 9: TestLevel.Turret<AcidJet>("Acid Jet", 1, Shot<AcidJetBlob>()); break;
            case 10: TestLevel.Turret<BlobGun>("Blob Gun", 1, TestLevel.Shot<ArtilleryShell>("Blob", TestLevel.Explosion("Explosion", true)).gameObject); break;
            case 11: TestLevel.Turret<Sprinkler>("Acid Sprinkler", 4, Shot<AcidGooBlob>()); break;
            case 12: TestLevel.Turret<Turret>("Swarm Missiles", 1, Shot<Missile>()); break;
            case 13: TestLevel.Turret<Turret3DArtillery>("Artillery", 1, Shot<ArtilleryShell>()); break;
            case 14: TestLevel.Turret<LRM>("LRM", 1, Shot<ArtilleryRocket>()); break;
            // Any id from 15 up builds an AcidSprayTurret under the Quad Acid's name, and id
            // becomes 8, so the Quad Acid's row picks the prefab loaded below.
            default: TestLevel.Turret<AcidSprayTurret>("Quad Acid", 4, Shot<AcidSpray>()); id = 8; break;
        }
        // The prefab path comes from turretData[id], so the table has to be loaded by this point.
        GameObject go = CacheManager.Instantiate((GameObject)Resources.Load(TurretManager.turretData[id].prefab, typeof(GameObject)), At, Quaternion.identity);
        go.SendMessage("SetBuildingID", id);
        var t = (Turret)go.GetComponent(typeof(Turret));
        Host.Step();
        Host.PressMouse(0);
        // With build false, the turret comes back still under construction.
        while (build && t.underConstruction)
        {
            Host.Step();
        }
        return t;
    }

    static void Buy(int id, int upgrade)
    {
        // Buy(0, 3) sets "turret0Upgrade3" to 1.
        MyPlayerPrefs.SetInt("turret" + id + "Upgrade" + upgrade, 1);
    }

    // Steps until the monster is hurt (at most the seconds); the time it took.
    static float Until(Monster m, float seconds)
    {
        float start = Time.time, health = m.health;
        // The health check is exact, so any damage at all ends the loop; if none comes, the result
        // is at least seconds, which is why callers test it with < seconds.
        while (m.health == health && Time.time - start < seconds)
        {
            Host.Step();
        }
        return Time.time - start;
    }

    [Fact]
    public void ABuiltTurretShootsItsClipAtAMonsterInRangeReloadsAndEachShellHitsThroughArmour()
    {
        // One monster 8 ahead and one 14 behind; only the first should be shot.
        Monster[] m = Scene(5, 0.3f, Ahead(8), Ahead(-14));
        Turret t = Kind(0, false);
        Host.Run(5);
        Assert.True(t.underConstruction);
        Assert.Equal(0, t.barrelAmmo);
        while (t.underConstruction)
        {
            Host.Step();
        }
        Assert.Equal(4, t.barrelAmmo);
        float first = 0, empty;
        while (t.barrelAmmo > 0)
        {
            Host.Step();
            // first keeps the time of the step on which the clip first drops below 4.
            first = first == 0 && t.barrelAmmo < 4 ? Time.time : first;
        }
        empty = Time.time;
        while (t.barrelAmmo == 0)
        {
            Host.Step();
        }
        // Four shells make three gaps of 0.1 s between the first and the last; refilling the clip
        // takes 2 s.
        Assert.Equal(3 * 0.1f, empty - first, 0.05f);
        Assert.Equal(2, Time.time - empty, 0.05f);
        // 0.3 - 0.2 = 0.1 and 0.5 - 0.1 = 0.4; four shells take 1.6, leaving 3.4.
        Assert.Equal(5 - 4 * (0.5f - (0.3f - 0.2f)), m[0].health, 3);
        Assert.Equal(5, m[1].health);
    }

    [Theory]
    [InlineData(0), InlineData(1), InlineData(2), InlineData(3), InlineData(4), InlineData(5), InlineData(6), InlineData(7)]
    [InlineData(8), InlineData(9), InlineData(10), InlineData(11), InlineData(12), InlineData(13), InlineData(14), InlineData(15)]
    public void EveryKindOfTurretHitsAMonsterInFrontOfIt(int id)
    {
        // The Swarm Missiles' (id 12) monster stands 14 ahead, every other kind's 6 ahead.
        Monster[] m = Scene(50, 0, Ahead(id == 12 ? 14 : 6));
        Kind(id);
        Assert.True(Until(m[0], 3) < 3);
    }

    [Fact]
    public void ATurretHoldsItsFireAtAMonsterBehindTerrain()
    {
        Monster[] m = Scene(5, 0, Ahead(8));
        var wall = new GameObject("Mountain");
        wall.layer = LayerMask.NameToLayer("Terrain");
        ((BoxCollider)wall.AddComponent(typeof(BoxCollider))).size = new Vector3(10, 2, 1);
        wall.transform.position = Ahead(4);
        Turret t = Kind(0);
        Host.Run(1);
        // A second later the clip is still full, so nothing was fired.
        Assert.Equal(4, t.barrelAmmo);
    }

    // 22 degrees off its facing: outside a 20 degree fire arc, inside the upgraded 24.
    [Theory]
    [InlineData(1, 1, false), InlineData(1, 1, true), InlineData(9, 3, true)]
    public void ADirectionalTurretShootsOnlyWithinItsFireArcThatItsUpgradeWidens(int id, int upgrade, bool bought)
    {
        // Measured from 1.5 ahead of At, atan(2.62 / 6.49) is about 22 degrees.
        Monster[] m = Scene(50, 0, Ahead(1.5f + 6.49f, 2.62f));
        if (bought)
        {
            Buy(id, upgrade);
        }
        Kind(id);
        Assert.Equal(bought, Until(m[0], 2) < 2);
    }

    [Fact]
    public void TheQuadCannonsUpgradesBurstItsShellsIntoClustersAndKnockTheMonsterBack()
    {
        Monster[] m = Scene(50, 0, Ahead(6));
        Buy(0, 3);
        Buy(0, 4);
        Kind(0);
        Host.Run(0.3f);
        Assert.NotNull(GameObject.Find("QuadCannonCluster"));
        Host.Run(0.7f);
        // The expected spot is 4 × accel × 0.1 further along z than where the monster stood.
        Assert.Equal(Ahead(6 + 4 * m[0].accel * 0.1f), m[0].transform.position);
    }

    [Theory]
    [InlineData(0), InlineData(2)]
    public void ALaserBeamGlancesOffArmourTooThickForItOntoAMonsterBehind(float armour)
    {
        // The second monster stands 8 behind the turret; it should only be hurt when the first has
        // armour.
        Monster[] m = Scene(50, armour, Ahead(6), Ahead(-8));
        Kind(4);
        Host.Run(3);
        Assert.Equal(armour > 0, m[1].health < 50);
    }

    [Theory]
    [InlineData(0), InlineData(2), InlineData(4)]
    public void AMultiLaserShootsTheNearestMonsterUnlessItsUpgradesBounceOrSwitchItsBolts(int upgrade)
    {
        // The first monster is 6 away and the second √(36 + 16) ≈ 7.2 away, so the first is the
        // nearest.
        Monster[] m = Scene(50, 0, Ahead(6), Ahead(6, 4));
        if (upgrade > 0)
        {
            Buy(5, upgrade);
        }
        Kind(5);
        Host.Run(1);
        Assert.True(m[0].health < 50);
        Assert.Equal(upgrade > 0, m[1].health < 50);
    }

    // The nearest dies of the burst's first bolt: the burst ends there, and the next one goes at the other monster.
    [Fact]
    public void AMultiLaserStopsFiringAtAMonsterThatHasDied()
    {
        Monster[] m = Scene(50, 0, Ahead(6), Ahead(6, 4));
        // 0.1 health is little enough for a single bolt to kill it.
        m[0].health = 0.1f;
        Kind(5);
        Host.Run(1);
        Assert.False(m[0].isAlive);
        Assert.True(m[1].health < 50);
    }

    // Destroyed, a laser turret with no laser sound of its own goes back to the cache all the same.
    [Fact]
    public void ALaserTurretWithoutItsSoundIsClearedAwayWhenDestroyed()
    {
        Scene(50, 0);
        var laser = (LaserTurret)Kind(4);
        laser.laserSound = null;
        // Damage equal to its full health destroys the turret; it should then be inactive.
        laser.Damage(laser.health);
        Assert.False(laser.gameObject.activeInHierarchy);
    }

    [Fact]
    public void ATurret3DHoldsItsFireAtAMonsterWithinItsMinimumRange()
    {
        // 2.5 ahead is nearer than the minRange of 3 that a Turret3D is given in TestLevel.Turret.
        Monster[] m = Scene(50, 0, Ahead(2.5f));
        Kind(3);
        Host.Run(2);
        Assert.Equal(50, m[0].health);
    }

    [Fact]
    public void ATurret3DTurnsToAMonsterAtItsSideBeforeFiringAndTheSniperUpgradeTurnsItFaster()
    {
        var took = new float[2];
        for (int i = 0; i < 2; i++)
        {
            // The monster stands 8 to the right, so the turret has to turn before it can fire;
            // after the hit its muzzle should point within 5 degrees of right.
            Monster[] m = Scene(50, 0, Ahead(0, 8));
            if (i == 1)
            {
                Buy(2, 2);
            }
            Turret t = Kind(2);
            took[i] = Until(m[0], 3);
            Assert.True(Vector3.Angle(t.muzzlePoints[0].forward, Vector3.right) < 5);
        }
        // Without the upgrade the first hit takes over a second; with it, less than 80% of that
        // time.
        Assert.True(took[0] > 1 && took[1] < took[0] * 0.8f);
    }

    [Theory]
    [InlineData(4, 4, false), InlineData(4, 4, true), InlineData(6, 3, true)]
    public void ALasersFlameUpgradeSetsFireWhereItsBeamHits(int id, int upgrade, bool bought)
    {
        Monster[] m = Scene(50, 0, Ahead(6));
        if (bought)
        {
            Buy(id, upgrade);
        }
        Kind(id);
        Host.Run(3);
        // "Ground Fire" is the name of TestLevel.Flames' prefab, so finding it means fire was set.
        Assert.Equal(bought, GameObject.Find("Ground Fire") != null);
    }

    [Fact]
    public void ASprinklerSpraysAllRoundOnceAMonsterIsInRange()
    {
        Monster[] m = Scene(50, 0, Ahead(5), Ahead(-5));
        Kind(11);
        Host.Run(1);
        // The monster 5 behind is hurt as well, so the spray goes all round.
        Assert.True(m[1].health < 50);
    }

    [Theory]
    [InlineData(10), InlineData(13)]
    public void AnArtilleryShellSplashesTheMonstersAroundWhereItLands(int id)
    {
        // The second monster stands 1.2 to the side of the first, where only the splash reaches.
        Monster[] m = Scene(50, 0, Ahead(8), Ahead(8, 1.2f));
        Kind(id);
        Host.Run(1);
        Assert.True(m[1].health < 50);
    }

    [Fact]
    public void AQuadAcidShellMeltsArmourAndItsAcidEatsTheMonster()
    {
        Monster[] m = Scene(50, 1, Ahead(6));
        Kind(8);
        Until(m[0], 1);
        // The first hit takes the armour from 1 to 0.5; the next second shows that health keeps
        // falling.
        Assert.Equal(0.5f, m[0].armour);
        float h = m[0].health;
        Host.Run(1);
        Assert.True(m[0].health < h);
    }
}
