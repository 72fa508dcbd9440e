// The scene of one level, built by hand as the engine would load it: each method builds one piece with the game's
// own components and the fields their inspector would set (an object is built inactive and woken once whole, so its
// Awake sees its fields); prefabs are registered under the paths the game loads them by. Build the pieces in the
// order Program.Build does: what an Awake finds must be there before it (MainCamera before GameController, Intro,
// Objectives and ResultsScreen; TileMap before Grid; Commander before GameController), and Begin once all are built.
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.Audio;

public static class Level
{
    // Tiles of the map picture: ground, road, mountain, water (the tile ids GridManager's terrainTileTypes index).
    const string Tiles = ".=^~";

    public static int Layer(string name)
    {
        return LayerMask.NameToLayer(name);
    }

    public static int Mask(params string[] names)
    {
        int mask = 0;
        foreach (string name in names)
        {
            mask |= 1 << Layer(name);
        }
        return mask;
    }

    // The main camera (looking down on the map, MoveCamera following the Commander) with the HUD objects that
    // GameController and ObjectivesController find by path.
    public static Camera MainCamera()
    {
        GameObject go = Inactive("MainCamera", Vector3.zero);
        go.tag = "MainCamera";
        go.transform.eulerAngles = new Vector3(90, 0, 0);
        Camera camera = Add<Camera>(go);
        camera.orthographicSize = 20;
        MoveCamera move = Add<MoveCamera>(go);
        move.upperLeft = Part(go, "Upper Left").transform;
        move.upperLeft.localPosition = new Vector3(-35, 20, 0);
        move.lowerRight = Part(go, "Lower Right").transform;
        move.lowerRight.localPosition = new Vector3(35, -20, 0);
        GameObject hud = Part(Part(go, "HUDCamera"), "HUD");
        Part(Part(Part(hud, "Anchor (UpperLeft)"), "Resources"), "Resources Text", typeof(tk2dTextMesh));
        Part(hud, "Anchor (UpperRight)");
        Part(hud, "Anchor (LowerCenter)");
        Part(Part(Part(go, "Unblured HUDCamera"), "Anchor (MiddleCenter)"), "Pause Screen");
        go.SetActive(true);
        return camera;
    }

    // The tile map from a picture, top row first, one character a tile: '.' ground, '=' road, '^' mountain, '~' water.
    public static tk2dTileMap TileMap(params string[] rows)
    {
        GameObject go = Inactive("TileMap", new Vector3(-1.6f, 0, -1.6f));
        go.transform.rotation = Quaternion.Euler(90, 0, 0);
        go.transform.localScale = new Vector3(3.2f, 3.2f, 1);
        tk2dTileMap map = Add<tk2dTileMap>(go);
        map.width = rows[0].Length;
        map.height = rows.Length;
        for (int y = 0; y < map.height; y++)
        {
            for (int x = 0; x < map.width; x++)
            {
                map.SetTile(x, y, 0, Tiles.IndexOf(rows[map.height - 1 - y][x]));
            }
        }
        map.Build();
        go.SetActive(true);
        return map;
    }

    // GridManager: the terrain of each tile id, and the AI path maps it works out from them.
    public static GridManager Grid()
    {
        GameObject go = Inactive("GridManager", Vector3.zero);
        GridManager grid = Add<GridManager>(go);
        grid.terrainTileTypes = new[] { TerrainType.Ground, TerrainType.Road, TerrainType.Mountain, TerrainType.Water };
        go.SetActive(true);
        return grid;
    }

    // The world position of tile (x, y).
    public static Vector3 Tile(int x, int y)
    {
        return new Vector3(x * 3.2f, 0, y * 3.2f);
    }

    public static HQ HQ(Vector3 position)
    {
        GameObject go = Inactive("HQ", position);
        go.tag = "HQ";
        go.layer = Layer("Buildings");
        BoxCollider box = Add<BoxCollider>(go);
        box.size = new Vector3(6, 2, 6);
        box.center = new Vector3(0, 1, 0);
        HQ hq = Add<HQ>(go);
        hq.spriteTransform = Part(go, "Sprite", typeof(tk2dSprite), typeof(Renderer)).transform;
        hq.buildingSprite = Get<tk2dSprite>(hq.spriteTransform.gameObject);
        hq.healthBar = Get<tk2dUIProgressBar>(Part(go, "Health Bar", typeof(tk2dUIProgressBar)));
        hq.destroyed = Host.Prefab("HQ Rubble");
        hq.smallExplosion = Effect("Small Explosion", 1);
        hq.bigExplosion = Effect("Big Explosion", 1);
        hq.warningMusic = Sound("siren");
        go.SetActive(true);
        return hq;
    }

    public static Commander Commander(Vector3 position)
    {
        GameObject go = Walker("Commander", position, 5);
        go.tag = "Commander";
        Commander commander = Add<Commander>(go);
        Dress(commander);
        commander.buildingHighlight = Part(go, "Building Highlight", typeof(tk2dSprite), typeof(Renderer));
        commander.buildingsLayer = Mask("Buildings");
        commander.terrainLayer = Mask("Terrain");
        commander.buildBoostingSound = Sound("build_boost");
        go.SetActive(true);
        return commander;
    }

    // A civilian to be gathered by the Commander; what it adds when slotted into a turret or building.
    public static People Civilian(string name, Vector3 position)
    {
        GameObject go = Walker(name, position, 5);
        go.tag = "People";
        PeopleStatBoost boost = Add<PeopleStatBoost>(go);
        boost.sprite = "civ_balanced";
        boost.damage = 0.1f;
        boost.reloadRate = 0.1f;
        boost.range = 0.1f;
        boost.buildSpeed = 2;
        boost.repairSpeed = 1;
        People person = Add<People>(go);
        Dress(person);
        person.personName = name;
        person.resultsSprite = "results_" + name.ToLower();
        person.handColour = HandColour.White;
        go.SetActive(true);
        return person;
    }

    // GameController (tag GameController, the crystals and the HUD counter) with TurretManager fed the turret table.
    public static GameController GameController(int crystals)
    {
        GameObject go = Inactive("GameController", Vector3.zero);
        go.tag = "GameController";
        GameController game = Add<GameController>(go);
        game.resources = crystals;
        game.rangeIndicator = Part(go, "Range Indicator", typeof(tk2dSprite), typeof(Renderer));
        game.quadRangeIndicator = Add<QuadRangeIndicator>(Part(go, "Quad Range Indicator"));
        game.uiLayer = Mask("UI");
        game.buildingLayer = Mask("Buildings");
        game.damageNumbers = Host.Prefab("Damage Number");
        Add<DamageNumber>(game.damageNumbers).text = Add<tk2dTextMesh>(game.damageNumbers);
        TurretManager turrets = Add<TurretManager>(go);
        turrets.turretStats = (TextAsset)Resources.Load("TurretStats", typeof(TextAsset));
        turrets.validPlacementTileTypes = new[] { TerrainType.Ground };
        turrets.placementIcon = Part(go, "Placement Icon", typeof(BoxCollider), typeof(Rigidbody));
        Get<Rigidbody>(turrets.placementIcon).isKinematic = true;
        turrets.placementSprite = Get<tk2dSprite>(Part(turrets.placementIcon, "Sprite", typeof(tk2dSprite), typeof(Renderer)));
        turrets.commanderBuildRange = 12;
        turrets.uiLayer = Mask("UI");
        turrets.buildingLayer = Mask("Buildings");
        turrets.crystalLayer = Mask("Crystals");
        go.SetActive(true);
        return game;
    }

    public static MonsterController MonsterController()
    {
        return Single<MonsterController>("MonsterController");
    }

    public static PeopleController PeopleController()
    {
        return Single<PeopleController>("PeopleController");
    }

    public static PickupController PickupController()
    {
        return Single<PickupController>("PickupController");
    }

    // With the platform's achievements service beside it (the stand-in that receives its OnGameStateChange).
    public static Achievements Achievements()
    {
        Achievements achievements = Single<Achievements>("Achievements");
        Add<PlatformStats>(achievements.gameObject);
        return achievements;
    }

    public static BuildingController BuildingController()
    {
        return Single<BuildingController>("BuildingController");
    }

    public static AudioManager AudioManager()
    {
        GameObject go = Inactive("AudioManager", Vector3.zero);
        AudioManager audio = Add<AudioManager>(go);
        audio.masterMixer = Asset<AudioMixer>("Audio/Master");
        audio.masterGroup = Asset<AudioMixerGroup>("Audio/Master Group");
        audio.musicGroup = Asset<AudioMixerGroup>("Audio/Music Group");
        audio.sfxGroup = Asset<AudioMixerGroup>("Audio/SFX Group");
        audio.paused = Asset<AudioMixerSnapshot>("Audio/Paused");
        audio.unpaused = Asset<AudioMixerSnapshot>("Audio/Unpaused");
        go.SetActive(true);
        return audio;
    }

    // The objectives panel (it moves itself under the HUD) with one objective: gather every civilian.
    public static ObjectivesController Objectives()
    {
        GameObject go = Inactive("Objectives", Vector3.zero);
        ObjectivesController objectives = Add<ObjectivesController>(go);
        objectives.buttonUI = Get<tk2dUIItem>(Part(go, "Button", typeof(tk2dUIItem)));
        objectives.buttonArrow = Part(go, "Arrow", typeof(tk2dSprite), typeof(Renderer)).transform;
        Part(go, "Save The Civilians", typeof(tk2dTextMesh), typeof(ObjectivePeople));
        go.SetActive(true);
        return objectives;
    }

    // The level's opening sequence, here with no dialogue: when it is done, construction is allowed and the level
    // can end. Its dialogue box sits on the HUD.
    public static Sequence Intro()
    {
        GameObject box = Part(UnityEngine.Camera.main.transform.Find("HUDCamera/HUD/Anchor (LowerCenter)").gameObject, "Dialogue");
        box.SetActive(false);
        DialogueBox dialogue = Add<DialogueBox>(box);
        Add<AudioSource>(box);
        dialogue.dialogueBox = Part(box, "Box", typeof(tk2dSprite), typeof(Renderer));
        dialogue.image = Get<tk2dSprite>(Part(dialogue.dialogueBox, "Image", typeof(tk2dSprite), typeof(Renderer)));
        dialogue.nameBox = Get<tk2dTextMesh>(Part(dialogue.dialogueBox, "Name", typeof(tk2dTextMesh)));
        dialogue.text = Get<tk2dTextMesh>(Part(dialogue.dialogueBox, "Text", typeof(tk2dTextMesh)));
        dialogue.continueArrow = Part(dialogue.dialogueBox, "Continue", typeof(tk2dSprite), typeof(Renderer));
        box.SetActive(true);
        GameObject go = Inactive("Sequence", Vector3.zero);
        Sequence sequence = Add<Sequence>(go);
        sequence.sequence = new SequenceItem[0];
        go.SetActive(true);
        return sequence;
    }

    // A monster prefab: walks the quickest path to the HQ, hits what it runs into for damage, may drop the pickup when
    // it dies.
    public static GameObject Monster(string name, float health, float damage, GameObject drop)
    {
        GameObject go = Host.Prefab(name);
        go.tag = "Monster";
        go.layer = Layer("Monsters");
        Add<Rigidbody>(go).drag = 4;
        Add<SphereCollider>(go).radius = 1.5f;
        Monster monster = Add<Monster>(go);
        monster.monsterID = name;
        monster.maxHealth = health;
        monster.damage = damage;
        Part(go, "Sprite", typeof(tk2dSprite), typeof(tk2dSpriteAnimator), typeof(Renderer));
        monster.acidEffect = Host.Prefab("Acid Bubbles");
        Add<ParticleSystem>(monster.acidEffect);
        monster.shieldBreakEffect = Host.Prefab("Armour Break");
        monster.burnEffect = Get<ParticleSystem>(Part(go, "Flames", typeof(ParticleSystem)));
        monster.deathGib = Effect("Monster Gibs", 2);
        monster.attackEffect = Effect("Smash", 1);
        monster.kaijuHeart = drop;
        return go;
    }

    public static MonsterWave Wave(float time, GameObject monster, int count, float delay)
    {
        return new MonsterWave { waveSpawnTime = time, monsterType = monster, numberInGroup = count, groupSpawnDelay = delay };
    }

    // A spawn point (tag SpawnPoint) sending its waves, with its warning icon and the arrow that points at it.
    public static MonsterSpawnWaves Spawner(Vector3 position, params MonsterWave[] waves)
    {
        GameObject go = Inactive("Spawn Point", position);
        go.tag = "SpawnPoint";
        MonsterSpawnWaves spawner = Add<MonsterSpawnWaves>(go);
        spawner.waves = waves;
        spawner.pos = WarningPos.Right;
        spawner.warningIcon = Part(go, "Warning Icon");
        spawner.warningSprite = Get<tk2dSprite>(Part(spawner.warningIcon, "Sprite", typeof(tk2dSprite), typeof(Renderer)));
        spawner.warningIconArrow = Part(spawner.warningIcon, "Arrow", typeof(tk2dSprite), typeof(Renderer)).transform;
        spawner.indicatorPrefab = Host.Prefab("Indicator Arrow");
        Add<IndicatorArrow>(spawner.indicatorPrefab).model = Part(spawner.indicatorPrefab, "Model", typeof(Renderer));
        go.SetActive(true);
        return spawner;
    }

    // The results screen on the camera, which gets ShowResultsScreen at the end: a card for each civilian saved,
    // the totals screen, the HQ destroyed and mission failed screens.
    public static ResultsScreen ResultsScreen(int people)
    {
        GameObject go = Inactive("Results Screen", Vector3.zero);
        go.transform.parent = UnityEngine.Camera.main.transform.Find("Unblured HUDCamera/Anchor (MiddleCenter)");
        go.transform.localPosition = Vector3.zero;
        ResultsScreen results = Add<ResultsScreen>(go);
        results.darken = Get<Renderer>(Part(go, "Darken", typeof(Renderer)));
        results.buttonRight = Part(go, "Button Right", typeof(tk2dUIItem));
        results.hQDestroyedScreen = Part(go, "HQ Destroyed");
        results.missionFailedScreen = Part(go, "Mission Failed");
        results.screen1 = Add<ResultsPeople>(Part(go, "People Saved"));
        results.screen1.resultsScreen = results;
        results.screen1.resultsPlayers = new ResultsSprite[people];
        for (int i = 0; i < people; i++)
        {
            GameObject card = Part(results.screen1.gameObject, "Person " + i);
            ResultsSprite sprite = Add<ResultsSprite>(card);
            sprite.sprite = Get<tk2dSprite>(Part(card, "Body", typeof(tk2dSprite), typeof(Renderer)));
            sprite.eyes = Get<Renderer>(Part(card, "Eyes", typeof(Renderer)));
            sprite.handsL = Get<tk2dSprite>(Part(card, "Left Hand", typeof(tk2dSprite), typeof(Renderer)));
            sprite.handsR = Get<tk2dSprite>(Part(card, "Right Hand", typeof(tk2dSprite), typeof(Renderer)));
            sprite.nameText = Get<tk2dTextMesh>(Part(card, "Name", typeof(tk2dTextMesh)));
            sprite.newText = Get<tk2dTextMesh>(Part(card, "New", typeof(tk2dTextMesh), typeof(Renderer)));
            results.screen1.resultsPlayers[i] = sprite;
        }
        results.screen2 = Add<ResultsEnd>(Part(go, "Totals"));
        results.screen2.resultsScreen = results;
        foreach (GameObject screen in new[] { results.buttonRight, results.hQDestroyedScreen, results.missionFailedScreen,
            results.screen1.gameObject, results.screen2.gameObject })
        {
            screen.SetActive(false);
        }
        results.winSting = Sound("win_sting");
        results.winLoop = Sound("win_loop");
        results.loseSting = Sound("lose_sting");
        go.SetActive(true);
        return results;
    }

    // "Pickups/Crystal": a crystal the Commander picks up (PickupController drops them, monsters may leave one).
    public static GameObject Crystal()
    {
        GameObject go = Host.Prefab("Crystal");
        go.layer = Layer("Pickups");
        Add<SphereCollider>(go).isTrigger = true;
        Add<CrystalPickup>(go);
        Add<tk2dSprite>(go);
        Host.RegisterPrefab("Pickups/Crystal", go);
        return go;
    }

    // "Particles/RepairSmoke": the smoke every building puffs while it is repaired.
    public static GameObject RepairSmoke()
    {
        GameObject go = Host.Prefab("RepairSmoke");
        Add<ParticleSystem>(go);
        Host.RegisterPrefab("Particles/RepairSmoke", go);
        return go;
    }

    // "Turrets/QuadCannon" (turret id 0, named as in the turret table): the turret with its build bar, health bar,
    // range and people indicators, four barrels, and the prefabs it makes (drop crate, slotting menu, shells, smoke).
    public static GameObject QuadCannon()
    {
        GameObject go = Host.Prefab("Quad Cannon");
        go.tag = "Player";
        go.layer = Layer("Buildings");
        BoxCollider box = Add<BoxCollider>(go);
        box.size = new Vector3(3, 1, 3);
        box.center = new Vector3(0, 0.5f, 0);
        QuadCannon turret = Add<QuadCannon>(go);
        turret.spriteTransform = Part(go, "Sprite", typeof(tk2dSprite), typeof(Renderer)).transform;
        turret.healthBar = Get<tk2dUIProgressBar>(Part(go, "Health Bar", typeof(tk2dUIProgressBar)));
        turret.buildBar = Get<tk2dUIProgressBar>(Part(go, "Build Bar", typeof(tk2dUIProgressBar)));
        turret.constructionEffect = Get<ParticleSystem>(Part(go, "Construction Dust", typeof(ParticleSystem)));
        turret.rangeIndicator = Part(go, "Range", typeof(tk2dSprite), typeof(Renderer));
        GameObject indicators = Part(go, "People Indicators");
        turret.peopleIndicator1 = Get<Renderer>(Part(indicators, "1", typeof(Renderer)));
        turret.peopleIndicator2 = Get<Renderer>(Part(indicators, "2", typeof(Renderer)));
        turret.peopleIndicator3 = Get<Renderer>(Part(indicators, "3", typeof(Renderer)));
        turret.peopleIndicator4 = Get<Renderer>(Part(indicators, "4", typeof(Renderer)));
        turret.muzzlePoints = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            turret.muzzlePoints[i] = Part(turret.spriteTransform.gameObject, "Muzzle " + i).transform;
            turret.muzzlePoints[i].localRotation = Quaternion.Euler(0, 90 * i, 0);
            turret.muzzlePoints[i].localPosition = turret.muzzlePoints[i].forward * 1.5f;
        }
        turret.bullet = Host.Prefab("Quad Cannon Shell");
        Add<Bullet>(turret.bullet).layerMask = Mask("Monsters", "Terrain");
        turret.slottingPrefab = SlottingMenu();
        turret.dropCratePrefab = DropCrate();
        turret.buildCompleteSmoke = Effect("Build Complete Smoke", 1);
        turret.destroyed = Host.Prefab("Turret Rubble");
        turret.fireSound = Sound("quad_cannon_fire");
        turret.sellSound = Sound("sell");
        Host.RegisterPrefab("Turrets/QuadCannon", go);
        return go;
    }

    // The engine's loading: the first frame (every Start), then the wait (10 s at most) until GridManager's path
    // maps, worked out on threads, are all there, so that the level plays the same each time.
    public static void Begin()
    {
        Host.Step();
        for (int waited = 0; waited < 10000 && GridManager.aiPaths != null
            && Array.Exists(GridManager.aiPaths, map => map.pathGrid == null); waited++)
        {
            Thread.Sleep(1);
        }
    }

    // The player's part: picks turret id (as the build menu does), points the mouse at spot and clicks. True when
    // TurretManager placed it.
    public static bool PlaceTurret(int id, Vector3 spot)
    {
        TurretManager turrets = Get<TurretManager>(GameObject.FindGameObjectWithTag("GameController"));
        int placed = TurretManager.turretTotals[id];
        turrets.SetTurret(id);
        for (int i = 0; i < 3; i++)
        {
            PointAt(spot);
            Host.Step();
        }
        PointAt(spot);
        Host.PressMouse(0);
        Host.Step();
        turrets.SetTurret(-1);
        return TurretManager.turretTotals[id] > placed;
    }

    // The player's part: walks the Commander (left stick) that way for a while.
    public static void Walk(Vector3 direction, float seconds)
    {
        Host.SetPadAxis("LeftStickX", direction.x);
        Host.SetPadAxis("LeftStickY", direction.z);
        Host.Run(seconds);
        Host.SetPadAxis("LeftStickX", 0);
        Host.SetPadAxis("LeftStickY", 0);
    }

    // The mouse over a point of the ground, on the main camera's screen.
    public static void PointAt(Vector3 spot)
    {
        Camera camera = UnityEngine.Camera.main;
        float pixels = Screen.height / (2 * camera.orthographicSize);
        Vector3 offset = spot - camera.transform.position;
        Host.SetMouse(new Vector3(Screen.width / 2f + offset.x * pixels, Screen.height / 2f + offset.z * pixels, 0));
    }

    static GameObject SlottingMenu()
    {
        GameObject go = Host.Prefab("Slotting Menu");
        SlottingMenu menu = Add<SlottingMenu>(go);
        menu.mainTab = Part(go, "Main Tab");
        menu.slots = new Slot[4];
        menu.slotSprites = new tk2dSprite[4];
        menu.slotTexts = new tk2dTextMesh[4];
        menu.slotHighlights = new GameObject[4];
        menu.uiButtons = new tk2dUIItem[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject slot = Part(menu.mainTab, "Slot " + i, typeof(tk2dUIItem));
            menu.slots[i] = new Slot();
            menu.uiButtons[i] = Get<tk2dUIItem>(slot);
            menu.slotSprites[i] = Get<tk2dSprite>(Part(slot, "Person", typeof(tk2dSprite), typeof(Renderer)));
            menu.slotTexts[i] = Get<tk2dTextMesh>(Part(slot, "Text", typeof(tk2dTextMesh)));
            menu.slotHighlights[i] = Part(slot, "Highlight", typeof(tk2dSprite), typeof(Renderer));
        }
        menu.sellButton = Get<tk2dUIItem>(Part(menu.mainTab, "Sell", typeof(tk2dUIItem)));
        menu.healthStat = Bar(menu.mainTab, "Health");
        menu.damageStat = Bar(menu.mainTab, "Damage");
        menu.reloadStat = Bar(menu.mainTab, "Reload");
        menu.rangeStat = Bar(menu.mainTab, "Range");
        menu.acidStat = Bar(menu.mainTab, "Acid");
        menu.fireStat = Bar(menu.mainTab, "Fire");
        menu.obstacleCheck = Mask("Terrain");
        return go;
    }

    static GameObject DropCrate()
    {
        GameObject go = Host.Prefab("Drop Crate");
        DropCrate crate = Add<DropCrate>(go);
        crate.constructionSite = Part(go, "Construction Site", typeof(tk2dSprite), typeof(Renderer));
        crate.buildAnim = Get<tk2dSpriteAnimator>(Part(go, "Build", typeof(tk2dSprite), typeof(tk2dSpriteAnimator), typeof(Renderer)));
        crate.dropCrate = Part(go, "Crate", typeof(tk2dSprite), typeof(Renderer));
        crate.dropCrateRend = Get<Renderer>(crate.dropCrate);
        crate.particles = Get<ParticleSystem>(Part(go, "Dust", typeof(ParticleSystem)));
        crate.dropSound = Sound("crate_drop");
        crate.constructionSound = Sound("construction");
        return go;
    }

    static tk2dUIProgressBar Bar(GameObject parent, string name)
    {
        return Get<tk2dUIProgressBar>(Part(parent, name, typeof(tk2dUIProgressBar)));
    }

    // A walker's body: Rigidbody (drag keeps its pace) and collider.
    static GameObject Walker(string name, Vector3 position, float drag)
    {
        GameObject go = Inactive(name, position);
        Add<Rigidbody>(go).drag = drag;
        Add<SphereCollider>(go).radius = 0.5f;
        return go;
    }

    static void Dress(People person)
    {
        person.body = Part(person.gameObject, "Body", typeof(tk2dSprite), typeof(Renderer)).transform;
        person.eyes = Part(person.body.gameObject, "Eyes", typeof(Renderer));
        person.speechBubble = Get<tk2dSprite>(Part(person.gameObject, "Speech", typeof(tk2dSprite), typeof(Renderer)));
        person.speechBubble.gameObject.SetActive(false);
        person.ghost = Effect("Ghost", 2);
        person.terrainLayer = Mask("Terrain");
    }

    // A one-off effect that goes back to CacheManager's pool after life seconds.
    static GameObject Effect(string name, float life)
    {
        GameObject go = Host.Prefab(name);
        Add<ParticleSystem>(go);
        Add<CacheAfter>(go).life = life;
        return go;
    }

    static T Single<T>(string name) where T : Component
    {
        GameObject go = Inactive(name, Vector3.zero);
        T component = Add<T>(go);
        go.SetActive(true);
        return component;
    }

    // Assets the scene refers to that have no data here (sound, mixer): the blank placeholders of Resources.
    static T Asset<T>(string path) where T : UnityEngine.Object
    {
        return (T)Resources.Load(path, typeof(T));
    }

    static AudioClip Sound(string name)
    {
        return Asset<AudioClip>("Sounds/" + name);
    }

    static GameObject Inactive(string name, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        go.SetActive(false);
        return go;
    }

    // A child at the parent's origin; under a prefab it is part of the prefab.
    static GameObject Part(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        return (T)go.AddComponent(typeof(T));
    }

    public static T Get<T>(GameObject go) where T : Component
    {
        return (T)go.GetComponent(typeof(T));
    }

    // "Turrets/<Name>" of the other turret kinds (class T, named as in the turret table): the Quad Cannon's body, bars,
    // indicators and build prefabs, its muzzles (four facing round, or one facing +z) on a pivot, and its shot. A
    // Turret3D's pivot turns about its own z, which points up; a DirectionalTurret's pivot is turned while placing it.
    public static T Turret<T>(string name, int muzzles, GameObject shot) where T : Turret
    {
        GameObject go = Host.Prefab(name);
        go.tag = "Player";
        go.layer = Layer("Buildings");
        BoxCollider box = Add<BoxCollider>(go);
        box.size = new Vector3(3, 1, 3);
        box.center = new Vector3(0, 0.5f, 0);
        T turret = Add<T>(go);
        turret.spriteTransform = Part(go, "Sprite", typeof(tk2dSprite), typeof(Renderer)).transform;
        turret.healthBar = Bar(go, "Health Bar");
        turret.buildBar = Bar(go, "Build Bar");
        turret.constructionEffect = Particles(go, "Construction Dust");
        turret.rangeIndicator = Part(go, "Range", typeof(tk2dSprite), typeof(Renderer));
        GameObject indicators = Part(go, "People Indicators");
        turret.peopleIndicator1 = Get<Renderer>(Part(indicators, "1", typeof(Renderer)));
        turret.peopleIndicator2 = Get<Renderer>(Part(indicators, "2", typeof(Renderer)));
        turret.peopleIndicator3 = Get<Renderer>(Part(indicators, "3", typeof(Renderer)));
        turret.peopleIndicator4 = Get<Renderer>(Part(indicators, "4", typeof(Renderer)));
        Transform pivot = Part(turret.spriteTransform.gameObject, "Pivot").transform;
        turret.muzzlePoints = new Transform[muzzles];
        for (int i = 0; i < muzzles; i++)
        {
            turret.muzzlePoints[i] = Part(pivot.gameObject, "Muzzle " + i).transform;
            turret.muzzlePoints[i].localRotation = Quaternion.Euler(0, 90 * i, 0);
            turret.muzzlePoints[i].localPosition = turret.muzzlePoints[i].forward * 1.5f;
        }
        if (turret is Turret3D turning)
        {
            turning.turretPivot = pivot;
            turning.turnSpeed = 90; // degrees a second
            pivot.localRotation = Quaternion.Euler(-90, 0, 0);
            turret.muzzlePoints[0].rotation = Quaternion.identity;
            turret.muzzlePoints[0].position = Vector3.forward * 1.5f;
        }
        if (turret is DirectionalTurret directional)
        {
            directional.pivot = pivot;
            directional.rotationPrompts = Part(go, "Rotation Prompts");
            directional.rotateArrows = new[] { Get<tk2dSprite>(Part(directional.rotationPrompts, "Left", typeof(tk2dSprite))),
                Get<tk2dSprite>(Part(directional.rotationPrompts, "Right", typeof(tk2dSprite))) };
            directional.models = new GameObject[0];
            directional.rends = new Renderer[0];
        }
        if (turret is LaserTurret laser)
        {
            laser.lineRend1 = Get<LineRenderer>(Part(go, "Beam", typeof(LineRenderer)));
            laser.lineRend2 = Get<LineRenderer>(Part(go, "Reflected Beam", typeof(LineRenderer)));
            laser.glow = Part(go, "Glow", typeof(Renderer)).transform;
            laser.hitParticles1 = Particles(laser.lineRend1.gameObject, "Hit");
            laser.hitParticles2 = Particles(laser.lineRend2.gameObject, "Hit");
            laser.laserHitLayer = Mask("Monsters", "Terrain");
            laser.flame = Flames();
            laser.laserSound = Add<AudioSource>(go);
        }
        if (turret is AcidSprayTurret spray)
        {
            spray.topJet = Particles(go, "Top Jet");
            spray.bottomJet = Particles(go, "Bottom Jet");
            spray.leftJet = Particles(go, "Left Jet");
            spray.rightJet = Particles(go, "Right Jet");
        }
        turret.terrainLayer = Mask("Terrain");
        turret.bullet = shot;
        turret.slottingPrefab = SlottingMenu();
        turret.dropCratePrefab = DropCrate();
        turret.buildCompleteSmoke = Effect("Build Complete Smoke", 1);
        turret.destroyed = Host.Prefab("Turret Rubble");
        Host.RegisterPrefab("Turrets/" + name.Replace(" ", ""), go);
        return turret;
    }

    // A turret's shot (class T): flies over the ground until it finds a monster or terrain below it, and bursts into
    // hit (an Explosion, may be null). The Mega Laser's beam charges, then fires along the ground.
    public static T Shot<T>(string name, GameObject hit) where T : Bullet
    {
        GameObject go = Host.Prefab(name);
        T shot = Add<T>(go);
        shot.layerMask = Mask("Monsters", "Terrain");
        shot.model = Get<Renderer>(Part(go, "Model", typeof(Renderer)));
        shot.monsterHit = shot.bulletHit = hit;
        if (shot is PulseLaser pulse)
        {
            pulse.hitEffect = Particles(go, "Hit");
        }
        if (shot is AcidGooBlob blob)
        {
            Add<SphereCollider>(go).isTrigger = true;
            blob.fireEffect = Particles(go, "Trail");
            blob.splatEffect = Particles(go, "Splat");
        }
        if (shot is AcidSpray spray)
        {
            spray.sprite = Add<tk2dSprite>(go);
        }
        if (shot is MegaLaserBeam beam)
        {
            beam.glow = Part(go, "Glow", typeof(Renderer)).transform;
            beam.lineRend = Part(go, "Beam", typeof(Renderer));
            beam.particles1 = Particles(go, "Particles 1");
            beam.particles2 = Particles(go, "Particles 2");
            beam.particles3 = Particles(go, "Particles 3");
            beam.chargingParticles = Particles(go, "Charging");
            beam.hitWave = Effect("Hit Wave", 1);
            beam.flames = Flames();
            beam.explosions = Explosion("Beam Explosion");
        }
        return shot;
    }

    // An explosion that hurts every monster within the shot's splash radius (SplashDamage); a Blob Gun's also leaves
    // goo behind (BlobGunGoo).
    public static GameObject Explosion(string name, bool goo = false)
    {
        GameObject go = Host.Prefab(name);
        SplashDamage splash = Add<SplashDamage>(go);
        splash.particles = Add<ParticleSystem>(go);
        splash.hitMask = Mask("Destructable");
        if (goo)
        {
            BlobGunGoo blob = Add<BlobGunGoo>(go);
            blob.particle = splash.particles;
            blob.coll = Add<SphereCollider>(go);
            blob.coll.enabled = false;
        }
        return go;
    }

    // Fire left on the ground (a trigger), burning the monsters in it.
    public static GameObject Flames()
    {
        GameObject go = Host.Prefab("Ground Fire");
        Add<SphereCollider>(go).isTrigger = true;
        Flames flames = Add<Flames>(go);
        flames.particle = Add<ParticleSystem>(go);
        flames.hitLayer = Mask("Monsters");
        return go;
    }

    // A bomb of T (QuadCannonCluster: a Quad Cannon shell's cluster; ClusterBomb: a Mine's) throwing n bomblets that
    // each burst into the explosion.
    public static GameObject Cluster<T>(int n, GameObject explosion) where T : MonoBehaviour
    {
        GameObject go = Host.Prefab(typeof(T).Name);
        var bomblets = new Transform[n];
        for (int i = 0; i < n; i++)
        {
            bomblets[i] = Part(go, "Bomblet " + i, typeof(Renderer)).transform;
            bomblets[i].gameObject.SetActive(false);
        }
        T bomb = Add<T>(go);
        if (bomb is QuadCannonCluster cluster)
        {
            cluster.clusters = bomblets;
            cluster.explosion = explosion;
        }
        if (bomb is ClusterBomb mine)
        {
            mine.clusters = bomblets;
            mine.explosion = explosion;
        }
        return go;
    }

    static ParticleSystem Particles(GameObject parent, string name)
    {
        return Get<ParticleSystem>(Part(parent, name, typeof(ParticleSystem)));
    }

    // InputUtility, which the scene holds: the pad and the mouse and keys take turns as the player uses them.
    public static InputUtility InputUtility()
    {
        return Single<InputUtility>("InputUtility");
    }

    // The mouse build bar on the HUD (lower left): five category tabs (BuildMenuController) and the first tab's panel
    // (a BuildMenuGroup, hidden until its tab shows it) with a button for each turret id and the name and cost texts.
    public static BuildMenuGroup BuildBar(params int[] ids)
    {
        GameObject anchor = Part(UnityEngine.Camera.main.transform.Find("HUDCamera/HUD").gameObject, "Anchor (LowerLeft)");
        anchor.SetActive(false);
        GameObject go = Part(anchor, "Build Menu Controller", typeof(tk2dUIToggleButtonGroup));
        BuildMenuController bar = Add<BuildMenuController>(go);
        tk2dUIItem[] tabs = new tk2dUIItem[5];
        for (int i = 0; i < tabs.Length; i++)
        {
            tabs[i] = Get<tk2dUIItem>(Part(go, "Tab " + i, typeof(tk2dUIItem)));
            tabs[i].isHoverEnabled = true;
        }
        bar.menuItem1 = tabs[0];
        bar.menuItem2 = tabs[1];
        bar.menuItem3 = tabs[2];
        bar.menuItem4 = tabs[3];
        bar.menuItem5 = tabs[4];
        GameObject panel = Part(go, "Panel 0");
        panel.SetActive(false);
        BuildMenuGroup group = Add<BuildMenuGroup>(panel);
        group.nameText = Get<tk2dTextMesh>(Part(panel, "Name", typeof(tk2dTextMesh)));
        group.costText = Get<tk2dTextMesh>(Part(panel, "Cost", typeof(tk2dTextMesh)));
        foreach (int id in ids)
        {
            GameObject button = Part(panel, "Turret " + id, typeof(tk2dSprite), typeof(tk2dUIItem));
            Get<tk2dUIItem>(button).isHoverEnabled = true;
            BuildMenuItem item = Add<BuildMenuItem>(button);
            item.id = id;
            item.selector = Part(button, "Selector");
            item.shortcutKey = Get<tk2dTextMesh>(Part(button, "Key", typeof(tk2dTextMesh)));
        }
        anchor.SetActive(true);
        return group;
    }

    // The pad's radial quick menu (blurring the main camera behind it): a ring of category icons (a mouse click on one
    // picks it), each with its group of turret buttons on the lower ring (hidden until it is picked); categories[c]
    // holds the turret ids of category c.
    public static QuickMenuBase QuickMenu(params int[][] categories)
    {
        string[] names = { "Cannon", "Utilities", "Laser", "Acid", "Rockets" };
        Add<BlurEffect>(UnityEngine.Camera.main.gameObject);
        GameObject go = Inactive("Quick Menu", Vector3.zero);
        QuickMenuBase menu = Add<QuickMenuBase>(go);
        menu.quickMenuCam = Part(go, "Quick Menu Camera");
        menu.darken = Get<Renderer>(Part(go, "Darken", typeof(Renderer)));
        GameObject ring = menu.quickMenuMainRing = Part(go, "Main Ring");
        menu.mainRingSelector = Part(ring, "Selector");
        menu.mainText = Get<tk2dTextMesh>(Part(ring, "Name", typeof(tk2dTextMesh)));
        Add<DynamicTextSize>(menu.mainText.gameObject).maxWidth = 10;
        menu.costText = Get<tk2dTextMesh>(Part(ring, "Cost", typeof(tk2dTextMesh)));
        menu.crystalIcon = Get<Renderer>(Part(ring, "Crystal", typeof(Renderer)));
        menu.money = Get<tk2dTextMesh>(Part(ring, "Money", typeof(tk2dTextMesh)));
        GameObject lower = menu.quickMenuLowerRing = Part(go, "Lower Ring", typeof(tk2dSprite), typeof(Renderer));
        QuickMenuLower lowerRing = Add<QuickMenuLower>(lower);
        menu.categoryIcons = new GameObject[categories.Length];
        menu.categoryIconsOn = new GameObject[categories.Length];
        menu.turretCategories = new QuickMenuTurretGroup[categories.Length];
        lowerRing.turretGroups = new GameObject[categories.Length];
        for (int c = 0; c < categories.Length; c++)
        {
            GameObject icon = menu.categoryIcons[c] = Part(ring, names[c], typeof(tk2dUIItem));
            double angle = c * 2 * Math.PI / categories.Length;
            icon.transform.localPosition = new Vector3((float)Math.Sin(angle), (float)Math.Cos(angle), 0) * 5;
            QuickMenuMouseButton click = Add<QuickMenuMouseButton>(icon);
            click.target = go;
            click.message = "SelectCategory";
            click.args = c;
            menu.categoryIconsOn[c] = Part(icon, "On");
            GameObject group = lowerRing.turretGroups[c] = Part(lower, "Group " + c);
            group.SetActive(false);
            QuickMenuTurretGroup turrets = menu.turretCategories[c] = Add<QuickMenuTurretGroup>(group);
            turrets.turretGraphics = new tk2dSprite[categories[c].Length];
            for (int t = 0; t < categories[c].Length; t++)
            {
                GameObject button = Part(group, "Turret " + categories[c][t], typeof(tk2dSprite), typeof(tk2dUIItem));
                turrets.turretGraphics[t] = Get<tk2dSprite>(button);
                QuickMenuItem item = Add<QuickMenuItem>(button);
                item.id = categories[c][t];
                item.groupID = t;
                item.quickMenu = menu;
                item.selector = Part(button, "Selector");
                item.shortcutKey = Get<tk2dTextMesh>(Part(button, "Key", typeof(tk2dTextMesh), typeof(Renderer)));
            }
        }
        go.SetActive(true);
        return menu;
    }

    // "Turrets/Harvester" (turret id 16): digs the nearest crystal node (Crystals layer) into crystal chunks, which are
    // crystal pickups; sold from its sell menu.
    public static GameObject Harvester()
    {
        Harvester harvester = Constructed<Harvester>("Harvester", "Construction Smoke");
        GameObject go = harvester.gameObject;
        harvester.anim = Get<tk2dSpriteAnimator>(harvester.spriteTransform.gameObject);
        harvester.plusIcon = Get<tk2dSprite>(Part(go, "Plus Icon", typeof(tk2dSprite), typeof(Renderer)));
        harvester.smoke = Particles(go, "Smoke");
        harvester.smoke2 = Particles(go, "Smoke 2");
        harvester.sparks = Particles(go, "Sparks");
        harvester.flashes = Particles(go, "Flashes");
        harvester.crystalChunk = Crystal();
        harvester.crystalLayer = Mask("Crystals");
        Host.RegisterPrefab("Turrets/Harvester", go);
        return go;
    }

    // "Turrets/Beacon" (turret id 15): a decoy the kaiju go for; upgraded, its bolts of lightning strike them.
    public static GameObject Beacon()
    {
        Beacon beacon = Constructed<Beacon>("Beacon", "Construction Dust");
        beacon.fireSound = Sound("beacon_zap");
        beacon.bolts = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            beacon.bolts[i] = Part(beacon.gameObject, "Bolt " + i, typeof(Renderer));
            beacon.bolts[i].SetActive(false);
        }
        Host.RegisterPrefab("Turrets/Beacon", beacon.gameObject);
        return beacon.gameObject;
    }

    // "Turrets/Barricade" (turret id 17, which its inspector holds): a wall the kaiju stop at; the dust on it shows
    // it mending itself.
    public static GameObject Barricade()
    {
        Barricade barricade = Building<Barricade>("Barricade", new Vector3(3, 1, 1.5f));
        barricade.id = 17;
        Add<ParticleSystem>(barricade.gameObject);
        Host.RegisterPrefab("Turrets/Barricade", barricade.gameObject);
        return barricade.gameObject;
    }

    // "Turrets/Mine" (turret id 18, which its inspector holds): lies flat (a trigger, the kaiju walk onto it) and blows
    // up, or throws cluster bombs when upgraded.
    public static GameObject Mine()
    {
        Mine mine = Building<Mine>("Mine", new Vector3(1.5f, 1, 1.5f));
        Get<BoxCollider>(mine.gameObject).isTrigger = true;
        mine.id = 18;
        mine.explosion = Effect("Mine Explosion", 1);
        mine.audioClip = Sound("mine_armed");
        mine.clusterBombs = Cluster<ClusterBomb>(3, Explosion("Cluster Explosion"));
        Host.RegisterPrefab("Turrets/Mine", mine.gameObject);
        return mine.gameObject;
    }

    // "Turrets/OrbitalStrike" (turret id 19): a main laser from orbit, then three more that fall around it.
    public static GameObject OrbitalStrike()
    {
        GameObject go = Host.Prefab("Orbital Strike");
        OrbitalStrike strike = Add<OrbitalStrike>(go);
        strike.mainLaser = Part(go, "Main Laser", typeof(ParticleSystem));
        strike.mainLaser.SetActive(false);
        strike.subLasers = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            strike.subLasers[i] = Part(go, "Laser " + i, typeof(ParticleSystem));
        }
        strike.sfx = Sound("orbital_strike");
        Host.RegisterPrefab("Turrets/OrbitalStrike", go);
        return go;
    }

    // A crystal node of the map (tag LargeCrystal, Crystals layer) holding value crystals: its sprite shrinks as it is
    // harvested; its build range shows while a Harvester is being placed.
    public static Crystal CrystalNode(Vector3 position, float value)
    {
        GameObject go = Inactive("Crystal Node", position);
        go.tag = "LargeCrystal";
        go.layer = Layer("Crystals");
        Add<SphereCollider>(go).radius = 1.5f;
        Crystal crystal = Add<Crystal>(go);
        crystal.crystalValue = value;
        crystal.spriteValue = new[]
        {
            new CrystalValueSprite { crystalValue = 0, sprite = "crystal_small" },
            new CrystalValueSprite { crystalValue = 20, sprite = "crystal_medium" },
            new CrystalValueSprite { crystalValue = 40, sprite = "crystal_large" }
        };
        crystal.sprite = Get<tk2dSprite>(Part(go, "Sprite", typeof(tk2dSprite), typeof(Renderer)));
        crystal.buildingLayer = Mask("Buildings");
        crystal.buildRangeIndicator = Get<Renderer>(Part(go, "Build Range", typeof(tk2dSprite), typeof(Renderer)));
        go.SetActive(true);
        return crystal;
    }

    // A generator of the city (tag Building) whose lights flicker.
    public static Generator Generator(Vector3 position)
    {
        GameObject go = Inactive("Generator", position);
        go.tag = "Building";
        go.layer = Layer("Buildings");
        Add<BoxCollider>(go).size = new Vector3(3, 1, 3);
        Generator generator = Add<Generator>(go);
        generator.spriteTransform = Part(go, "Sprite", typeof(tk2dSprite), typeof(Renderer)).transform;
        generator.lights = Get<tk2dSprite>(Part(go, "Lights", typeof(tk2dSprite), typeof(Renderer)));
        go.SetActive(true);
        return generator;
    }

    // A building prefab of the turret table (tag Player, Buildings layer, its base as box): sprite, health bar, rubble.
    static T Building<T>(string name, Vector3 size) where T : Building
    {
        GameObject go = Host.Prefab(name);
        go.tag = "Player";
        go.layer = Layer("Buildings");
        BoxCollider box = Add<BoxCollider>(go);
        box.size = size;
        box.center = new Vector3(0, 0.5f, 0);
        T building = Add<T>(go);
        building.spriteTransform = Part(go, "Sprite", typeof(tk2dSprite), typeof(tk2dSpriteAnimator), typeof(Renderer)).transform;
        building.healthBar = Bar(go, "Health Bar");
        building.destroyed = Host.Prefab(name + " Rubble");
        DestroyedBuilding rubble = Add<DestroyedBuilding>(building.destroyed);
        rubble.sprite = Add<tk2dSprite>(building.destroyed);
        rubble.smoke = Add<ParticleSystem>(building.destroyed);
        return building;
    }

    // A sellable building built on the spot: the drop crate, the build bar and its dust, the smoke when done, the sell menu.
    static T Constructed<T>(string name, string dust) where T : SellableBuilding
    {
        T building = Building<T>(name, new Vector3(3, 1, 3));
        building.buildBar = Bar(building.gameObject, "Build Bar");
        building.constructionEffect = Particles(building.gameObject, dust);
        building.dropCratePrefab = DropCrate();
        building.buildCompleteSmoke = Effect("Build Complete Smoke", 1);
        building.sellSound = Sound("sell");
        building.sellMenu = Part(building.gameObject, "Sell Menu");
        building.sellMenu.SetActive(false);
        return building;
    }
}
