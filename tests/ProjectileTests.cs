/*
 * Fires shots, explosions, cluster bombs, rockets, beams and flames into small test scenes of
 * monsters, advances the host's clock, then checks each monster's health, armour, speed or life.
 * Each test builds its monsters with TurretFireTests.Scene and creates a prefab from TestLevel
 * through CacheManager. Fire then hands the prefab its BulletData by SendMessage before any frame
 * is stepped. The expected health values are worked from the monsters' starting 50.
 */
using UnityEngine;
using Xunit;

public class ProjectileTests
{
    static BulletData Data(float damage, float splash)
    {
        // Explosive damage with every other number zero; callers choose only the damage and the
        // splash radius.
        return new BulletData(null, Vector3.zero, damage, 0, 0, 0, 0, 0, 0, 0, TurretData.DamageType.Explosive) { splashRadius = splash };
    }

    // Sent its data the way a turret sends it to a shot it has fired.
    static GameObject Fire(GameObject prefab, Vector3 from, BulletData data)
    {
        GameObject go = CacheManager.Instantiate(prefab, from, Quaternion.identity);
        go.SendMessage("SetData", data);
        return go;
    }

    [Theory]
    [InlineData(false), InlineData(true)]
    public void AnExplosionOrASplattingBlobKillsEveryMonsterWithinItsSplash(bool blob)
    {
        // Monsters at the centre, one unit to either side and four ahead: a splash radius of 3
        // kills the first three and spares the one 4 away, as the expected array reads.
        Monster[] m = TurretFireTests.Scene(0.5f, 0, Vector3.zero, Vector3.right, Vector3.left, Vector3.forward * 4);
        if (blob)
        {
            Fire(TestLevel.Shot<AcidGooBlob>("Goo", null).gameObject, Vector3.zero, Data(1, 3));
        }
        else
        {
            Fire(TestLevel.Explosion("Explosion"), Vector3.zero, Data(1, 3));
        }
        Host.Step();
        Assert.Equal(new[] { false, false, false, true }, System.Array.ConvertAll(m, x => x.isAlive));
    }

    [Theory]
    [InlineData(typeof(QuadCannonCluster)), InlineData(typeof(ClusterBomb))]
    public void EachBombletOfAClusterBurstsIntoAnExplosionWithTheShotsData(System.Type type)
    {
        Monster[] m = TurretFireTests.Scene(50, 0, Vector3.zero);
        GameObject explosion = TestLevel.Explosion("Explosion");
        GameObject bomb = type == typeof(ClusterBomb) ? TestLevel.Cluster<ClusterBomb>(4, explosion) : TestLevel.Cluster<QuadCannonCluster>(4, explosion);
        Fire(bomb, Vector3.zero, Data(1, 10));
        Host.Run(3);
        // 46 is 50 less one point for each of the four bursts the cluster was built with, at 1
        // damage each.
        Assert.Equal(46, m[0].health);
    }

    [Fact]
    public void AShellsHitSetsTheMonsterBurningSlowedAndMeltsItsArmourWithAcid()
    {
        Monster[] m = TurretFireTests.Scene(50, 1, Vector3.forward * 6);
        var data = new BulletData(null, Vector3.forward * 20, 0.1f, 1, 2, 0.5f, 1, 1, 0.5f, 0, TurretData.DamageType.Acid);
        Fire(TestLevel.Shot<Bullet>("Shell", null).gameObject, Vector3.zero, data);
        Host.Run(0.5f);
        // Half a second in, the acid hit has taken armour from 1 to 0.5 and the slow holds speed
        // at half.
        Assert.Equal(0.5f, m[0].armour);
        Assert.Equal(0.5f, m[0].speedMultiplier);
        Host.Run(3);
        Assert.Equal(1, m[0].speedMultiplier);
        // Expected 50 - 0.1 - 2 - 1.5 = 46.4, compared to one decimal place, once the effects have
        // run out and speed is back to 1.
        Assert.Equal(50 - 0.1f - 2 * 1 - 3 * 0.5f, m[0].health, 1);
    }

    [Fact]
    public void AShellTooWeakForTheMonstersArmourGlancesOff()
    {
        Monster[] m = TurretFireTests.Scene(50, 1, Vector3.forward * 6);
        var data = new BulletData(null, Vector3.forward * 20, 0.5f, 0, 0, 0, 0, 0, 0, 0, TurretData.DamageType.Physical);
        Fire(TestLevel.Shot<Bullet>("Shell", null).gameObject, Vector3.zero, data);
        Host.Run(0.5f);
        // Damage 0.5 against armour 1 leaves health at 50, and the shell's velocity along z is
        // expected to be reversed.
        Assert.Equal(50, m[0].health);
        Assert.True(data.vel.z < 0);
    }

    // Fired from over a mountain, a shell flies on over it to the monster beyond.
    [Fact]
    public void AShellFiredFromOverAMountainFliesOnToTheMonster()
    {
        Monster[] m = TurretFireTests.Scene(50, 0, Vector3.forward * 6);
        var rock = new GameObject("Mountain") { layer = LayerMask.NameToLayer("Terrain") };
        ((BoxCollider)rock.AddComponent(typeof(BoxCollider))).size = new Vector3(2, 1, 2);
        var data = new BulletData(null, Vector3.forward * 20, 1, 0, 0, 0, 0, 0, 0, 0, TurretData.DamageType.Physical);
        Fire(TestLevel.Shot<Bullet>("Shell", null).gameObject, Vector3.zero, data);
        Host.Run(0.5f);
        // A terrain box sits at the origin where the shell starts and must not stop it: the
        // monster loses the shell's 1 damage.
        Assert.Equal(49, m[0].health);
    }

    // Its mark 10 ahead: it comes beside the monster in the frame it gets there, or is fired beside it. Either way
    // the monster takes its hit and one splash.
    [Theory]
    [InlineData(-10, -1, 2.9f), InlineData(0, 1, 0)]
    public void ARocketExplodesOnceBesideAMonster(float from, float x, float z)
    {
        // First case: fired from x=-10 at 120 units a second toward a mark at x=0, passing a
        // monster at (-1, 0, 2.9). Second case: fired at x=0 beside a monster at x=1, with the
        // mark at x=10.
        Monster[] m = TurretFireTests.Scene(50, 0, new Vector3(x, 0, z));
        var rocket = TestLevel.Shot<ArtilleryRocket>("Rocket", TestLevel.Explosion("Explosion"));
        rocket.targetPos = new Vector3(from + 10, 0, 0);
        rocket.bulletHit = null; // it bursts only into its monster hit
        BulletData data = Data(1, 4);
        data.vel = Vector3.right * 120;
        Fire(rocket.gameObject, new Vector3(from, 0, 0), data);
        Host.Run(0.5f);
        // 48 is exactly the hit plus one splash at 1 each; a second burst would leave 47.
        Assert.Equal(48, m[0].health);
    }

    [Fact]
    public void AMegaLaserBeamChargesThenHitsEveryMonsterAlongItsLine()
    {
        Monster[] m = TurretFireTests.Scene(50, 0, TurretFireTests.Ahead(6), TurretFireTests.Ahead(16));
        TurretFireTests.Kind(6);
        Host.Run(1.5f);
        // After 1.5 seconds the beam is still charging, so the farther monster is untouched; a
        // second later both monsters on the line have lost 2.
        Assert.Equal(50, m[1].health);
        Host.Run(1);
        Assert.Equal(48, m[0].health);
        Assert.Equal(48, m[1].health);
    }

    [Fact]
    public void FlamesOnTheGroundBurnTheMonsterStandingInThem()
    {
        Monster[] m = TurretFireTests.Scene(50, 0, Vector3.zero);
        CacheManager.Instantiate(TestLevel.Flames(), Vector3.zero, Quaternion.identity);
        Host.Run(1);
        // One second standing in the flames costs about 1 health, checked to one decimal place.
        Assert.Equal(49, m[0].health, 1);
    }

    [Theory]
    [InlineData(false), InlineData(true)]
    public void TheBlobGunsUpgradeLeavesGooWhereItsShellBursts(bool bought)
    {
        Monster[] m = TurretFireTests.Scene(50, 0, TurretFireTests.Ahead(8));
        if (bought)
        {
            // This pref marks turret 10's third upgrade as bought; without it the goo's collider
            // is expected to stay off.
            MyPlayerPrefs.SetInt("turret10Upgrade3", 1);
        }
        TurretFireTests.Kind(10);
        Host.Run(1);
        var goo = (BlobGunGoo)GameObject.Find("Explosion").GetComponent(typeof(BlobGunGoo));
        Assert.Equal(bought, goo.coll.enabled);
    }
}
