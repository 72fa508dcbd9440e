/*
 * Tests HUD helper components one at a time, each on a small scene: mostly EffectsTests.Level plus
 * objects built inactive by Inactive so their fields are set before they wake. The input-mode
 * statics on InputUtility are cleared on construction and in Dispose, which xUnit calls after each
 * test, since some tests switch to gamepad mode. Tests drive input through Host (keys, pad, mouse,
 * hover), advance frames with Host.Step or time with Host.Run, then check positions, visibility or
 * values.
 */
using System;
using UnityEngine;
using Xunit;
using static Level;

public class HudHelperTests : IDisposable
{
    /// <summary>
    /// Host.Reset runs first, then Dispose clears the input statics before the test starts.
    /// </summary>
    public HudHelperTests()
    {
        Host.Reset();
        Dispose();
    }

    // Whoever decides the input mode sets these statics; start and leave them as a fresh start has them.
    public void Dispose()
    {
        InputUtility.gamepadMode = false;
        InputUtility.disableInput = false;
    }

    // An object made inactive, so that fields are set before its Awake as the inspector's would be.
    static GameObject Inactive(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.SetActive(false);
        return go;
    }

    [Fact]
    public void TheObjectivesBoxSlidesOpenAndShutOnItsShortcut()
    {
        EffectsTests.Level();
        var box = Inactive("Objectives", Camera.main.transform);
        var slide = Add<SlideBox>(box);
        slide.open = false;
        slide.openPos = new Vector3(0, 4, 0);
        slide.closePos = new Vector3(0, 8, 0);
        slide.keyboardShortcut = KeyCode.F1;
        // The box starts at its closed position, y = 8; each F1 press moves it to the other end
        // within a second.
        box.transform.localPosition = slide.closePos;
        box.SetActive(true);

        Host.Run(0.5f);
        Assert.Equal(8f, box.transform.localPosition.y, 3);
        Host.PressKey(KeyCode.F1);
        Host.Run(1f);
        Assert.Equal(4f, box.transform.localPosition.y, 2);
        Host.PressKey(KeyCode.F1);
        Host.Run(1f);
        Assert.Equal(8f, box.transform.localPosition.y, 2);
    }

    [Fact]
    public void PromptsFollowTheInputModeAndThePlatform()
    {
        var hud = new GameObject("Tutorial");
        var prompt = new GameObject("PadPrompt");
        Renderer icon = Add<Renderer>(prompt);
        Add<GamepadPrompts>(prompt);
        var swap = Add<ActiveTutorialSwapper>(hud);
        swap.gamepad = new GameObject("PadTutorial");
        swap.keyboard = new GameObject("KeyTutorial");
        var menus = Inactive("Menus");
        var menu = Add<XboxPCMenuSwaper>(menus);
        menu.pcMenu = new GameObject("PC");
        menu.xboxMenu = new GameObject("Xbox");
        menus.SetActive(true);

        // Keyboard mode first: the pad icon is hidden and the keyboard tutorial shown; gamepad
        // mode swaps both, while the menu stays the PC one either way.
        Host.Step();
        Assert.False(icon.enabled);
        Assert.True(swap.keyboard.activeInHierarchy && !swap.gamepad.activeInHierarchy);
        InputUtility.gamepadMode = true;
        Host.Step();
        Assert.True(icon.enabled);
        Assert.True(swap.gamepad.activeInHierarchy && !swap.keyboard.activeInHierarchy);
        Assert.True(menu.pcMenu.activeInHierarchy && !menu.xboxMenu.activeInHierarchy);
    }

    [Fact]
    public void TheIndicatorArrowShowsAndPointsAtTheCommanderOnlyWhenHeIsOffScreen()
    {
        EffectsTests.Level();
        var commander = new GameObject("Commander");
        commander.tag = "Commander";
        Add<Renderer>(TestLevel.Child(commander, "Body"));
        // At (30, 0, 0) the Commander is off screen to the right, so the arrow shows and faces +x;
        // moved to (0, 0, -30) it faces -z; at (2, 0, 2) he is on screen and the model hides.
        commander.transform.position = new Vector3(30, 0, 0);
        var go = Inactive("CommanderArrow");
        var arrow = Add<IndicatorArrow>(go);
        arrow.pointAtCommander = true;
        arrow.model = TestLevel.Child(go, "Model");
        go.SetActive(true);

        Host.Step();
        // The arrow moves itself under the camera.
        Assert.Same(Camera.main.transform, go.transform.parent);
        Assert.True(arrow.model.activeInHierarchy);
        Assert.Equal(1f, go.transform.forward.x, 3);
        commander.transform.position = new Vector3(0, 0, -30);
        Host.Step();
        Assert.Equal(-1f, go.transform.forward.z, 3);
        commander.transform.position = new Vector3(2, 0, 2);
        Host.Step();
        Assert.False(arrow.model.activeInHierarchy);
    }

    [Fact]
    public void TheCameraBlursBehindAMenuAndShowsTheAutoFillPrompt()
    {
        EffectsTests.Level();
        GameObject cam = Camera.main.gameObject;
        var blur = Add<Blur>(cam);
        blur.enabled = false;
        Add<BlurEffect>(cam).blur = blur;
        var hint = Inactive("AutoFill", cam.transform);
        Add<AutoFillPrompt>(hint).prompt = new GameObject("Prompt");
        hint.SetActive(true);

        // Time is stopped as behind a menu, yet within a second of host stepping the blur is on at
        // a size of 1.5 to 2 and the prompt shows.
        Time.timeScale = 0;
        Camera.main.SendMessage("SetBlur", true);
        Camera.main.BroadcastMessage("ShowAutoFillPrompt");
        Host.Run(1f);
        Assert.True(blur.enabled);
        Assert.InRange(blur.blurSize, 1.5f, 2f);
        Assert.True(GameObject.Find("Prompt").activeInHierarchy);

        // With time running again, 0.3 s is enough for the blur to switch off at size 0 and the
        // prompt to hide.
        Time.timeScale = 1;
        Camera.main.SendMessage("SetBlur", false);
        Camera.main.BroadcastMessage("HideAutoFillPrompt");
        Host.Run(0.3f);
        Assert.False(blur.enabled);
        Assert.Equal(0f, blur.blurSize);
        Assert.False(hint.GetComponent<AutoFillPrompt>().prompt.activeInHierarchy);
    }

    [Fact]
    public void ASliderFollowsTheMouseDragAndThePadWhileHighlighted()
    {
        EffectsTests.Level();
        var go = Inactive("MusicSlider");
        go.transform.localScale = new Vector3(4, 1, 1);
        Add<BoxCollider>(go);
        var bar = Add<tk2dUIProgressBar>(go);
        var slider = Add<SliderBar>(go);
        slider.text = Add<tk2dTextMesh>(TestLevel.Child(go, "Label"));
        go.SetActive(true);

        // Converts one world unit to pixels for the orthographic camera, whose view height is
        // twice its size.
        float pixelsPerUnit = Screen.height / (2 * Camera.main.orthographicSize);
        // The mouse goes one unit right of the screen centre; the slider is scaled to 4 units wide
        // around the centre, so a click there lands a quarter past the middle: 0.5 + 1/4 = 0.75.
        Host.SetMouse(new Vector3(Screen.width / 2f + pixelsPerUnit, Screen.height / 2f, 0));
        Host.HoldMouse(0, true);
        Host.Step();
        Host.HoldMouse(0, false);
        Assert.Equal(0.75f, bar.Value, 3);

        InputUtility.gamepadMode = true;
        // Highlighted in gamepad mode, one D-pad press takes 0.1 and the held stick the rest; the
        // expected value counts 30 steps of 0.01, giving 0.75 - 0.1 - 0.3 = 0.35, and the label
        // colour changes (blue below 0.5).
        slider.SendMessage("Highlight");
        Host.PressPad("DPadLeft");
        Host.SetPadAxis("LeftStickX", -1);
        Host.Run(0.5f);
        Assert.Equal(0.75f - 0.1f - 30 * 0.01f, bar.Value, 3);
        Assert.True(slider.text.color.b < 0.5f);

        InputUtility.gamepadMode = false;
        // Back in mouse mode, a hover in and out leaves the value at 0.35.
        tk2dUIItem item = go.GetComponent<tk2dUIItem>();
        Host.Hover(item, true);
        Host.Hover(item, false);
        Host.Run(0.5f);
        Assert.Equal(0.35f, bar.Value, 3);
    }

    [Fact]
    public void ALongTurretDescriptionScrollsAcrossAndStartsAgain()
    {
        var panel = new GameObject("Description");
        var text = Add<tk2dTextMesh>(TestLevel.Child(panel, "Text"));
        text.text = "Fires four shells";
        var scroll = Add<TurretDescScrolling>(panel);
        scroll.descriptionText = text;
        // Width of the text as laid out, used to wait long enough for one full scroll.
        float width = text.GetMeshDimensionsForString(text.text).x;

        // The text holds at x = 0 at first, is at about -2.5 3.5 s in, and after a further width -
        // 2 seconds has started over near 0; new text resets it to 0 at once.
        Host.Run(0.5f);
        Assert.Equal(0f, text.transform.localPosition.x);
        Host.Run(3f);
        Assert.Equal(-2.5f, text.transform.localPosition.x, 1);
        Host.Run(width - 2f);
        Assert.True(text.transform.localPosition.x > -1);
        text.text = "Slows monsters";
        Host.Step();
        Assert.Equal(0f, text.transform.localPosition.x);
    }

    [Theory]
    [InlineData(2, "RangeLarge")]
    [InlineData(1, "RangeSmall")]
    public void TheBuildRangeIndicatorShowsTheUpgradedRangeOnceBought(int upgrade, string sprite)
    {
        // Upgrade level 2 picks the large range sprite and level 1 the small one.
        MyPlayerPrefs.SetInt("buildrangeupgrade", upgrade);
        var go = new GameObject("BuildRange");
        var s = Add<tk2dSprite>(go);
        var swap = Add<BuildRangeIndicatorTextureSwap>(go);
        swap.smallSprite = "RangeSmall";
        swap.largeSprite = "RangeLarge";
        Host.Step();
        Assert.Equal(sprite, s.CurrentSprite.name);
    }
}
