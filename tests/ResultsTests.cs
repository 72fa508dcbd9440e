using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;
using static Level;
using static TestLevel;

public class ResultsTests
{
    static tk2dTextMesh Text(string name, GameObject parent)
    {
        var go = Obj(name, parent);
        Add<Renderer>(go);
        return Add<tk2dTextMesh>(go);
    }

    static tk2dSprite Sprite(string name, GameObject parent)
    {
        var go = Obj(name, parent);
        Add<Renderer>(go);
        return Add<tk2dSprite>(go);
    }

    // The results screen under the main camera (the game broadcasts ShowResultsScreen to the camera): ResultsScreen with
    // its people screen (a ResultsSprite per civilian slot), its tally screen, the two lose screens, the continue button
    // and the darkening quad; all but the root hidden until shown.
    static ResultsScreen BuildResultsScreen(GameObject camera, int slots)
    {
        // The root stays inactive while its fields are set, and is woken last.
        var root = Obj("Results", camera, false);
        var results = Add<ResultsScreen>(root);
        results.darken = Add<Renderer>(Obj("Darken", root));
        results.darken.enabled = false;
        results.buttonRight = Obj("ButtonRight", root, false);
        results.hQDestroyedScreen = Obj("HQ Destroyed", root, false);
        results.missionFailedScreen = Obj("Mission Failed", root, false);
        // An empty levelToLoad means there is no next level.
        results.levelToLoad = "";

        var people = Obj("Screen1", root, false);
        results.screen1 = Add<ResultsPeople>(people);
        results.screen1.resultsScreen = results;
        results.screen1.resultsPlayers = new ResultsSprite[slots];
        for (int i = 0; i < slots; i++)
        {
            var slot = Obj("Person" + i, people);
            var sprite = Add<ResultsSprite>(slot);
            sprite.nameText = Text("Name", slot);
            sprite.sprite = Sprite("Body", slot);
            sprite.eyes = Add<Renderer>(Obj("Eyes", slot));
            sprite.handsL = Sprite("HandL", slot);
            sprite.handsR = Sprite("HandR", slot);
            sprite.newText = Text("New", slot);
            results.screen1.resultsPlayers[i] = sprite;
        }

        var tally = Obj("Screen2", root, false);
        var end = results.screen2 = Add<ResultsEnd>(tally);
        end.resultsScreen = results;
        end.peopleSavedText = Text("People Text", tally);
        end.buildingsSavedText = Text("Buildings Text", tally);
        end.missionsCompleteText = Text("Missions Text", tally);
        end.peopleIcon = Obj("People Icon", tally).transform;
        end.buildingsIcon = Obj("Buildings Icon", tally).transform;
        end.missionsIcon = Obj("Missions Icon", tally).transform;
        end.divider = Sprite("Divider", tally);
        var shield = Obj("Shield", tally);
        Add<Renderer>(shield);
        end.shieldAnim = Add<tk2dSpriteAnimator>(shield);
        end.peopleSP = Sprite("People SP", tally);
        end.housesSP = Sprite("Houses SP", tally);
        end.objectivesSP = Sprite("Objectives SP", tally);
        end.spSound = new AudioClip();
        end.wooshSound = new AudioClip();
        end.swordSound = new AudioClip();
        end.sheenSound = new AudioClip();
        var hud = Obj("Science Points", camera, false);
        // The HUD is activated before the results root, which reads it.
        end.sciecnePointsHud = Add<SciencePointsHUD>(hud);
        end.sciecnePointsHud.text = Text("SP Text", hud);
        hud.SetActive(true);
        root.SetActive(true);
        return results;
    }

    class Level
    {
        public ResultsScreen results;
        public GameObject[] people;
        public GameObject[] buildings;
    }

    // A level as its scene holds what the results read: the main camera with the HUD, the GameController, AudioManager,
    // PickupController, PeopleController with civilians (tag People), the HQ, BuildingController with buildings (tag Building),
    // an objective to save every civilian (if it has any), and the results screen.
    static Level BuildLevel(int people, int buildings)
    {
        var level = new Level();
        // Each object is built inactive and activated only once its components are set, as a
        // loaded scene would wake them.
        var camera = Obj("MainCamera", null, false);
        camera.tag = "MainCamera";
        Add<Camera>(camera);
        var hud = Obj("HUD", Obj("HUDCamera", camera));
        var resources = Obj("Resources", Obj("Anchor (UpperLeft)", hud));
        Text("Resources Text", resources);
        Obj("Anchor (UpperRight)", hud);
        Obj("Pause Screen", Obj("Anchor (MiddleCenter)", Obj("Unblured HUDCamera", camera)));
        level.results = BuildResultsScreen(camera, 6);
        camera.SetActive(true);

        var gc = Obj("GameController", null, false);
        gc.tag = "GameController";
        var game = Add<GameController>(gc);
        game.rangeIndicator = Obj("Range", gc);
        Add<Renderer>(game.rangeIndicator);
        Add<tk2dSprite>(game.rangeIndicator);
        // Resources start at 100, so the one crystal in the win test shows as 125.
        game.resources = 100;
        gc.SetActive(true);

        var audio = Obj("AudioManager", null, false);
        Add<AudioManager>(audio).masterMixer = new AudioMixer();
        audio.SetActive(true);
        Add<Achievements>(Obj("Achievements"));
        Add<PickupController>(Obj("PickupController"));
        Add<PeopleController>(Obj("PeopleController"));
        Add<BuildingController>(Obj("BuildingController"));

        var objectives = Obj("Objectives", null, false);
        var list = Add<ObjectivesController>(objectives);
        list.buttonUI = Add<tk2dUIItem>(Obj("Button", objectives));
        list.buttonArrow = Obj("Arrow", objectives).transform;
        // With no civilians there is no objective. The missions row then counts as full, as the
        // 0-people case expects.
        if (people > 0)
        {
            var mission = Obj("Save People", objectives);
            Add<tk2dTextMesh>(mission);
            Add<ObjectivePeople>(mission);
        }
        objectives.SetActive(true);

        level.people = new GameObject[people];
        for (int i = 0; i < people; i++)
        {
            var person = Obj("Civ" + i, null, false);
            person.tag = "People";
            Add<Rigidbody>(person);
            var p = Add<People>(person);
            p.personName = "Civilian " + i;
            p.resultsSprite = "results_civ" + i;
            p.handColour = HandColour.White;
            person.SetActive(true);
            level.people[i] = person;
        }
        Obj("HQ");
        level.buildings = new GameObject[buildings];
        for (int i = 0; i < buildings; i++)
        {
            var house = level.buildings[i] = Obj("House" + i, null, false);
            house.tag = "Building";
            var building = Add<Building>(house);
            building.spriteTransform = Sprite("Sprite", house).transform;
            ((tk2dSprite)building.spriteTransform.GetComponent(typeof(tk2dSprite))).SetSprite("house" + i);
            house.SetActive(true);
        }
        return level;
    }

    static Level level;

    // Registers the level and the loading scene, loads the level and runs its first frame (the controllers' Start).
    static void Prepare(string name, int people, int buildings)
    {
        Host.Reset();
        // This static survives from one test to the next.
        LoadingScreen.isLoading = false; // static: reset by the loading scene of an earlier test, if it ran
        Host.RegisterScene(name, () => level = BuildLevel(people, buildings));
        Host.RegisterScene("LoadingScreen", () =>
        {
            var go = Obj("LoadingScreen", null, false);
            var loading = Add<LoadingScreen>(go);
            loading.textMesh = Text("Text", go);
            loading.streamingLevelMessage = Obj("Streaming", go);
            go.SetActive(true);
        });
        var smoke = Host.Prefab("RepairSmoke");
        Add<ParticleSystem>(smoke);
        Host.RegisterPrefab("Particles/RepairSmoke", smoke);
        var crystal = Host.Prefab("Crystal");
        Add<CrystalPickup>(crystal);
        Add<SphereCollider>(crystal).isTrigger = true;
        Host.RegisterPrefab("Pickups/Crystal", crystal);
        Application.LoadLevel(name);
        // The first frame runs the controllers' Start.
        Host.Step();
    }

    static void RunUntil(System.Func<bool> done, float seconds = 15f)
    {
        // This steps at 1/60 s for up to 15 s. The final assert turns a timeout into a failure
        // instead of carrying on.
        for (float t = 0; t < seconds && !done(); t += 1f / 60f)
        {
            Host.Step();
        }
        Assert.True(done());
    }

    // The Commander rallies the first saved civilians, monsters flatten the last destroyed buildings, and the level is won:
    // through the people screen and the tally to its ranking.
    static ResultsScreen Win(int saved, int destroyed)
    {
        for (int i = 0; i < saved; i++)
        {
            PeopleController.Rally(level.people[i]);
        }
        for (int i = 0; i < destroyed; i++)
        {
            // The last buildings are the ones destroyed, so the first ones keep their house
            // sprites.
            level.buildings[level.buildings.Length - 1 - i].SetActive(false);
        }
        Host.Run(0.5f);
        Camera.main.BroadcastMessage("ShowResultsScreen", true);
        var results = level.results;
        RunUntil(() => results.screen1.isDone);
        // Action1 moves from the people screen on to the tally.
        Host.PressPad("Action1");
        RunUntil(() => results.screen2.isDone);
        return results;
    }

    static (string name, System.Collections.Generic.IDictionary<string, object> data) Event(string name)
    {
        // Single fails if the event was sent zero times or more than once.
        return Host.AnalyticsCalls.Single(c => c.name == name);
    }

    [Fact]
    public void AWonLevelCollectsTalliesRanksAndContinuesToTheLab()
    {
        Prepare("Level1.2", 2, 3);
        PickupController.SpawnCrystals(1, Vector3.zero);
        var results = Win(2, 1);

        Assert.True(GameController.gameOver);
        Assert.Equal(125, GameController.main.resources);
        var slots = results.screen1.resultsPlayers;
        Assert.Equal("Civilian 1", slots[1].nameText.text);
        Assert.True(slots[0].newCiv);
        // The level has only two civilians, so the third of the six slots is hidden.
        Assert.False(slots[2].gameObject.activeInHierarchy);
        Assert.Equal(1, MyPlayerPrefs.GetInt("Civ0"));

        Assert.Equal("2/2", results.screen2.peopleSavedText.text);
        Assert.Equal("2/3", results.screen2.buildingsSavedText.text);
        Assert.Equal("1/1", results.screen2.missionsCompleteText.text);
        // People and missions are full, buildings are not (2 of 3): rank 2, worth 20 points.
        Assert.Equal(20, MyPlayerPrefs.GetInt("sciencePoints"));
        Assert.Equal("20", results.screen2.sciecnePointsHud.text.text);
        // The level's pref is one more than its rank: 3 for rank 2.
        Assert.Equal(3, MyPlayerPrefs.GetInt("Level1.2"));
        // 2 of 3 buildings is 66 after integer rounding down.
        Assert.Equal(66, MyPlayerPrefs.GetInt("Level1.2Buildings"));
        Assert.Equal(25, PlayerPrefs.GetInt("Crystals"));
        Assert.Equal(2, Event("OnLevelComplete").data["rank"]);

        Host.PressPad("Action1");
        Host.Run(0.5f);
        Assert.Equal("Research", Application.loadedLevelName);
    }

    // A category counts when all of it is saved (a level with no civilians has none to lose): a rank per full category,
    // 10 science points each, the level's pref one more than its rank.
    [Theory]
    [InlineData(2, 2, 0, 3)]
    [InlineData(2, 1, 1, 0)]
    [InlineData(0, 0, 1, 2)]
    public void EachFullCategoryRanksTheLevelAndPaysTenSciencePoints(int people, int saved, int destroyed, int rank)
    {
        Prepare("Level1.2", people, 3);
        Win(saved, destroyed);
        Assert.Equal(rank, Event("OnLevelComplete").data["rank"]);
        Assert.Equal(rank + 1, MyPlayerPrefs.GetInt("Level1.2"));
        Assert.Equal(rank * 10, MyPlayerPrefs.GetInt("sciencePoints"));
    }

    [Fact]
    public void APoorerReplayKeepsTheBestAndFullStarsEverywhereReportsAllStars()
    {
        Prepare("Level1.2", 2, 2);
        foreach (string zone in new[] { "1", "2", "3", "4", "5", "6" })
        {
            for (int l = 1; l <= 5; l++)
            {
                // Every level of zones 1 to 6 already holds the top value of 4.
                MyPlayerPrefs.SetInt("Level" + zone + "." + l, 4);
            }
        }
        MyPlayerPrefs.SetInt("Level1.2People", 100);
        Win(1, 1);
        // This run is rank 0, so the stored 4 stays, and the People best of 100 stays too.
        // Buildings had no best yet, so 1 of 2 gives 50.
        Assert.Equal(4, MyPlayerPrefs.GetInt("Level1.2"));
        Assert.Equal(100, MyPlayerPrefs.GetInt("Level1.2People"));
        Assert.Equal(50, MyPlayerPrefs.GetInt("Level1.2Buildings"));
        Assert.Equal(1, PlayerPrefs.GetInt("AllStars"));
        Assert.Equal(100f, Event("OnLevelComplete").data["progress"]);
    }

    // After the tally: the tutorial goes back to the map, a level with a next level set goes there, others to the lab;
    // the last level of a zone (x.5) reports the zone beaten and resets the map's zone.
    [Theory]
    [InlineData("Tutorial", "", "Map")]
    [InlineData("Level1.2", "Level1.3", "Level1.3")]
    [InlineData("Level2.5", "", "Research")]
    public void ContinuingAfterTheTallyLoadsTheNextScene(string name, string next, string scene)
    {
        Prepare(name, 1, 1);
        MyPlayerPrefs.SetInt("MapZone", 2);
        level.results.levelToLoad = next;
        Win(1, 0);
        Host.PressPad("Action1");
        Host.Run(0.5f);
        Assert.Equal(scene, Application.loadedLevelName);
        // Only the zone's last level resets MapZone to 0 and sets the BeatZone pref.
        Assert.Equal(name == "Level2.5" ? 0 : 2, MyPlayerPrefs.GetInt("MapZone"));
        Assert.Equal(name == "Level2.5" ? 1 : 0, PlayerPrefs.GetInt("BeatZone2"));
    }

    // Lost (HQ destroyed) or failed (the train lost): the screen for it and its event, no progress saved, a later win
    // ignored; A retries the level, B quits to the map.
    [Theory]
    [InlineData(true, "Action2", "Map")]
    [InlineData(false, "Action1", "Level1.2")]
    public void ALostLevelOffersRetryOrTheMap(bool hqDestroyed, string button, string scene)
    {
        Prepare("Level1.2", 1, 1);
        var results = level.results;
        if (hqDestroyed)
        {
            Camera.main.BroadcastMessage("ShowResultsScreen", false);
        }
        else
        {
            // A mission failed before the win is broadcast: the win that follows must be ignored.
            results.MissionFailed();
        }
        Camera.main.BroadcastMessage("ShowResultsScreen", true);
        Host.Run(1f);
        Assert.True((hqDestroyed ? results.hQDestroyedScreen : results.missionFailedScreen).activeInHierarchy);
        Assert.False(results.screen1.gameObject.activeInHierarchy);
        Assert.Single(Host.AnalyticsCalls, c => c.name == (hqDestroyed ? "OnHQDestroyed" : "OnMissionFailed"));
        Assert.Equal(0, MyPlayerPrefs.GetInt("Level1.2"));

        Host.PressPad(button);
        Host.Run(0.5f);
        Assert.Equal(scene, Application.loadedLevelName);
        // Compared with ==, so Unity's check for destroyed objects applies. The plain C# reference
        // is still set.
        Assert.True(results == null); // that scene is gone
    }

    // The lose screens' mouse buttons (tk2d sends their message to the results screen).
    [Theory]
    [InlineData("RetryBtn", "Level1.2", "OnRetry")]
    [InlineData("MapBtn", "Map", "OnQuitToMap")]
    public void TheRetryAndMapButtonsLeaveTheLevel(string button, string scene, string analyticsEvent)
    {
        Prepare("Level1.2", 1, 1);
        var results = level.results;
        Camera.main.BroadcastMessage("ShowResultsScreen", false);
        results.SendMessage(button);
        Host.Run(0.5f);
        Assert.Equal(scene, Application.loadedLevelName);
        Assert.True(results == null);
        Assert.Single(Host.AnalyticsCalls, c => c.name == analyticsEvent);
    }

    [Fact]
    public void AnEvacuationCountsOnlyTheSavedWhoBoarded()
    {
        Prepare("Level1.2", 3, 1);
        foreach (var person in level.people)
        {
            PeopleController.Rally(person);
        }
        // Only people 0 and 2 boarded, so person 1 was rallied but is not counted or recorded.
        PeopleController.peopleEvaced.Add(level.people[0]);
        PeopleController.peopleEvaced.Add(level.people[2]);
        Camera.main.BroadcastMessage("ShowEvacResultsScreen");
        Host.Run(0.5f);
        Assert.Equal(2, level.results.peopleSaved);
        Assert.Equal(3, level.results.totalPeople);
        Assert.Equal(0, MyPlayerPrefs.GetInt("Civ1"));
        Assert.Equal(2, Event("OnPeopleEvac").data["peopleSaved"]);
    }

    // The older screens (nothing in ResultsScreen's flow shows them now), shown under the results: a sprite for each
    // building (the destroyed ones as rubble) and the share of people and buildings saved.
    [Fact]
    public void TheBuildingsAndPercentageScreensShowWhatWasSaved()
    {
        Prepare("Level1.2", 2, 3);
        var results = Win(2, 1);
        var b = Obj("Buildings", results.gameObject, false);
        var buildings = Add<ResultsBuildings>(b);
        buildings.spritePos = Obj("Sprites", b).transform;
        buildings.destroyedCollection = Add<tk2dSpriteCollectionData>(Obj("Destroyed Collection"));
        var f = Obj("Final", results.gameObject, false);
        var final = Add<ResultsFinal>(f);
        final.message = Text("Message", f);
        final.percentage = Text("Percentage", f);
        b.SetActive(true);
        f.SetActive(true);
        Host.Run(2f);

        var sprites = Enumerable.Range(0, buildings.spritePos.GetChildCount())
            .Select(i => ((tk2dSprite)buildings.spritePos.GetChild(i).GetComponent(typeof(tk2dSprite))).CurrentSprite.name);
        // The destroyed House2, the last one, shows as rubble.
        Assert.Equal(new[] { "house0", "house1", "turret_destroyed" }, sprites);
        // 83% is the mean of the people share (100%) and the buildings share (66.7%).
        Assert.Equal("83%", final.percentage.text);
        Assert.Equal("Good Job!!", final.message.text);
        Assert.Equal(3, MyPlayerPrefs.GetInt("Level1.2")); // the rank stays
    }
}
