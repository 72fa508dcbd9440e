/*
 * Tests HUD behaviour in the placement scene from PlacementTests.Scene, which takes the starting
 * crystals and returns the GameController: the crystal counter, the turret range indicator and the
 * pad's pause menu. Each case resets the host, sets stored upgrades or unlocks first, begins the
 * level and steps time before checking.
 */
using UnityEngine;
using Xunit;

public class HudTests
{
    [Theory]
    [InlineData(0, 100, 150)]
    [InlineData(2, 100, 400)]
    [InlineData(2, 0, 50)]
    public void PickedUpCrystalsAddToTheCounterAndTheStartingUpgradeOnlyToALevelWithCrystals(int upgrade, int start, int total)
    {
        Host.Reset();
        // Worked cases: with no upgrade 100 plus the 50 picked up is 150; upgrade 2 on 100 gives
        // 400, 250 more; on a level starting with 0 it adds nothing, leaving 50. Spending 20
        // lowers resources but not crystalsCollected.
        MyPlayerPrefs.SetInt("startingcrystalsupgrade", upgrade);
        Level.Crystal();
        GameController game = PlacementTests.Scene(start);
        Level.PickupController();
        Level.Begin();
        PickupController.SpawnCrystals(2, Level.Tile(4, 5));
        Host.Run(0.5f);
        Assert.Equal(total.ToString(), game.resourcesText.text);
        Assert.Equal(50, GameController.crystalsCollected);
        GameController.AddResources(-20);
        Assert.Equal(total - 20, game.resources);
        Assert.Equal(50, GameController.crystalsCollected);
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(1, false)]
    public void AimingATurretShowsItsRangeRoundOrSquareOnlyWhereItCanGo(int id, bool square)
    {
        Host.Reset();
        MyPlayerPrefs.SetInt("turretUnlock1", 1);
        GameController game = PlacementTests.Scene(1000);
        Level.Begin();
        ((TurretManager)game.GetComponent(typeof(TurretManager))).SetTurret(id);
        // Turret 0 shows the square indicator and turret 1 the round one, scaled to twice the
        // turret's range and centred on the pointed tile; at tile (6, 5) neither shows.
        Level.PointAt(Level.Tile(4, 7));
        Host.Step();
        Renderer round = game.rangeIndicator.GetComponent<Renderer>();
        Assert.Equal(square, game.quadRangeIndicator.gameObject.activeInHierarchy);
        Assert.Equal(!square, round.enabled);
        Transform shown = square ? game.quadRangeIndicator.transform : round.transform;
        Assert.Equal(TurretManager.turretData[id].range * 2, shown.localScale.x);
        Assert.InRange(Vector3.Distance(round.transform.position, Level.Tile(4, 7)), 0, 0.1f);

        Level.PointAt(Level.Tile(6, 5));
        Host.Step();
        Assert.False(game.quadRangeIndicator.gameObject.activeInHierarchy || round.enabled);
    }

    [Fact]
    public void ThePadsMenuButtonPausesWithTimeStoppedAndThePauseButtonResumes()
    {
        Host.Reset();
        GameController game = PlacementTests.Scene(100);
        var button = (tk2dUIItem)new GameObject("Resume Button").AddComponent(typeof(tk2dUIItem));
        button.messageTarget = button.gameObject;
        button.onClickMethodName = "Pause";
        button.gameObject.AddComponent(typeof(PauseResume));
        GameObject screen = Camera.main.transform.Find("Unblured HUDCamera/Anchor (MiddleCenter)/Pause Screen").gameObject;
        Level.Begin();
        Host.PressPad("Menu");
        Host.Step();
        // Time.time unchanged over a second shows the pause stops time; the click sends Pause to
        // the button's own object, where PauseResume resumes the game.
        float time = Time.time;
        Host.Run(1);
        Assert.Equal(time, Time.time);
        Assert.True(GameController.showingPauseMenu && screen.activeInHierarchy);
        Host.PressMouse(0);
        Host.Click(button);
        Host.Run(1);
        Assert.True(Time.time > time);
        Assert.False(GameController.showingPauseMenu || screen.activeInHierarchy);
    }
}
