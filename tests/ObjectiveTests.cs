/*
 * Exercises each kind of objective under the objectives panel. Panel builds the camera, HUD anchor
 * and panel, Objective<T> hangs each objective with its text mesh under the panel, and only then
 * is the panel switched on. Each test begins with Host.Reset, because counters such as
 * ObjectivesController.totalMissions and missionsComplete are static. Tests drive frames with
 * Host.Step or Host.Run and read progress back from the objective's tk2dTextMesh text. Helpers
 * such as Game, MakeHQ, Place and Kaiju build just the scene objects a given objective reads.
 */
using System;
using UnityEngine;
using Xunit;
using static Level;
using static TestLevel;

public class ObjectiveTests
{
    // The main camera with the HUD anchor the panel moves under, and the objectives panel, left inactive
    // so that the objectives can be added under it (Objective<T>) before it is switched on.
    static ObjectivesController Panel()
    {
        var cam = new GameObject("MainCamera");
        cam.tag = "MainCamera";
        Add<Camera>(cam);
        // The nesting gives the path MainCamera/HUDCamera/HUD/Anchor (UpperRight). The first test
        // finds the anchor by that path and expects the active panel to have been reparented under
        // it.
        Child(Child(Child(cam, "HUDCamera"), "HUD"), "Anchor (UpperRight)");
        var go = Off("Objectives");
        var panel = Add<ObjectivesController>(go);
        // While the panel is slid out, the first test expects this arrow's localScale.y to be
        // flipped to -1.
        panel.buttonArrow = Child(go, "Arrow").transform;
        panel.buttonUI = Add<tk2dUIItem>(Child(go, "Button"));
        // Hover is switched on because the first test slides the panel out and back with
        // Host.Hover on this button.
        panel.buttonUI.isHoverEnabled = true;
        return panel;
    }

    static T Objective<T>(ObjectivesController panel) where T : Objective
    {
        // The child is named after the objective's type, for example "ObjectiveDestroyObjects".
        var go = Child(panel.gameObject, typeof(T).Name);
        Add<tk2dTextMesh>(go);
        return Add<T>(go);
    }

    static string Text(Objective o)
    {
        // Progress is read from the text the objective writes, such as "1/2", "250 / 1000" or
        // "90%", so the exact format is part of what the tests check.
        return o.GetComponent<tk2dTextMesh>().text;
    }

    // A crystal chunk the objectives scatter as a reward; counted by its tag.
    static GameObject Chunk()
    {
        var chunk = Host.Prefab("CrystalChunk");
        // The tag lets the tests count the scattered chunks with FindGameObjectsWithTag("Pickup").
        chunk.tag = "Pickup";
        return chunk;
    }

    [Fact]
    public void ThePanelGathersTheObjectivesCountsTheCompleteOnesAndSlidesOutOnProgress()
    {
        Host.Reset();
        var panel = Panel();
        var crates = new[] { new GameObject("Crate"), new GameObject("Crate") };
        var destroy = Objective<ObjectiveDestroyObjects>(panel);
        // Two crates with a target of 2; the objective counts a crate once that crate is
        // deactivated further down.
        destroy.objects = crates;
        destroy.target = 2;
        // A second objective with no setup: it raises totalMissions to 2 but stays incomplete, so
        // missionsComplete later reaches only 1.
        Objective<ObjectiveCollectSP>(panel);
        panel.gameObject.SetActive(true);
        Host.Run(0.5f);
        Assert.Equal(2, ObjectivesController.totalMissions);
        Assert.Same(GameObject.Find("MainCamera/HUDCamera/HUD/Anchor (UpperRight)").transform, panel.transform.parent);
        // Half a second with no progress leaves the panel at x 0.
        Assert.Equal(0f, panel.transform.localPosition.x);

        // With one crate down, after a second the text reads "1/2", the panel has slid to x -7.12
        // and the arrow is flipped. Two seconds later the panel is back at 0, and missionsComplete
        // is still 0 because the objective is not yet complete.
        crates[0].SetActive(false);
        Host.Run(1f);
        Assert.Equal("1/2", Text(destroy));
        Assert.Equal(-7.12f, panel.transform.localPosition.x, 1);
        Assert.Equal(-1f, panel.buttonArrow.localScale.y);
        Host.Run(2f);
        Assert.Equal(0f, panel.transform.localPosition.x, 1);
        Assert.Equal(0, ObjectivesController.missionsComplete);

        // The second crate completes the objective, and the completed count becomes 1 of 2.
        crates[1].SetActive(false);
        Host.Run(3f);
        Assert.Equal("2/2", Text(destroy));
        Assert.True(destroy.complete);
        Assert.Equal(1, ObjectivesController.missionsComplete);

        // Hovering the button slides the panel out just as progress does; leaving the button
        // brings it back within a second.
        Host.Hover(panel.buttonUI, true);
        Host.Run(1f);
        Assert.Equal(-7.12f, panel.transform.localPosition.x, 1);
        Host.Hover(panel.buttonUI, false);
        Host.Run(1f);
        Assert.Equal(0f, panel.transform.localPosition.x, 1);
    }

    static GameObject Spot(string name, float x)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, 0, 0);
        return go;
    }

    [Fact]
    public void CollectItemsCountsEveryItemTheCommanderReachesThenScattersCrystals()
    {
        Host.Reset();
        var panel = Panel();
        var player = new GameObject("Commander").transform;
        var collect = Objective<ObjectiveCollectItems>(panel);
        collect.player = player;
        collect.target = 2;
        // Items sit at x 10 and x 20. The steps below reach the second item first, so the order
        // does not matter for this objective.
        collect.items = new[] { Spot("Doll", 10), Spot("Doll", 20) };
        collect.collectSound = Add<AudioSource>(collect.gameObject);
        collect.crystalChunk = Chunk();
        panel.gameObject.SetActive(true);
        Host.Step();
        Assert.Equal("0/2", Text(collect));

        // At 21.8 the player is 1.8 from the item at 20, which does not count. At 21.5 the gap is
        // 1.5, which does count, so the pickup reach lies between those two distances.
        player.position = new Vector3(21.8f, 0, 0);
        Host.Step();
        Assert.Equal("0/2", Text(collect));
        player.position = new Vector3(21.5f, 0, 0);
        Host.Step();
        Assert.Equal("1/2", Text(collect));
        Assert.False(collect.items[1].activeInHierarchy);
        // After the first pickup, the collected item is switched off and the collect sound's pitch
        // is expected to be 1.02.
        Assert.Equal(1.02f, collect.collectSound.pitch, 4);

        // (10, 0, 1) is 1 from the first item along z, so the distance is measured in 3D and not
        // along x alone. With both items taken, the objective completes and ten Pickup-tagged
        // objects are expected.
        player.position = new Vector3(10, 0, 1);
        Host.Step();
        Assert.Equal("2/2", Text(collect));
        Assert.True(collect.complete);
        Assert.Equal(10, GameObject.FindGameObjectsWithTag("Pickup").Length);
    }

    [Fact]
    public void RussianDollsCountOnlyTheNextDollInTurn()
    {
        Host.Reset();
        var panel = Panel();
        var player = new GameObject("Commander").transform;
        var dolls = Objective<ObjectiveRussianDolls>(panel);
        dolls.player = player;
        dolls.target = 2;
        dolls.dolls = new[] { Spot("Doll", 10), Spot("Doll", 20) };
        dolls.collectSound = Add<AudioSource>(dolls.gameObject);
        dolls.crystalChunk = Chunk();
        panel.gameObject.SetActive(true);

        // The player stands on the second doll first. Two frames there leave the count at 0 and
        // that doll active, because only the next doll in turn counts.
        player.position = new Vector3(20, 0, 0);
        Host.Step();
        Host.Step();
        Assert.Equal("0/2", Text(dolls));
        Assert.True(dolls.dolls[1].activeInHierarchy);
        // The first doll now counts (1/2), and after it the second doll completes the objective.
        player.position = new Vector3(10, 0, 0);
        Host.Step();
        Assert.Equal("1/2", Text(dolls));
        player.position = new Vector3(20, 0, 0);
        Host.Step();
        Assert.True(dolls.complete);
        Assert.Equal("2/2", Text(dolls));
        Assert.Equal(10, GameObject.FindGameObjectsWithTag("Pickup").Length);
    }

    [Fact]
    public void PentagramsLightInTurnAndAWrongOneLosesTheProgress()
    {
        Host.Reset();
        var panel = Panel();
        var player = new GameObject("Commander").transform;
        var pentagram = Objective<ObjectivePentagram>(panel);
        pentagram.player = player;
        pentagram.target = 3;
        // Each Off spot shares its position with an On spot, and every On spot starts inactive, so
        // lighting a pentagram swaps which of the pair is active.
        pentagram.pentagramsOff = new[] { Spot("Off", 10), Spot("Off", 20), Spot("Off", 30) };
        pentagram.pentagramsOn = new[] { Spot("On", 10), Spot("On", 20), Spot("On", 30) };
        foreach (var on in pentagram.pentagramsOn)
        {
            on.SetActive(false);
        }
        pentagram.collectSound = Add<AudioSource>(pentagram.gameObject);
        pentagram.crystalChunk = Chunk();
        panel.gameObject.SetActive(true);

        // The first pentagram in turn gives "1/3", shows its On marker and hides its Off marker.
        player.position = new Vector3(10, 0, 0);
        Host.Step();
        Host.Step();
        Assert.Equal("1/3", Text(pentagram));
        Assert.True(pentagram.pentagramsOn[0].activeInHierarchy);
        Assert.False(pentagram.pentagramsOff[0].activeInHierarchy);
        // Jumping to the third pentagram out of turn resets progress to 0/3. It also relights the
        // first Off marker, hides the first On marker and returns the sound's pitch to 1.
        player.position = new Vector3(30, 0, 0);
        Host.Step();
        Assert.Equal("0/3", Text(pentagram));
        Assert.True(pentagram.pentagramsOff[0].activeInHierarchy);
        Assert.False(pentagram.pentagramsOn[0].activeInHierarchy);
        Assert.Equal(1f, pentagram.collectSound.pitch);

        // Visited in order, the three pentagrams complete the objective, and eighteen
        // Pickup-tagged objects are expected.
        foreach (float x in new[] { 10f, 20f, 30f })
        {
            player.position = new Vector3(x, 0, 0);
            Host.Step();
        }
        Assert.True(pentagram.complete);
        Assert.Equal("3/3", Text(pentagram));
        Assert.Equal(18, GameObject.FindGameObjectsWithTag("Pickup").Length);
    }

    [Fact]
    public void CollectSPCountsTheSciencePointsGainedSinceTheLevelBegan()
    {
        Host.Reset();
        // The 50 points held before the panel starts become the baseline: the text reads "0/200",
        // which shows the target is 200.
        MyPlayerPrefs.SetInt("sciencePoints", 50);
        var panel = Panel();
        var sp = Objective<ObjectiveCollectSP>(panel);
        panel.gameObject.SetActive(true);
        Host.Run(0.5f);
        Assert.Equal("0/200", Text(sp));
        Assert.Equal(0f, panel.transform.localPosition.x);

        // 200 - 50 = 150 points gained gives "150/200". At 260 the gain is 210, but the text is
        // capped at "200/200" and the objective completes.
        MyPlayerPrefs.SetInt("sciencePoints", 200);
        Host.Step();
        Assert.Equal("150/200", Text(sp));
        Assert.False(sp.complete);
        MyPlayerPrefs.SetInt("sciencePoints", 260);
        Host.Step();
        Assert.Equal("200/200", Text(sp));
        Assert.True(sp.complete);
    }

    // The GameController with the HUD objects its Awake looks up under the main camera.
    static GameController Game(int resources)
    {
        // GameObject.Find needs the HUD that Panel builds, so Game is called after Panel.
        var hud = GameObject.Find("MainCamera/HUDCamera/HUD");
        Add<tk2dTextMesh>(Child(Child(Child(hud, "Anchor (UpperLeft)"), "Resources"), "Resources Text"));
        Child(Child(Child(GameObject.Find("MainCamera"), "Unblured HUDCamera"), "Anchor (MiddleCenter)"), "Pause Screen");
        // The object stays inactive until its fields are set. Unity runs Awake only on activation,
        // so resources and rangeIndicator are already in place when Awake runs.
        var go = Off("GameController");
        go.tag = "GameController";
        var game = Add<GameController>(go);
        game.resources = resources;
        game.rangeIndicator = new GameObject("RangeIndicator");
        Add<tk2dSprite>(game.rangeIndicator);
        go.SetActive(true);
        return game;
    }

    [Fact]
    public void CrystalIsCompleteOnceTheCrystalsInHandReachTheTarget()
    {
        Host.Reset();
        var panel = Panel();
        Game(250);
        var crystal = Objective<ObjectiveCrystal>(panel);
        panel.gameObject.SetActive(true);
        Host.Step();
        Host.Step();
        // The 250 resources passed to Game show as "250 / 1000". After AddResources(800) the text
        // is capped at "1000 / 1000" rather than showing 1050.
        Assert.Equal("250 / 1000", Text(crystal));
        GameController.AddResources(800);
        Host.Step();
        Assert.Equal("1000 / 1000", Text(crystal));
        Assert.True(crystal.complete);
    }

    [Fact]
    public void PeopleIsCompleteWhileEveryCivilianOfTheLevelHasBeenRallied()
    {
        Host.Reset();
        // PeopleController and the three People-tagged civilians exist before the panel starts,
        // and the objective's total of 3 matches them.
        Add<PeopleController>(new GameObject("PeopleController"));
        var people = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            people[i] = new GameObject("Civilian" + i);
            people[i].tag = "People";
        }
        var panel = Panel();
        var objective = Objective<ObjectivePeople>(panel);
        panel.gameObject.SetActive(true);
        Host.Step();
        Assert.Equal("0/3", Text(objective));
        // Rallying two civilians gives "2/3" and leaves the objective incomplete; the third rally
        // completes it.
        PeopleController.Rally(people[0]);
        PeopleController.Rally(people[1]);
        Host.Step();
        Assert.Equal("2/3", Text(objective));
        Assert.False(objective.complete);
        PeopleController.Rally(people[2]);
        Host.Step();
        Assert.Equal("3/3", Text(objective));
        Assert.True(objective.complete);
    }

    // The HQ (or the evac HQ) as the scene holds it: collider, sprite, and the Commander its Start looks for.
    static T MakeHQ<T>() where T : HQ
    {
        var go = Off("HQ");
        go.tag = "HQ";
        Add<BoxCollider>(go);
        var sprite = Child(go, "Sprite");
        Add<tk2dSprite>(sprite);
        Add<Renderer>(sprite);
        var hq = Add<T>(go);
        hq.spriteTransform = sprite.transform;
        // Only the evac HQ gets the tagged Commander and the ship with its sprite and animator.
        if (hq is EvacHQ evac)
        {
            new GameObject("Commander").tag = "Commander";
            evac.ship = Child(go, "Ship");
            Add<tk2dSprite>(evac.ship);
            Add<tk2dSpriteAnimator>(evac.ship);
        }
        // The HQ is activated last, so its Awake and Start see spriteTransform and, for the evac
        // HQ, the ship.
        go.SetActive(true);
        return hq;
    }

    [Fact]
    public void EvacCountsTheEvacueesAgainstThisLevelsPeopleAndThoseBroughtFromEarlierZones()
    {
        Host.Reset();
        // Dave's pref is set and Sofia's is not. Dave is also tagged People alongside two
        // civilians, and the expected total is 3.
        MyPlayerPrefs.SetInt("Dave", 1);
        var zone = Off("RescuedPeople");
        var rescued = Add<RescuedPeopleController>(zone);
        rescued.rescuedPeople = new[] { new GameObject("Dave"), new GameObject("Sofia") };
        zone.SetActive(true);
        Add<PeopleController>(new GameObject("PeopleController"));
        foreach (var person in new[] { rescued.rescuedPeople[0], new GameObject("Civilian"), new GameObject("Civilian") })
        {
            person.tag = "People";
        }
        var hq = MakeHQ<EvacHQ>();
        var panel = Panel();
        var evac = Objective<ObjectiveEvac>(panel);
        evac.rescuedPeopleCon = rescued;
        evac.evacHQ = hq;
        panel.gameObject.SetActive(true);
        Host.Step();
        Assert.Equal("0/3", Text(evac));

        // Each EvacPerson call adds one evacuee: two calls give "2/3", and a third completes the
        // objective.
        hq.EvacPerson();
        hq.EvacPerson();
        Host.Step();
        Assert.Equal("2/3", Text(evac));
        Assert.False(evac.complete);
        hq.EvacPerson();
        Host.Step();
        Assert.Equal("3/3", Text(evac));
        Assert.True(evac.complete);
    }

    [Fact]
    public void HQHealthHoldsOnlyAtFullHealthAndShowsThePanelOnTheFirstHitOnly()
    {
        Host.Reset();
        var hq = MakeHQ<HQ>();
        var panel = Panel();
        var objective = Objective<ObjectiveHQHealth>(panel);
        objective.building = hq;
        panel.gameObject.SetActive(true);
        // An undamaged HQ reads "100%" and already counts as complete, so this objective holds a
        // state instead of waiting for one.
        Host.Step();
        Host.Step();
        Assert.Equal("100%", Text(objective));
        Assert.True(objective.complete);

        // Each Damage(1f) here takes ten points off. The first hit turns the text red and slides
        // the panel out.
        hq.Damage(1f);
        Host.Run(1f);
        Assert.Equal("90%", Text(objective));
        Assert.False(objective.complete);
        Assert.Equal(Color.red, objective.GetComponent<tk2dTextMesh>().color);
        Assert.Equal(-7.12f, panel.transform.localPosition.x, 1);
        // After three quiet seconds the panel is home again. The second hit lowers the text to
        // "80%" but leaves the panel at x 0, because only the first hit shows it.
        Host.Run(3f);
        hq.Damage(1f);
        Host.Run(1f);
        Assert.Equal("80%", Text(objective));
        Assert.Equal(0f, panel.transform.localPosition.x, 1);
    }

    [Fact]
    public void WasteCleanUpCountsTheWasteItsCleanerWalksOver()
    {
        Host.Reset();
        var person = new GameObject("Cleaner");
        // Unity raises trigger events only when one side of the contact has a Rigidbody, so the
        // cleaner carries one next to its collider while the waste colliders are triggers.
        Add<Rigidbody>(person);
        Add<SphereCollider>(person);
        var cleaner = Add<WasteCleanUpPeople>(person);
        foreach (float x in new[] { 10f, 20f })
        {
            var waste = Spot("Waste", x);
            waste.tag = "Waste";
            Add<BoxCollider>(waste).isTrigger = true;
        }
        var panel = Panel();
        var objective = Objective<ObjectiveWasteCleanUp>(panel);
        objective.cleanUPPerson = cleaner;
        objective.target = 2;
        panel.gameObject.SetActive(true);
        Host.Step();
        Assert.Equal("0/2", Text(objective));

        person.transform.position = new Vector3(10, 0, 0);
        Host.Run(0.1f);
        // A tenth of a second standing on the first waste counts it and leaves a single
        // Waste-tagged object.
        Assert.Equal("1/2", Text(objective));
        Assert.Single(GameObject.FindGameObjectsWithTag("Waste"));
        person.transform.position = new Vector3(20, 0, 0);
        Host.Run(0.1f);
        Assert.Equal("2/2", Text(objective));
        Assert.True(objective.complete);
    }

    // A building as TurretManager places it: from its prefab through CacheManager, so named as the table names it.
    static PlayerMadeBuilding Place(string name)
    {
        var prefab = Host.Prefab(name);
        prefab.tag = "Player";
        var sprite = Host.Prefab("Sprite");
        sprite.transform.parent = prefab.transform;
        Add<PlayerMadeBuilding>(prefab).spriteTransform = sprite.transform;
        return CacheManager.Instantiate(prefab, Vector3.zero, Quaternion.identity).GetComponent<PlayerMadeBuilding>();
    }

    [Fact]
    public void BuildTurretCountsTheFinishedBuildingsOfItsTurret()
    {
        Host.Reset();
        // The repair smoke prefab is registered before any building is placed.
        var smoke = Host.Prefab("RepairSmoke");
        Add<ParticleSystem>(smoke);
        Host.RegisterPrefab("Particles/RepairSmoke", smoke);
        var panel = Panel();
        var objective = Objective<ObjectiveBuildTurret>(panel);
        panel.gameObject.SetActive(true);
        Host.Step();
        // With no target set, the objective shows a target of 2.
        Assert.Equal("0/2", Text(objective));

        // Two Quad Acid buildings and one Quad Cannon are placed. The cannon is never counted, and
        // the second Quad Acid counts only once underConstruction is cleared.
        Place("Quad Acid");
        Place("Quad Cannon");
        var building = Place("Quad Acid");
        building.underConstruction = true;
        Host.Step();
        Assert.Equal("1/2", Text(objective));
        building.underConstruction = false;
        Host.Step();
        Assert.Equal("2/2", Text(objective));
        Assert.True(objective.complete);
    }

    // A kaiju prefab as the spawner's waves hold it: sprite and animator, rigidbody, its particle effects.
    static GameObject Kaiju(Type type, string name)
    {
        var prefab = Host.Prefab(name);
        prefab.tag = "Monster";
        Add<Rigidbody>(prefab);
        Add<AudioSource>(prefab);
        var body = Host.Prefab("Sprite");
        body.transform.parent = prefab.transform;
        Add<tk2dSprite>(body);
        Add<tk2dSpriteAnimator>(body);
        var burn = Host.Prefab("Burn");
        burn.transform.parent = prefab.transform;
        // AddComponent(type) lets one helper build a plain Monster or any boss class. The
        // maxHealth of 50 is below the 60 damage dealt in the test.
        var monster = (Monster)prefab.AddComponent(type);
        monster.burnEffect = Add<ParticleSystem>(burn);
        monster.acidEffect = Host.Prefab("AcidEffect");
        Add<ParticleSystem>(monster.acidEffect);
        monster.shieldBreakEffect = Host.Prefab("ShieldBreak");
        monster.monsterID = name;
        monster.maxHealth = 50;
        return prefab;
    }

    [Theory]
    [InlineData(typeof(ObjectiveBossKill), typeof(BossZilla), "Boss Zilla")]
    [InlineData(typeof(ObjectiveBossSwampyKill), typeof(BossSwampy), "Swampy")]
    [InlineData(typeof(ObjectiveBossInsectoidKill), typeof(BossZilla), "Insectoid")]
    [InlineData(typeof(ObjectiveDevilBird), typeof(DevilBird), "DevilBird")]
    public void ABossObjectiveIsCompleteWhenItsBossIsKilled(Type kind, Type boss, string name)
    {
        Host.Reset();
        Add<Achievements>(new GameObject("Achievements"));
        Add<MonsterController>(new GameObject("MonsterController"));
        var panel = Panel();
        var objective = (Objective)Child(panel.gameObject, kind.Name).AddComponent(kind);
        Add<tk2dTextMesh>(objective.gameObject);
        // Louse is spawned alongside the boss as an ordinary monster. With both alive the
        // objective stays incomplete, so the presence of another monster does not complete it.
        var other = Kaiju(typeof(Monster), "Louse");
        panel.gameObject.SetActive(true);
        Host.Step();
        MonsterController.SpawnMonster(other, new Vector3(5, 0, 5));
        var monster = MonsterController.SpawnMonster(Kaiju(boss, name), new Vector3(10, 0, 10)).GetComponent<Monster>();
        Host.Run(1f);
        Assert.False(objective.complete);

        // 60 damage exceeds maxHealth 50. Four seconds later the boss is inactive, the objective
        // is complete and its text reads "1/1".
        monster.Damage(60, false);
        Host.Run(4f);
        Assert.False(monster.gameObject.activeInHierarchy);
        Assert.True(objective.complete);
        Assert.Equal("1/1", Text(objective));
    }
}
