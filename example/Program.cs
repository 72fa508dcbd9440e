// The start: builds one level's scene (Level), places a Quad Cannon as the player would, runs the frames until the
// results screen shows (or a time limit passes) and prints what the game's own state says as it goes.
using System;
using UnityEngine;

public static class Program
{
    public static readonly string[] Map =
    {
        "..........^^........",
        "..........^^........",
        "..........^^........",
        "..........^^........",
        "....................",
        "....................",
        "...===============..",
        "....................",
        "....................",
        "..........^^........",
        "..........^^~~~.....",
        "..........^^~~~.....",
        "..........^^........",
        "....................",
    };

    public static HQ hq;
    public static ResultsScreen results;

    public const string Name = "Level1.2";

    public static void Main()
    {
        Host.Reset();
        Load();
        Console.WriteLine("outcome: " + (Play(120, Console.WriteLine) ?? "time limit, level still on"));
    }

    // The player's part and the frames: walks the Commander over to gather the civilians, places a Quad Cannon
    // above the road, then runs until the results screen shows (the outcome) or limit seconds of frames have passed
    // (null), printing the game's state every 5 seconds of the game and at the end.
    public static string Play(float limit, Action<string> print)
    {
        Level.Begin();
        print(Status());
        Level.Walk(Vector3.right, 2);
        print(Level.PlaceTurret(0, Level.Tile(8, 9)) ? "Quad Cannon placed" : "Quad Cannon NOT placed");
        for (float next = 0; Outcome() == null && Time.realtimeSinceStartup < limit; Host.Step())
        {
            if (Time.time >= next)
            {
                print(Status());
                next += 5;
            }
        }
        print(Status());
        return Outcome();
    }

    // The engine loads the level by name: its scene is what Build makes.
    public static void Load()
    {
        Host.RegisterScene(Name, Build);
        Application.LoadLevel(Name);
    }

    // The level's scene in the order the scene holds it.
    public static void Build()
    {
        GameObject crystal = Level.Crystal();
        Level.RepairSmoke();
        Level.QuadCannon();
        GameObject monster = Level.Monster("RedBall1", 2, 2, crystal);
        Level.MainCamera();
        Level.TileMap(Map);
        Level.Grid();
        hq = Level.HQ(Level.Tile(3, 7));
        Level.Commander(Level.Tile(5, 10));
        Level.Civilian("Brian", Level.Tile(4, 11));
        Level.Civilian("Volker", Level.Tile(7, 11));
        Level.Civilian("Edna", Level.Tile(9, 11));
        Level.GameController(300);
        Level.InputUtility();
        Level.MonsterController();
        Level.PeopleController();
        Level.PickupController();
        Level.AudioManager();
        Level.Achievements();
        Level.BuildingController();
        Level.Objectives();
        Level.Intro();
        Level.Spawner(Level.Tile(17, 7), Level.Wave(1, monster, 2, 2), Level.Wave(5, monster, 3, 2.5f));
        results = Level.ResultsScreen(3);
    }

    // "won" / "lost" once the results screen shows, else null.
    public static string Outcome()
    {
        if (results.screen1.gameObject.activeInHierarchy)
        {
            return "won";
        }
        return results.hQDestroyedScreen.activeInHierarchy ? "lost: HQ destroyed" : null;
    }

    public static string Status()
    {
        int placed = 0, built = 0;
        foreach (int total in TurretManager.turretTotals)
        {
            placed += total;
        }
        foreach (GameObject building in GameObject.FindGameObjectsWithTag("Player"))
        {
            var turret = (PlayerMadeBuilding)building.GetComponent(typeof(PlayerMadeBuilding));
            if (turret && !turret.underConstruction)
            {
                built++;
            }
        }
        return string.Format("t={0,5:0.0}s  crystals {1,4}  turrets {2} placed, {3} built  monsters {4} alive, {5} killed  HQ {6}/{7}  group {8}/{9}",
            Time.time, GameController.main.resources, placed, built, MonsterController.liveMonsters.Count, PlayerPrefs.GetInt("Kills"),
            hq.health, hq.maxHealth, PeopleController.livePeopleInGroup.Count, PeopleController.livePeople.Count);
    }
}
