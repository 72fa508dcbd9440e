/*
 * Places turrets through TurretManager and checks prices, turret totals, where a turret may stand,
 * a harvester's reach to crystals, and the confirm or cancel of a directional turret. The game is
 * played with the mouse and keys. Scene neither resets the host nor begins the level, so each test
 * resets first and may set prefs or add objects before calling Level.Begin.
 */
using UnityEngine;
using Xunit;

public class PlacementTests
{
    // A level with the Quad and Auto Cannon prefabs, a mountain at tile (6, 5) and the Commander at (4, 5), played
    // with the mouse and keys until the pad is used.
    internal static GameController Scene(int crystals)
    {
        InputUtility.gamepadMode = false;
        Level.RepairSmoke();
        Level.QuadCannon();
        TestLevel.Turret<AutoCannon>("Auto Cannon", 1, null);
        Level.MainCamera();
        // With ten rows read top first, the "^" in the fifth string lands at y = 9 - 4 = 5, column
        // 6: tile (6, 5).
        Level.TileMap("..........", "..........", "..........", "..........", "......^...",
            "..........", "..........", "..........", "..........", "..........");
        Level.Grid();
        Level.Commander(Level.Tile(4, 5));
        Level.PeopleController();
        Level.MonsterController();
        GameController game = Level.GameController(crystals);
        Level.InputUtility();
        return game;
    }

    [Fact]
    public void APlacedTurretIsPaidForAndEachCopyOfItCostsFivePercentMore()
    {
        Host.Reset();
        GameController game = Scene(1000);
        Level.Begin();
        Assert.True(Level.PlaceTurret(0, Level.Tile(4, 7)));
        // 1000 - 150 = 850 crystals left, and the spend also appears as a magenta "-150" damage
        // number.
        Assert.Equal("850", game.resourcesText.text);
        var turret = (QuadCannon)GameObject.Find("Quad Cannon").GetComponent(typeof(QuadCannon));
        Assert.InRange(Vector3.Distance(turret.transform.position, Level.Tile(4, 7)), 0, 0.1f);
        Assert.Equal(12, turret.range);
        var spent = (DamageNumber)GameObject.Find("Damage Number").GetComponent(typeof(DamageNumber));
        Assert.Equal("-150", spent.text.text);
        Assert.Equal(Color.magenta, spent.text.color);

        // The second Quad Cannon costs 155: 1000 - 150 - 155 = 695. The total becomes 2 and the
        // next copy is listed at 165.
        Assert.True(Level.PlaceTurret(0, Level.Tile(2, 5)));
        Assert.Equal(695, game.resources);
        Assert.Equal(2, TurretManager.turretTotals[0]);
        Assert.Equal(165, TurretManager.turretData[0].cost);
        // The Auto Cannon (index 1) is unlocked through its pref before it is placed.
        MyPlayerPrefs.SetInt("turretUnlock1", 1);
        Assert.True(Level.PlaceTurret(1, Level.Tile(2, 7)));
        Assert.Equal(210, TurretManager.turretData[1].cost); // not 205: 1.05 is not exact in float
    }

    [Fact]
    public void NoTurretGoesOnAMountainOrABuildingOrWithoutEnoughCrystals()
    {
        Host.Reset();
        GameController game = Scene(320);
        Level.Begin();
        // 320 - 150 leaves 170. The same tile again and the mountain are both refused, and (2, 5)
        // takes 155, leaving 15. The fourth placement fails for lack of crystals, and the
        // resources text turns red.
        Assert.True(Level.PlaceTurret(0, Level.Tile(4, 7)));
        Assert.False(Level.PlaceTurret(0, Level.Tile(4, 7)));
        Assert.False(Level.PlaceTurret(0, Level.Tile(6, 5)));
        Assert.True(Level.PlaceTurret(0, Level.Tile(2, 5)));
        Host.Run(0.3f);
        Assert.False(Level.PlaceTurret(0, Level.Tile(4, 3)));
        Assert.Equal(15, game.resources);
        Assert.Equal(Color.red, game.resourcesText.color);
    }

    [Theory]
    [InlineData(5, true)]
    [InlineData(8, false)]
    public void AHarvesterCanGoOnlyWithinReachOfACrystal(int crystalX, bool legal)
    {
        Host.Reset();
        GameController game = Scene(1000);
        GameObject crystal = new GameObject("Crystal");
        // A harvester's reach is checked against colliders on the Crystals layer. A crystal at (5,
        // 7), one tile from (4, 7), makes the spot legal; one at (8, 7) does not. The green
        // channel of the placement sprite shows the result.
        crystal.layer = LayerMask.NameToLayer("Crystals");
        crystal.transform.position = Level.Tile(crystalX, 7);
        crystal.AddComponent(typeof(SphereCollider));
        Level.Begin();
        var turrets = (TurretManager)game.GetComponent(typeof(TurretManager));
        turrets.SetTurret(16);
        Level.PointAt(Level.Tile(4, 7));
        Host.Step();
        Assert.Equal(legal ? Color.white.g : 0, turrets.placementSprite.color.g);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ADirectionalTurretIsTurnedAndConfirmedOrCancelledForWhatWasPaid(bool construction)
    {
        Host.Reset();
        MyPlayerPrefs.SetInt("turretUnlock1", 1);
        GameController game = Scene(1000);
        Level.Begin();
        Assert.True(Level.PlaceTurret(1, Level.Tile(4, 7)));
        // After placing, the Commander is in rotating mode. Walking right 0.5 turns the pivot to
        // between 305 and 315 degrees while the turret is still under construction with no drop
        // pod. Pressing Action1 on the pad confirms it, and a second later the drop pod is done.
        Assert.True(Commander.GetRotatingTurret());
        var turret = (AutoCannon)GameObject.Find("Auto Cannon").GetComponent(typeof(AutoCannon));
        Level.Walk(Vector3.right, 0.5f);
        Assert.InRange(turret.pivot.eulerAngles.y, 305, 315);
        Assert.True(turret.underConstruction && !turret.dropPodDone);
        Host.PressPad("Action1");
        Host.Run(1);
        Assert.False(Commander.GetRotatingTurret());
        Assert.True(turret.dropPodDone);

        int before = game.resources;
        Assert.True(Level.PlaceTurret(1, Level.Tile(2, 5)));
        Assert.True(game.resources < before);
        // The right mouse button cancels the second placement whether or not construction is
        // allowed, refunding the crystals to their earlier amount. The total stays at 1 and only
        // the first turret keeps the Player tag. allowConstruction is static, so it is set back to
        // true straight away.
        Sequence.allowConstruction = construction;
        Host.PressMouse(1);
        Host.Step();
        Sequence.allowConstruction = true;
        Assert.Equal(before, game.resources);
        Assert.Equal(1, TurretManager.turretTotals[1]);
        Assert.False(Commander.GetRotatingTurret());
        Assert.Single(GameObject.FindGameObjectsWithTag("Player"), turret.gameObject);
    }
}
