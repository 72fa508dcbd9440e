using UnityEngine;
using Xunit;

public class BuildingTests
{
    // A level (the Beacon unlocked) with the Quad Cannon, Beacon and Harvester prefabs, a crystal node by tile (5, 4) and
    // a kaiju standing (kinematic) out of range.
    static Monster Scene(string level = "Level1.2")
    {
        Host.Reset();
        MyPlayerPrefs.SetInt("turretUnlock15", 1);
        Host.RegisterScene(level, () => { });
        Application.LoadLevel(level);
        Level.RepairSmoke();
        Level.QuadCannon();
        TestLevel.Beacon();
        TestLevel.Harvester();
        GameObject kaiju = Level.Monster("RedBall1", 5, 1, null);
        ((Rigidbody)kaiju.GetComponent(typeof(Rigidbody))).isKinematic = true;
        Level.MainCamera();
        Level.TileMap("..........", "..........", "..........", "..........", "..........", "..........", "..........", "..........");
        Level.Grid();
        Level.HQ(Level.Tile(1, 1));
        Level.Commander(Level.Tile(5, 2));
        TestLevel.CrystalNode(Level.Tile(5, 4), 1000);
        Level.GameController(1000);
        Level.MonsterController();
        Level.PeopleController();
        Level.PickupController();
        Level.AudioManager();
        Level.Achievements();
        Level.Begin();
        return (Monster)MonsterController.SpawnMonster(kaiju, Level.Tile(9, 0)).GetComponent(typeof(Monster));
    }

    // Places turret id at tile (5, 5) as the player does; once its crate has landed it is under construction (what
    // the Commander's boost asks) until built.
    static PlayerMadeBuilding Build(int id)
    {
        Assert.True(Level.PlaceTurret(id, Level.Tile(5, 5)));
        var b = (PlayerMadeBuilding)GameObject.Find(TurretManager.turretData[id].name).GetComponent(typeof(PlayerMadeBuilding));
        // Construction is only checked once the crate has landed, which takes a varying number of
        // frames.
        while (!b.dropPodDone)
        {
            Host.Step();
        }
        Assert.True(b.underConstruction);
        // Just over five seconds; all the turrets built here finish within that.
        Host.Run(5.1f);
        Assert.False(b.underConstruction);
        return b;
    }

    [Fact]
    public void ABuildingLandsBuildsFasterBoostedIsHurtRepairedDestroyedAndComesBackFromThePool()
    {
        Monster kaiju = Scene();
        Assert.True(Level.PlaceTurret(0, Level.Tile(5, 5)));
        var b = (Turret)GameObject.Find("Quad Cannon").GetComponent(typeof(Turret));
        Assert.True(b.underConstruction);
        Assert.False(b.dropPodDone);
        while (!b.dropPodDone)
        {
            Host.Step();
        }
        b.BoostConstruction(3); // at most twice the speed: 10 / 4 s
        // 2.4 s of the 2.5 s build leaves the bar at 0.96, inside 0.9 to 1; 0.2 s more passes 2.5
        // s.
        Host.Run(2.4f);
        Assert.True(b.underConstruction);
        Assert.InRange(b.buildBar.Value, 0.9f, 1);
        Host.Run(0.2f);
        Assert.False(b.underConstruction);
        Assert.False(b.buildBar.gameObject.activeInHierarchy);

        b.Damage(kaiju); // the kaiju that hits it is hurt as much
        // The turret starts at 3 health, so the kaiju's hit leaves 2.
        Assert.Equal(2f, b.health);
        Assert.Equal(4f, kaiju.health);
        b.RepairBuilding(10);
        Host.Run(1);
        // The repair rate is 10 x 0.024 = 0.24 a second, so 2 becomes 2.24 after one second.
        Assert.Equal(2.24f, b.health, 2);
        b.Damage(0.5f); // a hit stops the repair
        Host.Run(1);
        // 2.24 - 0.5 = 1.74, with nothing repaired in the second after the hit.
        Assert.Equal(1.74f, b.health, 2);

        b.Kill();
        Host.Step();
        Assert.False(b.gameObject.activeInHierarchy);
        // The rubble appears where the turret stood, and the turret's count drops to 0.
        Assert.Equal(b.transform.position, GameObject.Find("Turret Rubble").transform.position);
        Assert.Equal(0, TurretManager.turretTotals[0]);
        Assert.True(Level.PlaceTurret(0, Level.Tile(6, 6)));
        // Placing again reuses the same pooled object, back at its full 3 health and under
        // construction.
        Assert.True(b.gameObject.activeInHierarchy && b.underConstruction);
        Assert.Equal(3f, b.health);
    }

    // However the building came (new, or back from the pool after it was destroyed) it is built anew and repairs at
    // the one rate: 10 x 0.024 a second.
    [Theory]
    [InlineData(0)]
    [InlineData(15)]
    [InlineData(16)]
    public void ANewAndAPooledBuildingAreBuiltAndRepairAlike(int id)
    {
        Scene();
        // In the first round the building is new; in the second it comes back from the pool.
        for (int round = 0; round < 2; round++)
        {
            PlayerMadeBuilding b = Build(id);
            // All three turrets start at 3 health, so one hit of 1 plus one second of repair gives
            // 2.24.
            b.Damage(1f);
            b.RepairBuilding(10);
            Host.Run(1);
            Assert.Equal(2.24f, b.health, 2);
            b.Kill();
            Host.Step();
        }
    }

    // Sold, a building drops a crystal pickup for every 25 of its refund: 60% of its base cost by its health left; the
    // Beacon 75% of its current cost; the Harvester its whole cost in the tutorial level.
    [Theory]
    [InlineData(0, 0, "Level1.2", 3)]
    [InlineData(0, 2, "Level1.2", 1)]
    [InlineData(16, 0, "Level1.2", 2)]
    [InlineData(16, 1, "Level1.1", 4)]
    [InlineData(15, 1, "Level1.2", 5)]
    public void SellingPaysBackItsRefundInCrystalPickups(int id, float damage, string level, int pickups)
    {
        Scene(level);
        Level.Crystal();
        PlayerMadeBuilding b = Build(id);
        b.Damage(damage);
        b.Sell();
        Host.Step();
        // Quad Cannon: 60% of 150 = 90, which gives 3 pickups; with 2 damage a third of its health
        // is left, so 30 gives 1. Harvester: 60% of 100 gives 2; its whole 100 in Level1.1 gives
        // 4. Any remainder below 25 pays nothing.
        Assert.Equal(pickups, PickupController.crystals.Count);
        Assert.False(b.gameObject.activeInHierarchy);
        Assert.Equal(0, TurretManager.turretTotals[id]);
    }
}
