/*
 * Drives the build menus with simulated input: hovers and clicks on tk2dUIItems through Host,
 * gamepad buttons and axes, keys and the mouse. The tests check the chosen turret in
 * TurretManager.currentTurret, which is -1 when none is chosen. They also check the name and cost
 * texts the menus show, and that the radial menu stops time while it is open.
 */
using UnityEngine;
using Xunit;

public class BuildMenuTests
{
    static tk2dUIItem Item(Component parent, string path)
    {
        // Finds a menu button by its child path and returns the tk2dUIItem that Host.Hover and
        // Host.Click act on.
        return (tk2dUIItem)parent.transform.Find(path).GetComponent(typeof(tk2dUIItem));
    }

    [Fact]
    public void TheBuildBarShowsATurretsNameAndPriceOnHoverAndAClickChoosesIt()
    {
        Host.Reset();
        PlacementTests.Scene(1000);
        BuildMenuGroup bar = TestLevel.BuildBar(0, 1);
        Level.Begin();
        var tabs = (BuildMenuController)GameObject.Find("Build Menu Controller").GetComponent(typeof(BuildMenuController));
        Host.Hover(tabs.menuItem1, true);
        // Hovering the first tab selects it (index 0). Choosing a turret from the bar then clears
        // the tab selection to -1.
        Assert.Equal(0, tabs.selectedItem);
        bar.gameObject.SetActive(true);
        tk2dUIItem quad = Item(bar, "Turret 0");
        Host.Hover(quad, true);
        Assert.Equal("Quad Cannon 150", bar.nameText.text + " " + bar.costText.text);
        Host.Click(quad);
        Assert.Equal(0, TurretManager.currentTurret);
        Assert.Equal(-1, tabs.selectedItem);

        Assert.True(Level.PlaceTurret(0, Level.Tile(4, 7)));
        // The hover is ended and begun again because an item raises its hover events only when its
        // hovered state changes. The new hover shows the price risen from 150 to 155 after one
        // Quad Cannon was placed.
        Host.Hover(quad, false);
        Host.Hover(quad, true);
        Assert.Equal("155", bar.costText.text);
    }

    [Fact]
    public void TheRadialMenuPausesThePadPicksACategoryAndAnUnlockedTurretToPlaceAndTheMouseCanPickToo()
    {
        Host.Reset();
        PlacementTests.Scene(1000);
        QuickMenuBase menu = TestLevel.QuickMenu(new[] { 0, 1 }, new[] { 16 });
        Level.Begin();
        // The right bumper opens the radial menu. Holding the left stick up for 0.3 s highlights
        // Cannons and stops time.
        Host.PressPad("RightBumper");
        Host.SetPadAxis("LeftStickY", 1);
        Host.Run(0.3f);
        Host.SetPadAxis("LeftStickY", 0);
        Assert.True(QuickMenuBase.open && Time.timeScale == 0);
        Assert.Equal("Cannons", menu.mainText.text);
        Host.PressPad("Action1");
        Host.Run(0.05f);
        Assert.Equal("Quad Cannon 150", menu.mainText.text + " " + menu.costText.text);
        // Each LeftStickX press moves to another turret. The first is LOCKED, and Action1 on it
        // chooses nothing (-1).
        Host.PressPad("LeftStickX");
        Host.Step();
        Assert.Equal("LOCKED", menu.mainText.text);
        Host.PressPad("Action1");
        Host.Step();
        Assert.Equal(-1, TurretManager.currentTurret);
        Host.PressPad("LeftStickX");
        Host.Step();
        Host.PressPad("Action1");
        Host.Step();
        Assert.Equal(0, TurretManager.currentTurret);
        Assert.False(QuickMenuBase.open || Time.timeScale == 0);
        // The right stick moves the placement cursor. Action1 then places the cannon within 0.2
        // units of tile (4, 5) plus (4, 0, 3), and the menu is closed.
        Host.SetPadAxis("RightStickY", 1);
        Host.Run(0.1f);
        Host.SetPadAxis("RightStickY", 0);
        Host.PressPad("Action1");
        Host.Step();
        Vector3 placed = GameObject.Find("Quad Cannon").transform.position;
        Assert.InRange(Vector3.Distance(Level.Tile(4, 5) + new Vector3(4, 0, 3), placed), 0, 0.2f);

        Host.PressPad("RightBumper");
        Host.Step();
        // After the mouse moves, mouse clicks and hovers work in the menu too. Utilities opens its
        // lower ring, and hovering turret 16 shows "Harvester 100".
        Host.SetMouse(Vector3.zero);
        Host.Click(Item(menu, "Main Ring/Utilities"));
        Host.Run(0.3f);
        tk2dUIItem harvester = Item(menu, "Lower Ring/Group 1/Turret 16");
        Host.Hover(harvester, true);
        Assert.Equal("Harvester 100", menu.mainText.text + " " + menu.costText.text);
        Host.Click(harvester);
        Assert.Equal(16, TurretManager.currentTurret);
        Assert.False(QuickMenuBase.open);
    }

    [Fact]
    public void KeysChooseUnlockedTurretsOnlyWhileThePlayerLastUsedTheMouseOrKeys()
    {
        Host.Reset();
        PlacementTests.Scene(1000);
        BuildMenuGroup bar = TestLevel.BuildBar(1);
        Level.Begin();
        bar.gameObject.SetActive(true);
        Host.Click(Item(bar, "Turret 1"));
        // Turret 1's sprite is black, and pressing key 2 does not choose it.
        Assert.Equal(Color.black, ((tk2dSprite)bar.transform.Find("Turret 1").GetComponent(typeof(tk2dSprite))).color);
        Host.PressKey("2");
        Host.Step();
        Assert.Equal(-1, TurretManager.currentTurret);
        // A pad button switches to gamepad mode, in which key h chooses nothing. Moving the mouse
        // leaves gamepad mode, and h then chooses turret 16.
        Host.PressPad("Action4");
        Host.Step();
        Assert.True(InputUtility.gamepadMode);
        Host.PressKey("h");
        Host.Step();
        Assert.Equal(-1, TurretManager.currentTurret);
        Host.SetMouse(Vector3.one);
        Host.Step();
        Host.PressKey("h");
        Host.Step();
        Assert.Equal(16, TurretManager.currentTurret);
        Assert.False(InputUtility.gamepadMode);
    }
}
