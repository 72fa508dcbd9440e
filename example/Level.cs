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

    // "Turrets/QuadCannon" (turret id 0, named as in the turret table): the turret with four barrels and its shells.
    public static GameObject QuadCannon()
    {
        GameObject shell = Host.Prefab("Quad Cannon Shell");
        Add<Bullet>(shell).layerMask = Mask("Monsters", "Terrain");
        QuadCannon turret = Turret<QuadCannon>("Quad Cannon", 4, shell);
        turret.fireSound = Sound("quad_cannon_fire");
        turret.sellSound = Sound("sell");
        return turret.gameObject;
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

    public static GameObject DropCrate()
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

    public static tk2dUIProgressBar Bar(GameObject parent, string name)
    {
        return Get<tk2dUIProgressBar>(Part(parent, name, typeof(tk2dUIProgressBar)));
    }

    public static ParticleSystem Particles(GameObject parent, string name)
    {
        return Get<ParticleSystem>(Part(parent, name, typeof(ParticleSystem)));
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
    public static GameObject Effect(string name, float life)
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

    public static AudioClip Sound(string name)
    {
        return Asset<AudioClip>("Sounds/" + name);
    }

    public static GameObject Inactive(string name, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        go.SetActive(false);
        return go;
    }

    // A child at the parent's origin; under a prefab it is part of the prefab.
    public static GameObject Part(GameObject parent, string name, params Type[] components)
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

    // "Turrets/<Name>" (class T, named as in the turret table): the body, bars, indicators and build prefabs, its
    // muzzles (four facing round, or one facing +z) on a pivot, and its shot.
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
        turret.terrainLayer = Mask("Terrain");
        turret.bullet = shot;
        turret.slottingPrefab = SlottingMenu();
        turret.dropCratePrefab = DropCrate();
        turret.buildCompleteSmoke = Effect("Build Complete Smoke", 1);
        turret.destroyed = Host.Prefab("Turret Rubble");
        Host.RegisterPrefab("Turrets/" + name.Replace(" ", ""), go);
        return turret;
    }

    // InputUtility, which the scene holds: the pad and the mouse and keys take turns as the player uses them.
    public static InputUtility InputUtility()
    {
        return Single<InputUtility>("InputUtility");
    }
}
