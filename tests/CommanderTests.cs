/*
 * Drives the Commander with scripted input and checks the results through positions, public fields
 * and which objects are active. Most tests start from the shared scene in PeopleTests.Scene. The
 * camera test builds its own bigger level instead. The tests advance the simulated host with
 * Host.Step, Host.Run or Level.Walk before each assert, so state is read only after the frames
 * that should change it. The areas covered are walking, the construction boost and repair, the
 * sell menu, the civilian wheel and the camera.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CommanderTests
{
    // One second of the stick to the right, from rest: on open ground; with terrain just to his right; in a hole.
    [Theory]
    [InlineData(0, 2.5f, 3)]
    [InlineData(1, 0, 0.01f)]
    [InlineData(2, 0.4f, 0.6f)]
    public void TheCommanderWalksByTheStickNotIntoTerrainAndSlowlyThroughHoles(int ground, float least, float most)
    {
        // The 6.4 subtracted in the final assert is the Commander's start x in the shared scene,
        // so least and most bound the distance he walks right in one second.
        Commander c = PeopleTests.Scene();
        if (ground > 0)
        {
            var go = new GameObject("Mountain or hole");
            // Case 1 gives the box the Terrain layer; case 2 gives it layer 28.
            go.layer = ground == 1 ? Level.Layer("Terrain") : 28;
            // The terrain box at 7.2 sits just right of the start, so he may move at most 0.01.
            // The box at 6.4 covers his start, so he walks through it, at 0.4 to 0.6 units in the
            // second.
            go.transform.position = new Vector3(ground == 1 ? 7.2f : 6.4f, 0, 9.6f);
            go.AddComponent(typeof(BoxCollider));
        }
        Level.Walk(Vector3.right, 1);
        Assert.InRange(c.transform.position.x - 6.4f, least, most);
    }

    [Fact]
    public void TheCommanderBoostsConstructionAndRepairsNearbyBuildingsWithHisGroup()
    {
        Commander c = PeopleTests.Scene();
        // The Commander gets half a second before the turret is placed two tiles from him.
        Host.Run(0.5f);
        Assert.True(Level.PlaceTurret(0, Level.Tile(3, 2)));
        var turret = (Turret)GameObject.Find("Quad Cannon").GetComponent(typeof(Turret));
        Host.Run(1);
        // After a second beside the site he is expected to be boosting it. boostedBuilding holds
        // the Turret component, while repairingBuilding below holds the GameObject.
        Assert.Same(turret, c.boostedBuilding);
        Assert.Equal(0.4f, turret.buildSpeedBoost, 4);
        // Five and a half seconds after placing, construction must be over and the boost released.
        Host.Run(4.5f);
        Assert.False(turret.underConstruction);
        Assert.Null(c.boostedBuilding);
        // Taking just 0.05 off maxHealth must start a repair on the very next frame, at
        // repairSpeed 2.
        turret.health = turret.maxHealth - 0.05f;
        Host.Step();
        Assert.Same(turret.gameObject, c.repairingBuilding);
        Assert.Equal(2, turret.repairSpeed);
        // After 1.5 s of repair, health must stop exactly at maxHealth, not beyond it, and
        // repairingBuilding must be released.
        Host.Run(1.5f);
        Assert.Equal(turret.maxHealth, turret.health);
        Assert.Null(c.repairingBuilding);
    }

    // By mouse: a click on it toggles the menu, a click elsewhere closes it; by pad, near it: A opens, B closes,
    // Y sells it for crystal pickups.
    [Fact]
    public void TheCommanderOpensAndClosesABuildingsSellMenuByMouseAndPad()
    {
        // As in BuildingTests.Scene, the Beacon is turret 15 and needs turretUnlock15 and its
        // prefab.
        PeopleTests.Scene(null, () =>
        {
            MyPlayerPrefs.SetInt("turretUnlock15", 1);
            TestLevel.Beacon();
        });
        Assert.True(Level.PlaceTurret(15, Level.Tile(3, 2)));
        var beacon = (Beacon)GameObject.Find("Beacon").GetComponent(typeof(Beacon));
        // Six seconds cover the drop pod and the build, so the menu is tested on a finished
        // Beacon.
        Host.Run(6);
        Assert.False(beacon.underConstruction);
        Level.PointAt(beacon.transform.position);
        Host.PressMouse(0);
        Host.Step();
        Assert.True(beacon.sellMenu.activeInHierarchy);
        // A click on an empty tile must close the open menu.
        Level.PointAt(Level.Tile(7, 4));
        Host.PressMouse(0);
        Host.Step();
        Assert.False(beacon.sellMenu.activeInHierarchy);

        // gamepadMode is a static flag, so it is set back to false once the pad presses are done.
        InputUtility.gamepadMode = true;
        // Action1 opens the menu, Action2 closes it and Action1 opens it again, so the menu is
        // open when Action4 sells.
        foreach (string button in new[] { "Action1", "Action2", "Action1" })
        {
            Host.PressPad(button);
            Host.Step();
            Assert.Equal(button == "Action1", beacon.sellMenu.activeInHierarchy);
        }
        Host.PressPad("Action4");
        Host.Step();
        InputUtility.gamepadMode = false;
        Assert.False(beacon.gameObject.activeInHierarchy);
        // Seven pickups at 25 crystals each are expected from the Beacon's refund of 75% of its
        // current cost.
        Assert.Equal(7, PickupController.crystals.Count);
    }

    // Four in the group, the wheel turned up to the fourth; two of the others die; down picks the one left before him.
    [Fact]
    public void TheWheelPicksTheNextCivilianAlsoAfterTheGroupShrank()
    {
        Commander c = PeopleTests.Scene(null, () =>
        {
            Level.Civilian("Volker", Level.Tile(3, 2));
            Level.Civilian("Ada", Level.Tile(3, 4));
            Level.Civilian("Kim", Level.Tile(1, 3));
        });
        // With three civilians added, the group is expected to hold four after 0.3 s.
        Host.Run(0.3f);
        // The order is captured before any deaths, so the later expectations refer to the original
        // positions.
        GameObject[] group = PeopleController.livePeopleInGroup.ToArray();
        Assert.Equal(4, group.Length);
        // Each scroll up moves nextCiv one place along the group: to group[1], then group[2], then
        // group[3].
        for (int i = 1; i < 4; i++)
        {
            Host.ScrollMouse(1);
            Host.Step();
            Assert.Same(group[i], c.nextCiv);
        }
        PeopleTests.Person(group[0].name).Kill();
        PeopleTests.Person(group[1].name).Kill();
        // With group[0] and group[1] dead, scrolling down from group[3] must skip nothing living
        // and land on group[2].
        Host.ScrollMouse(-1);
        Host.Step();
        Assert.Same(group[2], c.nextCiv);
    }

    // On a 30 x 20 map (bigger than the view), whose right edge for the camera is at 3.2 * (30 - 1.5) = 91.2.
    [Fact]
    public void TheCameraFollowsTheCommanderPansStaysOnTheMapFocusesAndShakes()
    {
        // The test builds its own level, a 30 x 20 map of open tiles, instead of the shared scene.
        Host.Reset();
        InputUtility.gamepadMode = false;
        Level.MainCamera();
        Level.TileMap(Enumerable.Repeat(new string('.', 30), 20).ToArray());
        Level.Grid();
        Level.HQ(Level.Tile(12, 8));
        Commander c = Level.Commander(Level.Tile(15, 10));
        Level.GameController(0);
        Level.PeopleController();
        Level.Begin();
        Transform cam = Camera.main.transform;
        var move = (MoveCamera)cam.GetComponent(typeof(MoveCamera));
        Host.Run(1);
        Assert.True(Vector3.Distance(cam.position, c.transform.position) < 0.1f);
        Level.Walk(Vector3.right, 1);
        Assert.True(Vector3.Distance(cam.position, c.transform.position) < 1);

        // With the mouse at the middle of the right screen edge, the camera pans right. After
        // three seconds tracking is off, and the lower-right corner may pass 91.2 by up to 10.
        Host.SetMouse(new Vector3(Screen.width, Screen.height / 2f, 0));
        Host.Run(3);
        Assert.False(move.trackPlayer);
        Assert.InRange(move.lowerRight.position.x, 91.2f, 101.2f);
        // Back at the centre of the screen, the range 90 to 91.7 shows the view being pulled back
        // to the map edge.
        Host.SetMouse(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
        Host.Run(2);
        Assert.InRange(move.lowerRight.position.x, 90, 91.7f);

        // FocusOnTarget is sent by name; within a second the camera must settle on the HQ's tile.
        cam.SendMessage("FocusOnTarget", GameObject.Find("HQ").transform);
        Host.Run(1);
        Assert.True(Vector3.Distance(cam.position, Level.Tile(12, 8)) < 0.1f);
        // A short walk must switch tracking back on.
        Level.Walk(Vector3.left, 0.1f);
        Assert.True(move.trackPlayer);
        Host.Run(1);
        // A 0.5 shake moves x on the very next frame; half a second later x no longer changes from
        // one frame to the next.
        cam.SendMessage("CameraShake", 0.5f);
        float x = cam.position.x;
        Host.Step();
        Assert.NotEqual(x, cam.position.x, 2);
        Host.Run(0.5f);
        x = cam.position.x;
        Host.Step();
        Assert.Equal(x, cam.position.x, 2);
    }
}
