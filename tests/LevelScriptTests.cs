/*
 * Drives the campaign's level scripts through small hand-built scenes. Helpers make a walker, an
 * n-step Sequence, inactive objects for a script's unset GameObject fields, the camera with the
 * Commander, and the evac HQ with its timer. Each test wires a script's fields while its object is
 * inactive and then activates it. It advances time with Host.Run and Host.Step and moves the
 * sequence with NextSequence. It then asserts on the step index, which objects turned on, tile ids
 * and HUD text. MainCamera is made before anything that reads Camera.main.
 */
using System;
using UnityEngine;
using Xunit;
using static Level;
using static TestLevel;

public class LevelScriptTests
{
    // Someone who can walk onto a button: a body with a collider.
    static Transform Walker(string name, string tag)
    {
        var go = new GameObject(name);
        go.tag = tag;
        // The walker starts well away from the buttons the tests place until a test moves it. The
        // Rigidbody is there because Unity only reports trigger contacts when one of the two
        // colliders has one.
        go.transform.position = new Vector3(20, 0, 20);
        Add<Rigidbody>(go);
        Add<SphereCollider>(go);
        return go.transform;
    }

    // The level's sequence: n steps, each waiting for a NextSequence (a dialogue click, or the level script).
    static Sequence Steps(int n)
    {
        var s = Level.Intro();
        // Replaces the intro's items with n empty ones, so each step shows no dialogue, toggles no
        // objects and only waits to be moved on.
        s.sequence = new SequenceItem[n];
        for (int i = 0; i < n; i++)
        {
            s.sequence[i] = new SequenceItem { dialogue = "", setActive = new GameObject[0], deactivate = new GameObject[0] };
        }
        return s;
    }

    // Each unset GameObject field of a level script gets an inactive object of the scene, named as the field.
    static void Parts(Component script)
    {
        foreach (var f in script.GetType().GetFields())
        {
            // Only GameObject fields that are still unset get filled, so parts a test wired itself
            // are kept. Each new object starts inactive so a test can see the script turn it on.
            if (f.FieldType == typeof(GameObject) && f.GetValue(script) == null)
            {
                var go = new GameObject(f.Name);
                go.SetActive(false);
                f.SetValue(script, go);
            }
        }
    }

    // The main camera (MoveCamera follows the Commander) and the Commander.
    static Transform Scene()
    {
        // The camera is made first so that Camera.main exists for later helpers such as Evac,
        // which hangs the timer under it.
        Level.MainCamera();
        return Walker("Commander", "Commander");
    }

    // The evacuation HQ with its ship and the HUD's evac timer (its text is returned).
    static tk2dTextMesh Evac(out EvacHQ evac)
    {
        var go = new GameObject("EvacHQ");
        // The object is kept inactive until the sprite transform and the ship are set, so EvacHQ
        // starts with both.
        go.SetActive(false);
        evac = Add<EvacHQ>(go);
        evac.spriteTransform = Child(go, "Sprite").transform;
        evac.ship = Child(go, "Ship");
        Add<tk2dSprite>(evac.ship);
        Add<tk2dSpriteAnimator>(evac.ship);
        go.SetActive(true);
        // The timer is a child of Camera.main, so the camera must already exist.
        var timer = Add<EvacTimer>(Child(Camera.main.gameObject, "Evac Timer"));
        timer.text = Add<tk2dTextMesh>(Child(timer.gameObject, "Text"));
        timer.text2 = Add<tk2dTextMesh>(Child(timer.gameObject, "Shadow"));
        return timer.text;
    }

    [Fact]
    public void TheTutorialGivesCrystalsThenWaitsForAHarvester300CrystalsAndAQuadCannon()
    {
        Host.Reset();
        Level.RepairSmoke();
        Level.QuadCannon();
        Level.MainCamera();
        Level.TileMap("......", "......", "......", "......");
        Level.Grid();
        Level.HQ(Level.Tile(0, 0));
        Level.Commander(Level.Tile(1, 1));
        var game = Level.GameController(0);
        Level.PeopleController();
        var turrets = game.GetComponent<TurretManager>();
        var s = Steps(7);
        var l = Add<Level1_1>(s.gameObject);
        l.gameController = game;
        Parts(l);
        // Level.Begin runs after every part is wired and before the first NextSequence, so step 0
        // starts in a finished scene.
        Level.Begin();
        s.NextSequence();
        // GameController starts at 0 crystals, so the 250 here comes from the tutorial's first
        // step.
        Host.Run(0.1f);
        Assert.Equal(250, game.resources);

        s.NextSequence();
        Host.Step();
        Assert.True(l.keyboardHarvesterSelectTips.activeInHierarchy && !l.gamepadHarvesterRightStickTips.activeInHierarchy);
        // Choosing turret 16 swaps the keyboard tip for the gamepad tip, as the asserts on either
        // side show.
        turrets.SetTurret(16);
        Host.Step();
        Assert.True(!l.keyboardHarvesterSelectTips.activeInHierarchy && l.gamepadHarvesterRightStickTips.activeInHierarchy);
        new GameObject("Harvester"); // the tutorial finds the built Harvester by its name
        // The sequence moves on about 4 s after the Harvester appears: it is still at step 2 at
        // 3.9 s and reaches step 3 by 4.1 s.
        Host.Run(3.9f);
        Assert.Equal(2, s.index);
        Host.Run(0.2f);
        Assert.Equal(3, s.index);

        s.NextSequence();
        Host.Run(0.5f);
        Assert.Equal(4, s.index);
        // The 250 given plus 50 added makes 300, which at once moves the sequence from step 4 to
        // step 5.
        GameController.AddResources(50);
        Host.Step();
        Assert.Equal(5, s.index);

        s.NextSequence();
        turrets.SetTurret(0);
        Host.Step();
        Assert.True(!l.gamepadCannonSelectTip.activeInHierarchy && l.keyboardCannonRightStickTip.activeInHierarchy);
        // Placing the Quad Cannon on tile (3,2) must succeed. About 4 s later the sequence reaches
        // step 6, and then it finishes.
        Assert.True(Level.PlaceTurret(0, Level.Tile(3, 2)));
        Host.Run(3.9f);
        Assert.Equal(6, s.index);
        Host.Run(0.2f);
        Assert.True(Sequence.isDone);
    }

    [Theory]
    [InlineData(typeof(Level1_5), 3, "09:59")]
    [InlineData(typeof(Level2_5), 3, "07:59")]
    [InlineData(typeof(Level3_5), 2, "10:59")]
    [InlineData(typeof(Level5_5), 3, "14:19")]
    public void AnEvacLevelCallsTheShipAtItsStepWithItsTime(Type level, int step, string time)
    {
        Host.Reset();
        Scene();
        var timer = Evac(out var evac);
        var s = Steps(14);
        // The level types share no common type here, so the evac field is found by reflection on
        // the chosen type. The script is added to the sequence's own object.
        level.GetField("evac").SetValue(s.gameObject.AddComponent(level), evac);
        // Before the level's call step the timer stays empty; each pass checks it after half a
        // second and then moves on one step.
        for (int i = 0; i < step; i++)
        {
            Host.Run(0.5f);
            Assert.Equal("", timer.text);
            s.NextSequence();
        }
        Host.Run(0.5f);
        // Half a second after the call step, the timer shows the level's count, checked by its
        // leading minutes and seconds.
        Assert.StartsWith(time, timer.text);

        // only Level1.5 moves its sequence on when the ship is in at step 12
        evac.shipArrived = true;
        while (s.index < 12)
        {
            s.NextSequence();
        }
        Host.Step();
        Assert.Equal(level == typeof(Level1_5) ? 13 : 12, s.index);
    }

    [Fact]
    public void TheTrainStopsAtASwitchTillTheCommanderTurnsItOnThenFallsAndTheAvalancheChasesTheEvac()
    {
        Host.Reset();
        var commander = Scene();
        var timer = Evac(out var evac);
        var go = new GameObject("Level4.5");
        go.SetActive(false);
        var l = Add<Level4_5>(go);
        l.evac = evac;
        // The acceleration and brake force drive the train from z = -10 toward the switch at z =
        // -5.
        l.accel = 2;
        l.brakeForce = 10;
        l.train = new GameObject("Train").transform;
        l.train.position = new Vector3(0, 0, -10);
        l.trainAudio = Add<AudioSource>(l.train.gameObject);
        l.brakingSound = Add<AudioSource>(go);
        l.brakingSound.clip = Host.Clip("brakes", 5);
        var button = new GameObject("Switch");
        button.transform.position = new Vector3(4, 0, -5);
        Add<BoxCollider>(button).isTrigger = true;
        l.switches = new[] { Add<ButtonTrigger>(button) };
        l.triggerMonsters = new[] { new GameObject("Monster") };
        l.triggerMonsters[0].SetActive(false);
        Parts(l);
        go.SetActive(true);
        // After 3 s the train has braked to a stop between z = -7 and -5, with the brake sound
        // playing and the engine pitch at 0.5. A further second shows that it stays put and that
        // no monster wakes while the switch is off.
        Host.Run(3f);
        float z = l.train.position.z;
        Assert.InRange(z, -7f, -5f);
        Assert.True(l.brakingSound.isPlaying);
        Assert.Equal(0.5f, l.trainAudio.pitch);
        Host.Run(1f);
        Assert.Equal(z, l.train.position.z);
        Assert.False(l.triggerMonsters[0].activeInHierarchy);

        // Moving the Commander, a tagged walker with a Rigidbody, onto the switch's trigger turns
        // the switch on, and within 0.1 s the monsters are woken.
        commander.position = button.transform.position;
        Host.Run(0.1f);
        Assert.True(l.triggerMonsters[0].activeInHierarchy);
        // After 3 s the mask is shown and the train's z scale has shrunk below 1. Two seconds
        // later the train, the mask and the indicator are gone, the camera focuses on the train's
        // last position and the cutscene is active.
        Host.Run(3f);
        Assert.True(l.mask.activeInHierarchy);
        Assert.InRange(l.train.localScale.z, 0f, 0.99f);
        Host.Run(2f);
        Assert.False(l.train.gameObject.activeInHierarchy || l.mask.activeInHierarchy || l.indicator);
        Assert.Equal(l.train.position, Camera.main.GetComponent<MoveCamera>().focusTarget);
        Assert.True(l.levelCutscene.activeInHierarchy);
        Assert.False(l.avalanche.activeInHierarchy);

        // Ending the cutscene lets the level go on: within 1 s the avalanche and the move arrow
        // appear near z = -10, and the evac timer reads 00:19.
        l.levelCutscene.SetActive(false);
        Host.Run(1f);
        Assert.True(l.avalanche.activeInHierarchy && l.moveArrow.activeInHierarchy);
        Assert.InRange(l.avalanche.transform.localPosition.z, -10.1f, -9.6f);
        Assert.StartsWith("00:19", timer.text);
    }

    [Fact]
    public void TheLastLevelSlidesTheBossHudInAtStep11()
    {
        Host.Reset();
        Level.RepairSmoke();
        Scene();
        var s = Steps(12);
        var go = new GameObject("Boss HUD");
        go.SetActive(false);
        // This assignment chain adds Level6_5 to the sequence object and hands it the new
        // EndBossLaserController, which is also kept as hud.
        var hud = Add<Level6_5>(s.gameObject).bossHUD = Add<EndBossLaserController>(go);
        hud.hudTransform = Child(go, "HUD").transform;
        hud.hudTransform.localPosition = new Vector3(3, 2, 0);
        hud.chargeBar = Add<tk2dUIProgressBar>(go);
        hud.chargePercent = Add<tk2dTextMesh>(go);
        hud.turretGlow = Add<tk2dSprite>(go);
        hud.hQ = Level.HQ(Vector3.zero);
        var g = new GameObject("Generator");
        g.SetActive(false);
        var generator = Add<Generator>(g);
        generator.spriteTransform = g.transform;
        generator.lights = Add<tk2dSprite>(g);
        g.SetActive(true);
        // The same Generator fills all five generator fields, found by name through reflection.
        // Each field still gets its own progress bar on a child named Bar1 to Bar5.
        for (int i = 1; i <= 5; i++)
        {
            typeof(EndBossLaserController).GetField("generator" + i).SetValue(hud, generator);
            typeof(EndBossLaserController).GetField("generator" + i + "Bar").SetValue(hud, Add<tk2dUIProgressBar>(Child(go, "Bar" + i)));
        }
        go.SetActive(true);
        while (s.index < 10)
        {
            s.NextSequence();
        }
        // One second after step 10, the HUD has slid from x = 3 to x = -5, keeping y at 2. Step 11
        // brings it back to x = 3 within 2 s.
        Host.Run(1f);
        Assert.Equal(new Vector3(-5, 2, 0), hud.hudTransform.localPosition);
        s.NextSequence();
        Host.Run(2f);
        Assert.Equal(3f, hud.hudTransform.localPosition.x, 2);
    }

    [Fact]
    public void CameraSnapRidesOnTheMainCameraAtItsOffset()
    {
        Host.Reset();
        var cam = Level.MainCamera();
        var go = new GameObject("Snow");
        go.SetActive(false);
        Add<CameraSnap>(go).offSet = new Vector3(1, 2, 3);
        go.SetActive(true);
        // One step lets CameraSnap parent itself to the main camera and take offSet as its local
        // position.
        Host.Step();
        Assert.Same(cam.transform, go.transform.parent);
        Assert.Equal(new Vector3(1, 2, 3), go.transform.localPosition);
    }

    [Fact]
    public void TileMapTriggerEventChangesItsTilesOnceItsStepIsReachedAndAllItsTriggersAreOn()
    {
        Host.Reset();
        Scene();
        // Every tile of this map starts with id 2, as the asserts show.
        var map = Level.TileMap("^^^", "^^^");
        var s = Steps(3);
        var go = new GameObject("Bridge");
        go.SetActive(false);
        var e = Add<TileMapTriggerEvent>(go);
        e.map = map;
        e.sequence = s;
        // With sequenceNumber 1, the change waits for step 1 even when every trigger is on, as the
        // first assert at step 0 shows.
        e.sequenceNumber = 1;
        e.triggers = new[] { Add<ButtonTrigger>(new GameObject("A")), Add<ButtonTrigger>(new GameObject("B")) };
        var target = new GameObject("Target").transform;
        target.position = Level.Tile(2, 1);
        // A TileChange names its tile either by x and y or by a target's position. Here (0,0)
        // becomes 1 and the target's tile (2,1) becomes 3.
        e.tilesToChange = new[] { new TileChange { x = 0, y = 0, tile = 1 }, new TileChange { target = target, tile = 3 } };
        go.SetActive(true);
        e.triggers[0].on = e.triggers[1].on = true;
        Host.Run(0.5f);
        Assert.Equal(2, map.GetTileIdAtPosition(Level.Tile(0, 0), 0));

        s.NextSequence();
        // At step 1, a single trigger that is off still blocks the change. Turning it back on
        // changes the tiles within one step and leaves other tiles, such as (1,1), at 2.
        e.triggers[1].on = false;
        Host.Run(0.5f);
        Assert.Equal(2, map.GetTileIdAtPosition(Level.Tile(0, 0), 0));
        e.triggers[1].on = true;
        Host.Step();
        Assert.Equal(1, map.GetTileIdAtPosition(Level.Tile(0, 0), 0));
        Assert.Equal(3, map.GetTileIdAtPosition(target.position, 0));
        Assert.Equal(2, map.GetTileIdAtPosition(Level.Tile(1, 1), 0));
    }

    [Fact]
    public void TrafficLightsTurnGreenWhenTheCommanderAndNoOneElseStepsOnTheirButton()
    {
        Host.Reset();
        var button = new GameObject("Button");
        Add<BoxCollider>(button).isTrigger = true;
        var go = new GameObject("Traffic Lights");
        go.SetActive(false);
        var lights = Add<TrafficLights>(go);
        lights.button = Add<ButtonTrigger>(button);
        lights.sprite = Add<tk2dSprite>(go);
        go.SetActive(true);
        // With only a People walker on the button the lights stay red; once the Commander also
        // stands there, they turn green.
        Walker("Brian", "People").position = Vector3.zero;
        Host.Run(0.1f);
        Assert.Equal("traffic_lights_red", lights.sprite.CurrentSprite.name);
        Walker("Commander", "Commander").position = Vector3.zero;
        Host.Run(0.1f);
        Assert.Equal("traffic_lights_green", lights.sprite.CurrentSprite.name);
    }
}
