/*
 * Builds the Research scene by hand from GameObjects and components, then drives it through saved
 * prefs, clicks, hovers, pad presses and walking triggers. The tests check which turrets and
 * upgrades the lab offers, what buying costs, and how its windows, tabs and lessons behave. Lab
 * makes the camera with its ResearchScreen inactive, callers hang turrets, buttons or tabs beneath
 * it, and SetActive(true) wakes them together. Fill does the inspector's wiring by making a named
 * child for each empty UI field. Item and Turret add buttons to a window, and Lessons builds the
 * first-visit dialogue on a camera of its own.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ResearchLabTests
{
    // What the Research scene's inspector sets: every still-empty GameObject, tk2dUIItem (with its sprite and
    // renderer), tk2dSprite or tk2dTextMesh field of c gets a child object named after the field.
    internal static T Fill<T>(T c) where T : Component
    {
        // GetFields with no binding flags returns only public fields, so non-public fields are
        // never touched.
        foreach (FieldInfo f in c.GetType().GetFields())
        {
            Type t = f.FieldType;
            // A field that is already set, by the caller or by an earlier Fill, is kept, and
            // fields of any other type are skipped. Fill can therefore run again on the same
            // component without replacing anything.
            if (f.GetValue(c) != null || (t != typeof(GameObject) && t != typeof(tk2dUIItem) && t != typeof(tk2dSprite) && t != typeof(tk2dTextMesh)))
            {
                continue;
            }
            var go = new GameObject(f.Name);
            // Parenting under c means the child is active in the hierarchy only when c's root is,
            // which is what the tests read through activeInHierarchy.
            go.transform.parent = c.transform;
            go.SetActive(!f.Name.EndsWith("New")); // the lab's "new" badges start hidden
            // A tk2dUIItem field gets a tk2dSprite showing the sprite named after the field, plus
            // a Renderer, before the item itself is added.
            if (t == typeof(tk2dUIItem))
            {
                ((tk2dSprite)go.AddComponent(typeof(tk2dSprite))).SetSprite(f.Name);
                go.AddComponent(typeof(Renderer));
            }
            // A GameObject field takes the child itself; the other types take the component added
            // to it. For example, a GameObject field named acidNew becomes a hidden child called
            // acidNew.
            f.SetValue(c, t == typeof(GameObject) ? go : go.AddComponent(t));
        }
        return c;
    }

    // The Research scene's main camera with its ResearchScreen, windows and buttons below it, inactive until the
    // caller has added the rest: SetActive(true) then wakes it all as loading the scene does.
    internal static ResearchScreen Lab()
    {
        var cam = new GameObject("Main Camera");
        // Inactive first, so that ResearchScreen and everything the test adds under it do not wake
        // until the test activates the camera.
        cam.SetActive(false);
        cam.tag = "MainCamera";
        cam.AddComponent(typeof(Camera));
        var lab = (ResearchScreen)cam.AddComponent(typeof(ResearchScreen));
        // The turret table comes from Resources before activation; Turret reads the same asset for
        // names.
        lab.turretStats = (TextAsset)Resources.Load("TurretStats", typeof(TextAsset));
        return Fill(lab);
    }

    // A button of a lab window: its tk2dUIItem, then the component T, its fields filled.
    internal static T Item<T>(GameObject window, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.parent = window.transform;
        // Every button carries a tk2dUIItem with a Renderer beside it. Callers that need the
        // returned component's own fields set call Fill on it afterwards.
        go.AddComponent(typeof(tk2dUIItem)).gameObject.AddComponent(typeof(Renderer));
        return (T)go.AddComponent(typeof(T));
    }

    internal static TurretResearch Turret(ResearchScreen lab, GameObject window, int id)
    {
        var tr = Item<TurretResearch>(window, "Turret" + id);
        tr.id = id;
        // The name comes from row id + 1 of the tab-separated table, column 1. With id 8 that is
        // row 9, whose name the first test expects as the key Turret.Quad Acid.
        tr.turretName = "Turret." + ((TextAsset)Resources.Load("TurretStats", typeof(TextAsset))).text.Split('\n')[id + 1].Split('\t')[1];
        tr.defaultText = tr.turretName + ".Desc";
        // Blank upgrade texts, and the lab's own description label shared by every turret.
        tr.upgradeText1 = tr.upgradeText2 = tr.upgradeText3 = tr.upgradeText4 = "";
        tr.descriptionText = lab.descriptionText;
        return Fill(tr);
    }

    [Fact]
    public void ALevelDoneOpensATurretInTheLabThatSciencePointsBuyWithItsUpgrade()
    {
        Host.Reset();
        MyPlayerPrefs.SetInt("Level1.2", 1); // Quad Acid (8) comes with level 1.2, its first upgrade with 1.3
        MyPlayerPrefs.SetInt("Level1.3", 1);
        // Enough for the turret and its first upgrade: 400 - 250 - 100 leaves the 50 asserted at
        // the end.
        MyPlayerPrefs.SetInt("sciencePoints", 400);
        var lab = Lab();
        lab.gameObject.AddComponent(typeof(TurretsAchievement));
        ((CategoryNew)lab.upgradeTurretAcid.AddComponent(typeof(CategoryNew))).newIcon = lab.acidNew;
        var hud = Fill((SciencePointsHUD)lab.sciencePointsTotal.AddComponent(typeof(SciencePointsHUD)));
        var acid = Turret(lab, lab.upgradeTurretAcid, 8);
        // Activation runs the lab's start-up: the HUD shows the stored 400, and the acid window's
        // new badge lights while the window itself stays closed.
        lab.gameObject.SetActive(true);
        Host.Run(0.2f);
        Assert.Equal("400", hud.text.text);
        Assert.True(lab.acidNew.activeInHierarchy);
        Assert.False(lab.upgradeTurretAcid.activeInHierarchy);
        Assert.Equal(1, PlayerPrefs.GetInt("AllUpgrades"));

        Host.Click(lab.technologyBtn);
        Host.Click(lab.upgradeTurretAcidBtn);
        // Opening the acid window clears its new badge.
        Assert.False(lab.acidNew.activeInHierarchy);
        Assert.Equal(Language.GetText("Turret.Quad Acid"), acid.nameLabel.text);
        Host.Click(acid.turretSprite);
        // The sprite click buys the turret and the first grey icon buys upgrade 1. The second icon
        // writes nothing, since no level set here opens that upgrade.
        Host.Click(acid.upgradeIconGrey1);
        Host.Click(acid.upgradeIconGrey2);
        Assert.Equal(1, MyPlayerPrefs.GetInt("turretUnlock8"));
        Assert.Equal(1, MyPlayerPrefs.GetInt("turret8Upgrade1"));
        Assert.Equal(-1, MyPlayerPrefs.GetInt("turret8Upgrade2", -1));
        Assert.Equal(50, MyPlayerPrefs.GetInt("sciencePoints"));
        Assert.True(acid.upgradeIconGold1.gameObject.activeInHierarchy);
        // A purchase spawns an effect object named purchaseEffect(Clone).
        Assert.NotNull(GameObject.Find("purchaseEffect(Clone)"));
    }

    [Fact]
    public void TheTableAndTheLevelsDoneDecideWhichTurretsAndUpgradesTheLabOffers()
    {
        Host.Reset();
        MyPlayerPrefs.SetInt("Level1.4", 0);       // played, not won: Auto Cannon (1) offered, Barricade's upgrade not
        MyPlayerPrefs.SetInt("Level1.3", 1);
        MyPlayerPrefs.SetInt("turretUnlock17", 1); // the Barricade, bought before
        MyPlayerPrefs.SetInt("Level1.1", 1);
        MyPlayerPrefs.SetInt("turret0Upgrade1", 1);
        var lab = Lab();
        // Activation alone, with no frame run, writes each turret's offer state: 1 owned, 0
        // offered, and no key at all for anything not yet offered, which reads back as the -1
        // default.
        lab.gameObject.SetActive(true);
        Assert.Equal(1, MyPlayerPrefs.GetInt("turretUnlock0")); // "Unlocked"
        Assert.Equal(0, MyPlayerPrefs.GetInt("turretUnlock1"));
        Assert.Equal(1, MyPlayerPrefs.GetInt("turretUnlock17"));
        Assert.Equal(-1, MyPlayerPrefs.GetInt("turretUnlock2", -1));
        Assert.Equal(-1, MyPlayerPrefs.GetInt("turret17Upgrade1", -1));
        Assert.Equal(1, MyPlayerPrefs.GetInt("turret0Upgrade1"));
        Assert.Equal(0, MyPlayerPrefs.GetInt("turret16Upgrade1"));
    }

    [Fact]
    public void ATurretIsShownLockedBuyableOrOwnedAndItsFourthUpgradeOpensAfterTheOtherThree()
    {
        Host.Reset();
        MyPlayerPrefs.SetInt("Level1.2", 1);
        // Upgrades 1 to 3 of turret 0 are owned, which is what opens the fourth.
        for (int k = 1; k <= 3; k++)
        {
            MyPlayerPrefs.SetInt("turret0Upgrade" + k, 1);
        }
        // One short of the 400 the fourth upgrade costs, so the first click on it must buy
        // nothing.
        MyPlayerPrefs.SetInt("sciencePoints", 399);
        var lab = Lab();
        lab.gameObject.AddComponent(typeof(TurretsAchievement));
        ((CategoryNew)lab.upgradeTurretCannon.AddComponent(typeof(CategoryNew))).newIcon = lab.cannonNew;
        var locked = Turret(lab, lab.upgradeTurretCannon, 1);
        var buyable = Turret(lab, lab.upgradeTurretCannon, 8);
        var owned = Turret(lab, lab.upgradeTurretCannon, 0);
        lab.gameObject.SetActive(true);
        Assert.False(locked.buyButton.activeInHierarchy);
        // The locked turret shows its name as dashes and names the level that unlocks it.
        Assert.Equal("------", locked.nameLabel.text);
        Assert.Equal(Language.GetText("Map.Level") + "1.4", locked.turretLockedLabel.text);
        Assert.True(buyable.buyButton.activeInHierarchy);
        Assert.Equal("250 sp", buyable.turretLockedLabel.text);
        Assert.False(owned.buyButton.activeInHierarchy);
        Assert.Equal(0, MyPlayerPrefs.GetInt("turret0Upgrade4"));
        Assert.Equal("400sp", owned.costText4.text);
        Host.Run(0.2f);
        Assert.Equal(0, PlayerPrefs.GetInt("AllUpgrades"));

        Host.Click(lab.technologyBtn);
        Host.Click(locked.turretSprite);
        // Clicking the locked turret writes no unlock key, and the unaffordable upgrade changes
        // neither its pref nor the points.
        Host.Click(owned.upgradeIconGrey4);
        Assert.Equal(-1, MyPlayerPrefs.GetInt("turretUnlock1", -1));
        Assert.Equal(0, MyPlayerPrefs.GetInt("turret0Upgrade4"));
        Assert.Equal(399, MyPlayerPrefs.GetInt("sciencePoints"));
        // The cost turns red only once a frame has run.
        Host.Step();
        Assert.Equal(Color.red, owned.costText4.color);
        // With exactly 400 points the same click buys the upgrade and spends every point.
        MyPlayerPrefs.SetInt("sciencePoints", 400);
        Host.Click(owned.upgradeIconGrey4);
        Assert.Equal(1, MyPlayerPrefs.GetInt("turret0Upgrade4"));
        Assert.Equal(0, MyPlayerPrefs.GetInt("sciencePoints"));
        Assert.Equal(Language.GetText("Lab.Bought"), owned.costText4.text);
    }

    [Fact]
    public void BackClosesTheOpenWindowThenLeavesButNotInTheFirstSecond()
    {
        Host.Reset();
        // These values are static and shared across tests, so they are reset to keep an earlier
        // test's values from deciding this one.
        LoadingScreen.isLoading = false;
        LoadingScreen.levelToLoad = string.Empty;
        IDCard.openFrame = 0;
        var lab = Lab();
        lab.gameObject.SetActive(true);
        Host.Run(0.1f);
        Host.Click(lab.databaseBtn);
        Assert.True(lab.civDatabase.activeInHierarchy);
        Assert.False(lab.labPlayer.activeInHierarchy);
        // The first Back closes the database window and brings the walking player back.
        Host.PressPad("Action2");
        Host.Step();
        Assert.False(lab.civDatabase.activeInHierarchy);
        Assert.True(lab.labPlayer.activeInHierarchy);
        // A second Back inside the lab's first second does nothing: no level is queued.
        Host.PressPad("Action2");
        Host.Step();
        Assert.Equal(string.Empty, LoadingScreen.levelToLoad);
        // After another second the same press leaves through the loading screen toward the map.
        Host.Run(1f);
        Host.PressPad("Action2");
        Host.Step();
        Assert.Equal("LoadingScreen", Application.loadedLevelName);
        Assert.Equal("Map", LoadingScreen.levelToLoad);
    }

    static T Trigger<T>(string name, Vector3 pos) where T : Component
    {
        var go = new GameObject(name);
        // A trigger box at pos; the walking player's collider entering it drives the component of
        // type T.
        go.transform.position = pos;
        ((Collider)go.AddComponent(typeof(BoxCollider))).isTrigger = true;
        return (T)go.AddComponent(typeof(T));
    }

    [Fact]
    public void TheWalkingLabPlayerHoversAndOpensAStationAndLeavesByTheExit()
    {
        Host.Reset();
        LoadingScreen.isLoading = false;
        LoadingScreen.levelToLoad = string.Empty;
        var lab = Lab();
        lab.gameObject.SetActive(true);
        var table = Trigger<LabWalkTrigger>("War Table", new Vector3(10, 0, 0));
        table.hoverIn = "WartableHoverOver";
        table.hoverOut = "WartableHoverOut";
        table.click = "WartableBtn";
        var exit = Trigger<LabExit>("Exit", new Vector3(-10, 0, 0));
        exit.textBubble = new GameObject("Bubble");
        var player = lab.labPlayer;
        // Unity reports trigger contacts only when a Rigidbody takes part. A kinematic one lets
        // the test move the player by setting its position.
        player.AddComponent(typeof(BoxCollider));
        ((Rigidbody)player.AddComponent(typeof(Rigidbody))).isKinematic = true;
        Host.Run(0.1f);

        // Stepping into the table's trigger shows its hover text; moving to the exit hides that
        // text and shows the exit's bubble.
        player.transform.position = new Vector3(10, 0, 0);
        Host.Run(0.1f);
        Assert.True(lab.wartableText.activeInHierarchy);
        player.transform.position = new Vector3(-10, 0, 0);
        Host.Run(0.1f);
        Assert.False(lab.wartableText.activeInHierarchy);
        Assert.True(exit.textBubble.activeInHierarchy);
        player.transform.position = new Vector3(10, 0, 0);
        Host.Run(0.1f);
        // Action1 at the table opens the commander upgrade window and loads nothing; Action2
        // closes that window again before the player walks to the exit.
        Host.PressPad("Action1");
        Host.Step();
        Assert.True(lab.upgradeCommander.activeInHierarchy);
        Assert.Equal(string.Empty, LoadingScreen.levelToLoad);
        Host.PressPad("Action2");
        Host.Step();
        player.transform.position = new Vector3(-10, 0, 0);
        Host.Run(0.1f);
        // Action1 at the exit queues the map.
        Host.PressPad("Action1");
        Host.Step();
        Assert.Equal("Map", LoadingScreen.levelToLoad);
    }

    [Fact]
    public void ALabButtonSendsItsMessageToItsTarget()
    {
        Host.Reset();
        var lab = Lab();
        var button = Item<LabButton>(lab.gameObject, "Kaiju Biology Station");
        button.target = lab.gameObject;
        // When clicked, the button sends this message name to its target; KaijubiologyBtn opens
        // the bestiary.
        button.message = "KaijubiologyBtn";
        lab.gameObject.SetActive(true);
        Host.Run(0.1f);
        Host.Click((tk2dUIItem)button.GetComponent(typeof(tk2dUIItem)));
        Assert.True(lab.bestiary.activeInHierarchy);
    }

    [Fact]
    public void TheTabsSwitchTheTechnologyWindowOnHoverAndRoundTheRowWithTheBumpers()
    {
        Host.Reset();
        var lab = Lab();
        var bar = (TabsBar)lab.upgradeTabs.AddComponent(typeof(TabsBar));
        string[] messages = { "UpgradeTurretCannonBtnDown", "UpgradeTurretLaserBtnDown", "UpgradeTurretAcidBtnDown" };
        bar.tabs = new LabTurretTabs[messages.Length];
        for (int i = 0; i < messages.Length; i++)
        {
            var tab = Item<LabTurretTabs>(lab.upgradeTabs, messages[i]);
            tab.message = messages[i];
            tab.overColour = Color.yellow;
            tab.uiItem = (tk2dUIItem)tab.GetComponent(typeof(tk2dUIItem));
            tab.uiItem.isHoverEnabled = true;
            bar.tabs[i] = Fill(tab);
        }
        lab.gameObject.SetActive(true);
        Host.Run(0.1f);
        Host.Click(lab.technologyBtn);
        InputUtility.gamepadMode = true;
        // The left bumper wraps round to the last tab (acid) and the right bumper wraps back to
        // the first (cannon). The acid result is read before the second press because that press
        // changes the window.
        Host.PressPad("LeftBumper");
        Host.Step();
        bool acid = lab.upgradeTurretAcid.activeInHierarchy;
        Host.PressPad("RightBumper");
        Host.Step();
        // gamepadMode is static, so it is switched off before any assertion can fail and leave it
        // set for later tests.
        InputUtility.gamepadMode = false;
        Assert.True(acid);
        Assert.True(lab.upgradeTurretCannon.activeInHierarchy);
        Assert.False(lab.upgradeTurretAcid.activeInHierarchy);

        // Hovering a tab switches the window without a click, lights its highlight and gives its
        // text the overColour; hovering off hides the highlight.
        Host.Hover(bar.tabs[1].uiItem, true);
        Assert.True(lab.upgradeTurretLaser.activeInHierarchy);
        Assert.True(bar.tabs[1].highlight.activeInHierarchy);
        Assert.Equal(Color.yellow, bar.tabs[1].text.color);
        Host.Hover(bar.tabs[1].uiItem, false);
        Assert.False(bar.tabs[1].highlight.activeInHierarchy);
    }

    // The lab's first-visit lessons: Lab1 (with its Lab2 to hand over to) beside a dialogue box under the camera.
    static Lab1 Lessons()
    {
        var cam = new GameObject("Main Camera");
        // Kept inactive until Lab1, Lab2 and the dialogue box are all in place.
        cam.SetActive(false);
        cam.tag = "MainCamera";
        cam.AddComponent(typeof(Camera));
        var box = new GameObject("Dialogue");
        box.transform.parent = cam.transform;
        box.AddComponent(typeof(AudioSource));
        Fill((DialogueBox)box.AddComponent(typeof(DialogueBox)));
        var audio = (AudioManager)new GameObject("Audio").AddComponent(typeof(AudioManager));
        audio.masterMixer = new UnityEngine.Audio.AudioMixer();
        var lab1 = (Lab1)new GameObject("Lab1") { transform = { parent = cam.transform } }.AddComponent(typeof(Lab1));
        lab1.lab2 = (Lab2)lab1.gameObject.AddComponent(typeof(Lab2));
        // Lab2 starts disabled; the test reads its enabled flag to see whether it has taken the
        // lesson over.
        lab1.lab2.enabled = false;
        foreach (Sequence lesson in new Sequence[] { lab1, lab1.lab2 })
        {
            // Both lessons get a single line that waits for a mouse click and shows or hides
            // nothing.
            lesson.sequence = new[] { new SequenceItem { dialogue = "Lab.Upgrade4Locked", continueWithMouseClick = true, setActive = new GameObject[0], deactivate = new GameObject[0] } };
        }
        cam.SetActive(true);
        return lab1;
    }

    [Fact]
    public void TheFirstVisitLessonsEachTopSciencePointsUpToFiftyOnce()
    {
        Host.Reset();
        // 20 points before the first visit; the lesson tops them up to 50.
        MyPlayerPrefs.SetInt("sciencePoints", 20);
        var lab1 = Lessons();
        Host.Run(0.5f);
        Assert.True(lab1.enabled);
        Assert.False(lab1.lab2.enabled);
        Assert.Equal(50, MyPlayerPrefs.GetInt("sciencePoints"));
        Assert.Contains(Language.GetText("Lab.Upgrade4Locked"), ((DialogueBox)Camera.main.GetComponentInChildren(typeof(DialogueBox))).text.text);

        MyPlayerPrefs.SetInt("turretUnlock8", 0); // Quad Acid buyable: Lab2's lesson, on the next visit only
        // Each reload starts from 10 points. The first visit after turretUnlock8 is set to 0 runs
        // Lab2 and tops the points up to 50; the second runs neither lesson and keeps 10.
        foreach (int expected in new[] { 50, 10 })
        {
            MyPlayerPrefs.SetInt("sciencePoints", 10);
            Application.LoadLevel("Research");
            lab1 = Lessons();
            // Lab1's lesson is not repeated on later visits.
            Assert.False(lab1.enabled);
            Assert.Equal(expected == 50, lab1.lab2.enabled);
            Assert.Equal(expected, MyPlayerPrefs.GetInt("sciencePoints"));
        }
    }
}
