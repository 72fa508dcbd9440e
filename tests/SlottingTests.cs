/*
 * Exercises SlottingMenu, the menu under a turret used to seat civilians from the Commander's
 * group, through mouse and pad input. Each test builds the people scene with PeopleTests.Scene,
 * places and builds a Quad Cannon with Built, and finds its menu with Menu. Press and ClickOn each
 * send one input and advance one frame. The checks cover slot counts, texts and colours, turret
 * damage and indicators, the group list and camera focus. They also cover people let out of a
 * destroyed turret and crystal pickups from a sold one.
 */
using UnityEngine;
using Xunit;

public class SlottingTests
{
    // A Quad Cannon placed by the player at tile (x, 3) and built.
    static Turret Built(int x)
    {
        // Turret id 0 is placed, and the Find below expects the result to be named Quad Cannon.
        Assert.True(Level.PlaceTurret(0, Level.Tile(x, 3)));
        var turret = (Turret)GameObject.Find("Quad Cannon").GetComponent(typeof(Turret));
        // Runs 1 s at a time until construction ends, stopping after 10 passes so a build that
        // never ends cannot loop forever; the turret is returned either way.
        for (int s = 0; s < 10 && turret.underConstruction; s++)
        {
            Host.Run(1);
        }
        return turret;
    }

    static SlottingMenu Menu(Turret turret)
    {
        return (SlottingMenu)turret.GetComponentInChildren(typeof(SlottingMenu));
    }

    static void Press(string pad)
    {
        Host.PressPad(pad);
        Host.Step();
    }

    static void ClickOn(Component thing)
    {
        // The pointer is moved onto the object's position before the left button is pressed.
        Level.PointAt(thing.transform.position);
        Host.PressMouse(0);
        Host.Step();
    }

    [Fact]
    public void ACivilianIsSlottedIntoATurretAndEjected()
    {
        PeopleTests.Scene();
        People brian = PeopleTests.Person("Brian");
        Turret turret = Built(5);
        SlottingMenu menu = Menu(turret);
        ClickOn(turret);
        Assert.True(menu.mainTab.activeInHierarchy);
        // With slot 0 empty, clicking its button seats the next civilian. The group empties,
        // damage rises from 0.5 to 0.55 (a tenth more for one person) and the first indicator
        // lights.
        Host.Click(menu.uiButtons[0]);
        Assert.Equal(1, menu.NumberOfPeopleSlotted());
        Assert.Equal("Remove", menu.slotTexts[0].text);
        Assert.Empty(PeopleController.livePeopleInGroup);
        Assert.Equal(0.55f, turret.damage, 4);
        Assert.True(turret.peopleIndicator1.enabled);
        // After 2 s, Brian's own object is switched off while he sits in the turret.
        Host.Run(2);
        Assert.False(brian.gameObject.activeInHierarchy);

        // A second click on the same button ejects him, and the slot text goes back to Add.
        Host.Click(menu.uiButtons[0]);
        Assert.True(brian.gameObject.activeInHierarchy);
        Assert.Equal(new[] { brian.gameObject }, PeopleController.livePeopleInGroup);
        Assert.Equal(0, menu.NumberOfPeopleSlotted());
        Assert.Equal("Add", menu.slotTexts[0].text);
        Assert.Equal(0.5f, turret.damage, 4);
        // Clicking on the civilian rather than the turret closes the menu.
        ClickOn(brian);
        Assert.False(menu.mainTab.activeInHierarchy);
    }

    // Too far (over 15) from the turret, or with terrain in between, the next civilian stays in the group: the slot
    // flashes red and the camera goes to look at him.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ACivilianTooFarOrBehindTerrainIsNotSlotted(bool terrain)
    {
        PeopleTests.Scene();
        Turret turret = Built(6);
        // The rock is a collider on the Terrain layer at tile (4, 3), on the turret's row two
        // tiles away, so it can block the line between them.
        if (terrain)
        {
            var rock = new GameObject("Rock");
            rock.layer = Level.Layer("Terrain");
            rock.transform.position = Level.Tile(4, 3);
            rock.AddComponent(typeof(BoxCollider));
        }
        else
        {
            // Without the rock, the Commander walks left and takes the group beyond the 15 limit.
            Level.Walk(Vector3.left, 2);
        }
        SlottingMenu menu = Menu(turret);
        turret.ShowSlottingMenu();
        // Slot 2 is used, so its sprite is the one checked for red.
        Host.Click(menu.uiButtons[2]);
        Assert.Equal(0, menu.NumberOfPeopleSlotted());
        Assert.Equal(Color.red, menu.slotSprites[2].color);
        Assert.Equal(PeopleTests.Person("Brian").transform.position.x, Camera.main.GetComponent<MoveCamera>().focusTarget.x);
        Assert.Single(PeopleController.livePeopleInGroup);
    }

    // The pad: A by the turret opens its menu, the D-pad fills it from the group and empties it, B closes it; a turret
    // destroyed lets its people out, frightened.
    [Fact]
    public void ThePadFillsAndEmptiesTheSlotsAndADestroyedTurretLetsItsPeopleOut()
    {
        PeopleTests.Scene();
        Turret turret = Built(3);
        SlottingMenu menu = Menu(turret);
        // gamepadMode is a static read elsewhere, so it is turned on only for the pad presses and
        // off again before the checks.
        InputUtility.gamepadMode = true;
        Press("Action1");
        Assert.True(menu.showSlottingMenu);
        Press("DPadUp");
        Assert.Equal(1, menu.NumberOfPeopleSlotted());
        Press("DPadDown");
        Assert.Equal(0, menu.NumberOfPeopleSlotted());
        Assert.Equal("Add", menu.slotTexts[0].text);
        // DPadLeft fills the slot again and Action2 closes the menu; after 2 s, slot 0 shows
        // Remove for the person seated.
        Press("DPadLeft");
        Press("Action2");
        InputUtility.gamepadMode = false;
        Assert.False(menu.showSlottingMenu);
        Host.Run(2);
        Assert.Equal("Remove", menu.slotTexts[0].text);
        // Kill empties the slots. Brian returns to the group and, frightened, is more than 4 from
        // the turret 1 s later.
        turret.Kill();
        Assert.Equal("Add", menu.slotTexts[0].text);
        People brian = PeopleTests.Person("Brian");
        Assert.True(brian.isInCommanderGroup);
        Assert.Single(PeopleController.livePeopleInGroup);
        Host.Run(1);
        Assert.True(Vector3.Distance(brian.transform.position, turret.transform.position) > 4);
    }

    // Each of the pad's fills seats Brian, then stops at Edna, too far: Brian's boost is in the turret's stats.
    [Theory]
    [InlineData("DPadUp"), InlineData("DPadLeft"), InlineData("DPadRight")]
    public void AFillThatStopsAtACivilianTooFarStillCountsThoseSeated(string pad)
    {
        PeopleTests.Scene();
        Turret turret = Built(3);
        SlottingMenu menu = Menu(turret);
        // Rallying Edna adds a second civilian to the group, and she is the one each fill stops
        // at.
        PeopleTests.Person("Edna").CommanderRally();
        InputUtility.gamepadMode = true;
        Press("Action1");
        Press(pad);
        Assert.Equal(1, menu.NumberOfPeopleSlotted());
        // 0.55 is the base 0.5 raised by Brian alone, so stopping at Edna keeps his boost.
        Assert.Equal(0.55f, turret.damage, 4);
        Assert.True(turret.peopleIndicator1.enabled);
    }

    [Fact]
    public void SellingATurretPaysBackCrystalPickupsThatAreCollected()
    {
        Commander c = PeopleTests.Scene();
        Turret turret = Built(5);
        SlottingMenu menu = Menu(turret);
        turret.ShowSlottingMenu();
        // Button 1 seats Brian before the sale, so the sale must hand him back to the group.
        Host.Click(menu.uiButtons[1]);
        Host.Click(menu.sellButton);
        Assert.False(turret.gameObject.activeInHierarchy);
        Assert.Single(PeopleController.livePeopleInGroup);
        Assert.Equal(3, PickupController.crystals.Count);
        Host.Run(0.5f);
        // way runs from the Commander to the first crystal, and the test takes way.magnitude / 3 +
        // 0.5 as long enough a walk to reach it.
        Vector3 way = PickupController.crystals[0].transform.position - c.transform.position;
        Level.Walk(way.normalized, way.magnitude / 3 + 0.5f);
        Assert.True(PickupController.crystals.Count < 3);
        // Each uncollected crystal is worth 25, so with n left the resources are 425 - 25n; for
        // example, two left gives 375.
        Assert.Equal(425 - 25 * PickupController.crystals.Count, GameController.main.resources);
        // CollectAll takes the rest, bringing the total to 425.
        PickupController.main.CollectAll();
        Assert.Empty(PickupController.crystals);
        Assert.Equal(425, GameController.main.resources);
    }
}
