/*
 * Builds a level scene by hand and runs Sequence, DialogueBox, GameController pausing and
 * LevelCutscene through the Host, frame by frame. Scene assembles the audio manager, the tagged
 * Commander, and the main camera with its MoveCamera, results receiver and DialogueBox. Game adds
 * the GameController with the HUD objects it needs, and Item and MakeSequence build the steps a
 * Sequence walks through. Objects whose fields must be set before they wake are built inactive and
 * switched on last. The tests read static flags such as Sequence.allowConstruction,
 * Sequence.isDone, GameController.paused and LevelCutscene.cutscenePlaying, and each test starts
 * with Host.Reset.
 */
using UnityEngine;
using UnityEngine.Audio;
using Xunit;
using static Level;
using static TestLevel;

public class SequenceTests
{
    // Stands where the level's results screen would: the end of the level is broadcast to the camera.
    class ResultsReceiver : MonoBehaviour
    {
        public bool shown;

        /// <summary>
        /// This method is private and never called here; it is reached by name as a Unity message.
        /// shown keeps the win flag it was given, false until a winning end arrives.
        /// </summary>
        void ShowResultsScreen(bool win)
        {
            shown = win;
        }
    }

    // What the level scene holds for a sequence: the audio manager, the main camera with MoveCamera, the
    // DialogueBox under it and the results screen, the Commander, the MonsterController.
    static DialogueBox Scene(out MoveCamera move, out ResultsReceiver results)
    {
        var audio = Add<AudioManager>(new GameObject("AudioManager"));
        audio.masterMixer = new AudioMixer();
        audio.sfxGroup = new AudioMixerGroup();
        audio.paused = new AudioMixerSnapshot();
        audio.unpaused = new AudioMixerSnapshot();
        // The Commander is found by tag, so a bare tagged object is enough.
        new GameObject("Commander").tag = "Commander";
        Add<MonsterController>(new GameObject("MonsterController"));

        var cam = new GameObject("MainCamera");
        cam.tag = "MainCamera";
        // Pitched 90 degrees about x, the camera looks straight down onto the x–z ground.
        cam.transform.eulerAngles = new Vector3(90, 0, 0);
        Add<Camera>(cam);
        move = Add<MoveCamera>(cam);
        move.upperLeft = Child(cam, "UpperLeft").transform;
        move.lowerRight = Child(cam, "LowerRight").transform;
        // The receiver sits on the camera object itself, so the end-of-level message sent to the
        // camera reaches it.
        results = Add<ResultsReceiver>(cam);

        var go = Child(cam, "DialogueBox");
        // The box stays inactive until its image, name, text, arrow and box children are assigned,
        // then SetActive(true) wakes DialogueBox with all of them set.
        go.SetActive(false);
        Add<AudioSource>(go);
        var box = Add<DialogueBox>(go);
        box.image = Add<tk2dSprite>(Child(go, "Image"));
        box.nameBox = Add<tk2dTextMesh>(Child(go, "Name"));
        box.text = Add<tk2dTextMesh>(Child(go, "Text"));
        box.continueArrow = Child(go, "Arrow");
        box.dialogueBox = Child(go, "Box");
        go.SetActive(true);
        return box;
    }

    // The GameController with the HUD objects its Awake looks up under the main camera.
    static GameController Game()
    {
        var cam = GameObject.Find("MainCamera");
        var hud = Child(Child(Child(Child(cam, "HUDCamera"), "HUD"), "Anchor (UpperLeft)"), "Resources");
        Add<tk2dTextMesh>(Child(hud, "Resources Text"));
        Child(Child(Child(cam, "Unblured HUDCamera"), "Anchor (MiddleCenter)"), "Pause Screen");
        var go = new GameObject("GameController");
        go.tag = "GameController";
        // The object stays inactive until rangeIndicator and its sprite exist, so GameController
        // wakes with them in place.
        go.SetActive(false);
        var game = Add<GameController>(go);
        game.rangeIndicator = new GameObject("RangeIndicator");
        Add<tk2dSprite>(game.rangeIndicator);
        go.SetActive(true);
        return game;
    }

    static SequenceItem Item(string dialogue, bool click = false, float timed = 0, bool allow = false)
    {
        // Both object lists start as empty arrays, not null; tests swap in their own arrays where
        // an item should switch objects on or off.
        return new SequenceItem { dialogue = dialogue, continueWithMouseClick = click, timed = timed, allowConstruction = allow,
            setActive = new GameObject[0], deactivate = new GameObject[0] };
    }

    static Sequence MakeSequence(params SequenceItem[] items)
    {
        var go = new GameObject("Sequence");
        go.SetActive(false);
        var sequence = Add<Sequence>(go);
        sequence.sequence = items;
        // The Spawner child starts off; the first test expects a child of the Sequence to be
        // active once the sequence is done.
        Child(go, "Spawner").SetActive(false);
        go.SetActive(true);
        return sequence;
    }

    [Fact]
    public void ASequenceTypesItsDialogueStepsOnClickPadAndTimerThenEndsTheLevel()
    {
        Host.Reset();
        var box = Scene(out var move, out var results);
        var crater = new GameObject("Crater").transform;
        crater.position = new Vector3(12, 0, 6);
        var marker = new GameObject("Marker");
        marker.SetActive(false);
        // The first item is a click-to-continue line that moves the camera to the crater and turns
        // the marker on. The second is a silent 2 s wait that turns the marker off. The third is a
        // timed line that allows construction.
        var talk = Item("Tutorial.Welcome", click: true);
        talk.moveCameraTo = crater;
        talk.setActive = new[] { marker };
        var wait = Item("", timed: 2);
        wait.deactivate = new[] { marker };
        var sequence = MakeSequence(talk, wait, Item("Tutorial.Welcome", timed: 30, allow: true));
        // 0.1 s in, the line is still typing: the full line with its prefix is already in the
        // text, but maxChars shows only the first few characters.
        Host.Run(0.1f);

        string line = "Commander, the kaiju are coming! Gather the people.";
        Assert.True(box.dialogueBox.activeInHierarchy && box.continueArrow.activeInHierarchy && box.isTyping);
        Assert.Equal("^c333f" + line, box.text.text);
        Assert.InRange(box.text.maxChars, 1, 10);
        Assert.Equal("Brian", box.nameBox.text);
        Assert.Equal("Brian", box.image.CurrentSprite.name);
        Assert.True(marker.activeInHierarchy);
        Assert.Equal(crater.position, move.focusTarget);
        Assert.False(Sequence.allowConstruction);
        Assert.True(Sequence.displayingText);

        // The first click only ends the typing, and maxChars jumps to 300; index stays 0 until a
        // second press, here Action1 on the pad.
        Host.PressMouse(0);
        Host.Step();
        Assert.False(box.isTyping);
        Assert.Equal(300, box.text.maxChars);
        Assert.Equal(0, sequence.index);
        Host.PressPad("Action1");
        Host.Step();
        Assert.Equal(1, sequence.index);
        // One more Step lets the wait item take effect. It has no dialogue, so the box is hidden
        // and the marker goes off.
        Host.Step();
        Assert.False(box.dialogueBox.activeInHierarchy);
        Assert.False(marker.activeInHierarchy);
        Assert.True(Sequence.allowConstruction);

        // 2.1 s passes the wait item's 2 s timer, and the last line appears.
        Host.Run(2.1f);
        Assert.Equal(2, sequence.index);
        Assert.True(box.dialogueBox.activeInHierarchy);
        Assert.False(Sequence.isDone);

        // After the last item, isDone is set, the box is hidden and the Spawner child is on. The
        // results arrive only about 4 s later, so the check just after this expects them not shown
        // yet.
        Host.Run(1f);
        Assert.True(Sequence.isDone);
        Assert.False(box.dialogueBox.activeInHierarchy);
        Assert.True(sequence.transform.GetChild(0).gameObject.activeInHierarchy);
        Assert.False(results.shown);
        Host.Run(4.1f);
        Assert.True(results.shown);
    }

    [Fact]
    public void APausedGameHoldsTheSequenceItsClicksAndItsTimer()
    {
        Host.Reset();
        var box = Scene(out _, out _);
        // Game adds the GameController, so the Menu pad button pauses the game.
        Game();
        var sequence = MakeSequence(Item("Menu.Loading", click: true), Item("", timed: 2), Item("", timed: 1));
        Host.Run(0.5f);
        // Menu.Loading gives a line with no speaker, so the name box stays empty.
        Assert.Equal("^c333fLoading", box.text.text);
        Assert.Equal("", box.nameBox.text);

        // While the game is paused, the click is ignored and index stays 0. After the second Menu
        // press unpauses, the next click advances the sequence.
        Host.PressPad("Menu");
        Host.Step();
        Assert.True(GameController.paused);
        Host.PressMouse(0);
        Host.Step();
        Assert.Equal(0, sequence.index);
        Host.PressPad("Menu");
        Host.Step();
        Host.PressMouse(0);
        Host.Step();
        Assert.Equal(1, sequence.index);

        // 1 s into the 2 s wait, the game is paused for 5 s and the timer holds. After unpausing,
        // 1.1 s more finishes it (1 + 1.1 > 2).
        Host.Run(1f);
        Host.PressPad("Menu");
        Host.Run(5f);
        Assert.Equal(1, sequence.index);
        Host.PressPad("Menu");
        Host.Run(1.1f);
        Assert.Equal(2, sequence.index);
    }

    [Fact]
    public void ALevelCutsceneSlidesItsFramesInAndOutThenLetsThePlayBegin()
    {
        // Frame2 sits at x = 5 but reads 105 after the first Step, so each frame is pushed 100 to
        // the right. By 2 s it has slid back to its own place, and by 7 s it has gone on to 100
        // left of it (5 - 100 = -95). By then the object has switched itself off.
        Host.Reset();
        var go = new GameObject("Cutscene");
        go.SetActive(false);
        var cutscene = Add<LevelCutscene>(go);
        cutscene.frames = new[] { Child(go, "Frame1").transform, Child(go, "Frame2").transform };
        cutscene.frames[1].localPosition = new Vector3(5, 0, 0);
        cutscene.whiteBG = Child(go, "White").transform;
        cutscene.blackBG = Add<tk2dSprite>(Child(go, "Black"));
        // The black background's alpha of 0.8 is checked again at 2 s, to three places.
        cutscene.blackBG.color = new Color(0, 0, 0, 0.8f);
        go.SetActive(true);
        Host.Step();
        Assert.True(LevelCutscene.cutscenePlaying);
        Assert.Equal(105f, cutscene.frames[1].localPosition.x);
        // whiteBG starts flat, with a y scale of 0, and is at full height (scale 1) by 2 s.
        Assert.Equal(0f, cutscene.whiteBG.localScale.y);

        Host.Run(2f);
        Assert.Equal(0f, cutscene.frames[0].localPosition.x);
        Assert.Equal(5f, cutscene.frames[1].localPosition.x);
        Assert.Equal(1f, cutscene.whiteBG.localScale.y);
        Assert.Equal(0.8f, cutscene.blackBG.color.a, 3);
        Assert.True(LevelCutscene.cutscenePlaying);

        Host.Run(5f);
        Assert.Equal(-95f, cutscene.frames[1].localPosition.x);
        Assert.False(go.activeInHierarchy);
        Assert.False(LevelCutscene.cutscenePlaying);
    }
}
