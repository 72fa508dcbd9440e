/*
 * Drives scene changes through the test Host and checks which scene ends up loaded. Each test
 * first calls Prepare, which clears the Host and the static LoadingScreen.isLoading flag and
 * registers a builder for the loading scene and for each named scene. The test then loads a scene
 * and advances frames with Host.Step or Host.Run. The tests cover the loading path, the engagement
 * screen, the credits and the analytics object, along with values kept in MyPlayerPrefs. Host,
 * LoadingScreen and MyPlayerPrefs hold static state shared by all tests, so Prepare (directly or
 * through RollCredits) must come before anything else.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Level;

public class SceneFlowTests
{
    // A fresh start with the loading scene as the game has it (LoadingScreen with its text and streaming message) and
    // the named scenes, each holding one object of that name.
    static void Prepare(params string[] scenes)
    {
        Host.Reset();
        LoadingScreen.isLoading = false; // static: reset by the loading scene of an earlier test, if it ran
        Host.RegisterScene("LoadingScreen", () =>
        {
            // In Unity, Awake runs at once for a component added to an active object. Building the
            // object inactive lets LoadingScreen get its text mesh and streaming message before
            // SetActive(true) wakes it.
            var go = new GameObject("LoadingScreen");
            go.SetActive(false);
            var loading = Add<LoadingScreen>(go);
            var text = new GameObject("Text");
            text.transform.parent = go.transform;
            loading.textMesh = Add<tk2dTextMesh>(text);
            loading.streamingLevelMessage = new GameObject("Streaming");
            loading.streamingLevelMessage.transform.parent = go.transform;
            go.SetActive(true);
        });
        foreach (string scene in scenes)
        {
            // Each builder makes one object carrying the scene's own name, which GameObject.Find
            // checks after a load. The foreach variable is fresh on each pass, so each lambda
            // keeps its own name.
            Host.RegisterScene(scene, () => new GameObject(scene));
        }
    }

    [Fact]
    public void LoadLevelGoesThroughTheLoadingSceneToTheAskedOne()
    {
        Prepare("Map", "Menu");
        // timeScale starts at 0 so the check below shows that LoadLevel sets it back to 1.
        Time.timeScale = 0;
        LoadingScreen.LoadLevel("Map");
        // LoadLevel switches to the loading scene at once; the scene that was asked for only
        // arrives after a Host.Step.
        Assert.Equal("LoadingScreen", Application.loadedLevelName);
        Assert.Equal(1, Time.timeScale);
        LoadingScreen.LoadLevel("Menu"); // already loading: ignored
        Host.Step();
        Assert.Equal("Map", Application.loadedLevelName);
        Assert.True(GameObject.Find("Map"));
        // Once Map is in, isLoading is cleared, so the next LoadLevel call is taken rather than
        // ignored.
        Assert.False(LoadingScreen.isLoading);

        LoadingScreen.LoadLevel("Menu");
        Host.Step();
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Fact]
    public void TheLoadingSceneWithNothingAskedStaysAndSaysSo()
    {
        Prepare();
        LoadingScreen.levelToLoad = string.Empty; // as at start-up
        Application.LoadLevel("LoadingScreen");
        // After 0.3 s in the loading scene with an empty level name, the test expects the error in
        // the Host log, the scene unchanged and the text showing one dot.
        Host.Run(0.3f);
        Assert.Equal("LoadingScreen", Application.loadedLevelName);
        Assert.Contains("Error: No level to load", Host.Log);
        Assert.Equal("Loading.", ((tk2dTextMesh)GameObject.Find("LoadingScreen/Text").GetComponent(typeof(tk2dTextMesh))).text);
    }

    [Fact]
    public void TheEngagementScreenOpensTheMenu()
    {
        Prepare("Menu");
        // The Engagement scene holds only UserEngagement; one Step after loading it, the Menu
        // scene is expected.
        Host.RegisterScene("Engagement", () => Add<UserEngagement>(new GameObject("UserEngagement")));
        Application.LoadLevel("Engagement");
        Host.Step();
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    /// <summary>
    /// Sets up the credits with a saved level value and science points, so the tests below can
    /// check that both are wiped when the credits hand over to Splash.
    /// </summary>
    static void RollCredits()
    {
        Prepare("Splash");
        Host.RegisterScene("Credits", () => Add<ThankYou>(new GameObject("ThankYou")));
        MyPlayerPrefs.SetInt("Level6.5", 4);
        MyPlayerPrefs.SetInt("sciencePoints", 120);
        Application.LoadLevel("Credits");
    }

    [Fact]
    public void TheCreditsClearTheSavedGameAndReturnToTheSplashAfter64Seconds()
    {
        RollCredits();
        // 63.9 s is just under the 64 s limit, and the extra 0.2 s crosses it.
        Host.Run(63.9f);
        Assert.Equal("Credits", Application.loadedLevelName);
        Host.Run(0.2f);
        Assert.Equal("Splash", Application.loadedLevelName);
        // The level key is removed outright, while sciencePoints reads back as 0.
        Assert.False(MyPlayerPrefs.HasKey("Level6.5"));
        Assert.Equal(0, MyPlayerPrefs.GetInt("sciencePoints"));
    }

    [Fact]
    public void SkippingTheCreditsDoesTheSame()
    {
        RollCredits();
        Host.Run(1f);
        // Space pressed after 1 s skips the rest; 0.1 s later Splash is expected.
        Host.PressKey("space");
        Host.Run(0.1f);
        Assert.Equal("Splash", Application.loadedLevelName);
        Assert.False(MyPlayerPrefs.HasKey("Level6.5"));
    }

    // The menu scene holds the analytics object: it starts the SDK once, lives on through later scenes (a copy that
    // comes with the menu again is dropped), and reports the session when the player quits.
    [Fact]
    public void AnalyticsStartsOnceLivesOnAndReportsQuitting()
    {
        Prepare("Map");
        UnityAnalyticsIntegration copy = null;
        // copy keeps the UnityAnalyticsIntegration made each time Menu is built, so the one from
        // the second Menu can be checked after it is dropped.
        Host.RegisterScene("Menu", () => copy = Add<UnityAnalyticsIntegration>(new GameObject("UnityAnalytics")));
        Application.LoadLevel("Menu");
        var first = UnityAnalyticsIntegration.main;
        // Single fails unless exactly one analytics call has been made by this point.
        Assert.Equal("YOUR_UNITY_ANALYTICS_PROJECT_ID", Host.AnalyticsCalls.Single().data["appId"]);
        Application.LoadLevel("Map");
        Application.LoadLevel("Menu");
        Host.Step();
        Assert.True(first);
        Assert.Same(first, UnityAnalyticsIntegration.main);
        // The check is written as copy == null rather than Assert.Null because Unity's overloaded
        // equality makes a destroyed component compare equal to null.
        Assert.True(copy == null);

        MyPlayerPrefs.SetInt("sciencePoints", 30);
        Host.Quit();
        // The OnQuit call carries the sciencePoints value saved just before Host.Quit.
        Assert.Equal(30, Host.AnalyticsCalls.Single(c => c.name == "OnQuit").data["sciencePoints"]);
    }
}
