/*
 * Tests the evacuation ending and the kill trigger on top of PeopleTests.Scene, which can take
 * callbacks to place the HQ and extra scene parts. EvacHQ builds the evac HQ by hand, with Part
 * placing children at local offsets, then hangs the count-down under the HUD anchor, which must
 * already exist and be active under MainCamera. The evac test counts down the ship's arrival,
 * walks the Commander onto the pad, waits for people to board and takes off, checking who counts
 * as saved; the kill test drops a kinematic trigger over tile (3, 2) and checks what dies.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Level;

public class EvacTests
{
    /// <summary>
    /// Makes a child of parent at local (x, 0, z).
    /// </summary>
    static GameObject Part(GameObject parent, string name, float x, float z)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, 0, z);
        return go;
    }

    // The evac HQ at tile (2, 0): the ship off the map; its landing spot and the pad (a trigger) at tile (2, 2), just
    // below the Commander; the take-off prompt and the people icons hidden; the count-down on the HUD.
    static EvacHQ EvacHQ()
    {
        var go = new GameObject("HQ");
        // Kept inactive while its fields are wired, then activated once they are all set.
        go.SetActive(false);
        go.transform.position = Level.Tile(2, 0);
        go.tag = "HQ";
        Add<BoxCollider>(go).size = new Vector3(6, 2, 6);
        var hq = Add<EvacHQ>(go);
        hq.spriteTransform = Part(go, "Sprite", 0, 0).transform;
        hq.buildingSprite = Add<tk2dSprite>(hq.spriteTransform.gameObject);
        hq.buildingBase = Part(go, "Base", 0, 0);
        hq.destroyedBase = Part(go, "Destroyed", 0, 0);
        // The ship starts at local (-30, 20), off the map, and ends on the landing spot.
        hq.ship = Part(go, "Ship", -30, 20);
        Add<tk2dSprite>(hq.ship);
        Add<tk2dSpriteAnimator>(hq.ship);
        Host.LoopClips("idle");
        hq.landingSpot = Part(go, "Landing Spot", 0, 6.4f).transform;
        // The pad sits on the landing spot, 6.4 units along z from the HQ, as a 4 by 2 by 4
        // trigger.
        GameObject pad = Part(go, "Landing Pad", 0, 6.4f);
        var box = Add<BoxCollider>(pad);
        box.isTrigger = true;
        box.size = new Vector3(4, 2, 4);
        hq.padTrigger = Add<LandingpadTrigger>(pad);
        hq.takeOffPrompt = Part(go, "Prompt", 0, 0);
        hq.peopleIcons = new[] { Part(go, "Icon 1", 0, 0), Part(go, "Icon 2", 0, 0) };
        foreach (GameObject hidden in new[] { hq.takeOffPrompt, hq.peopleIcons[0], hq.peopleIcons[1] })
        {
            hidden.SetActive(false);
        }
        go.SetActive(true);
        // Found by path, so the camera's HUD anchor must exist and be active before this runs, or
        // Part gets no parent to attach to.
        GameObject hud = GameObject.Find("MainCamera/HUDCamera/HUD/Anchor (UpperRight)");
        var timer = Add<EvacTimer>(Part(hud, "Evac Timer", 0, 0));
        timer.text = Add<tk2dTextMesh>(Part(timer.gameObject, "Text", 0, 0));
        timer.text2 = Add<tk2dTextMesh>(Part(timer.gameObject, "Shadow", 0, 0));
        timer.shipAnim = Add<tk2dSpriteAnimator>(Part(timer.gameObject, "Ship", 0, 0));
        return hq;
    }

    // Ada, saved in an earlier zone, is back to be evacuated too; Kim was not saved there.
    [Fact]
    public void TheShipLandsOnTimeTheGroupOnThePadBoardsAndTheTakeOffShowsTheEvacResults()
    {
        EvacHQ hq = null;
        ResultsScreen results = null;
        PeopleTests.Scene(() => hq = EvacHQ(), () =>
        {
            results = Level.ResultsScreen(2);
            // Ada is marked saved from an earlier zone; Kim has no such mark, so only Ada is
            // spawned and Kim is never found.
            MyPlayerPrefs.SetInt("Ada", 1);
            var go = new GameObject("Rescued People");
            go.SetActive(false);
            Add<RescuedPeopleController>(go).rescuedPeople = new[] { Level.Civilian("Ada", Level.Tile(3, 4)).gameObject,
                Level.Civilian("Kim", Level.Tile(1, 4)).gameObject };
            go.SetActive(true);
        });
        Assert.Null(GameObject.Find("Kim"));
        // An 8 second arrival: two seconds in the timer reads 00:05.98, and by 8.2 s it reads zero
        // with the ship on its landing spot.
        hq.StartCoroutine(hq.PlayShipEnter(8));
        Host.Run(2);
        Assert.Equal("00:05.98", EvacTimer.main.text.text);
        Host.Run(6.2f);
        Assert.Equal("00:00.00", EvacTimer.main.text2.text);
        Assert.True(hq.shipArrived);
        Assert.Equal(hq.landingSpot.position, hq.ship.transform.position);
        // Pressing the action button while the Commander is off the pad does not take off.
        Host.PressPad("Action1");
        Host.Run(0.5f);
        Assert.False(GameController.gameOver);

        // Walking back 1.6 units puts the Commander on the pad, which shows the take-off prompt;
        // three seconds later Ada and Brian have boarded and the second icon shows.
        Level.Walk(Vector3.back, 1.6f);
        Assert.True(hq.padTrigger.triggered);
        Assert.True(hq.takeOffPrompt.activeInHierarchy);
        Host.Run(3);
        Assert.Equal(2, hq.savedPeople);
        Assert.Equal(new[] { "Ada", "Brian" }, PeopleController.peopleEvaced.ConvertAll(p => p.name).OrderBy(n => n));
        Assert.True(hq.peopleIcons[1].activeInHierarchy);
        // This press, on the pad, takes off at once: the game ends and the Commander is gone, and
        // the results appear between 4.8 and 5.3 s later.
        Host.PressPad("Action1");
        Host.Step();
        Assert.True(GameController.gameOver);
        Assert.False(Commander.main.gameObject.activeInHierarchy);
        Host.Run(4.8f);
        Assert.False(results.screen1.gameObject.activeInHierarchy);
        Host.Run(0.5f);
        Assert.True(results.screen1.gameObject.activeInHierarchy);
        Assert.Equal(new[] { "Brian" }, PeopleController.peopleSaved.ConvertAll(p => p.name)); // Ada was saved before
        // Ada was saved before, so only Brian counts as newly saved, 1 of the 2 evacuated.
        Assert.Equal((1, 2), (results.peopleSaved, results.totalPeople));
    }

    // What falls into a kill trigger (a moving body: kinematic) dies: people, the Commander, the HQ, a monster.
    [Fact]
    public void AKillTriggerKillsPeopleTheCommanderBuildingsAndMonsters()
    {
        Commander c = PeopleTests.Scene();
        GameObject monster = MonsterController.SpawnMonster(Level.Monster("RedBall1", 2, 1, null), Level.Tile(3, 2));
        Host.Step();
        var trigger = new GameObject("Train");
        trigger.transform.position = Level.Tile(3, 2);
        // A kinematic body lets the trigger report overlaps with the colliders it is dropped over.
        Add<Rigidbody>(trigger).isKinematic = true;
        var box = Add<BoxCollider>(trigger);
        box.isTrigger = true;
        // 16 by 10 units around tile (3, 2); as the asserts show, the Commander, Brian, the
        // monster and the HQ fall within it and Edna does not.
        box.size = new Vector3(16, 2, 10);
        Add<KillTrigger>(trigger);
        Host.Step();
        Host.Step();
        Assert.False(c.gameObject.activeInHierarchy);
        Assert.Equal(new[] { "Brian" }, PeopleController.deadPeople.ConvertAll(p => p.name));
        Assert.False(((Monster)monster.GetComponent(typeof(Monster))).isAlive);
        // The HQ counts as killed once its collider is disabled.
        Assert.False(GameObject.Find("HQ").GetComponent<Collider>().enabled);
        Assert.True(GameObject.Find("Edna").activeInHierarchy);
    }
}
