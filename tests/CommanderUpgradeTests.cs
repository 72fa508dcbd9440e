/*
 * Builds the research lab's war-table console with the ResearchLabTests helpers and checks how
 * commander upgrades are marked new, bought and applied. Each upgrade is keyed by its code string
 * in MyPlayerPrefs. Hovering an upgrade stores 1 and buying it stores 2, and science points live
 * in the same store. The last test wires a bare level by hand and runs it once with every code
 * stored as 1 and once as 2, comparing the values the level starts with.
 */
using UnityEngine;
using Xunit;
using static Level;
using static TestLevel;

public class CommanderUpgradeTests
{
    // An upgrade on the war table's console (the lab's upgradeCommander window).
    static CommanderUpgrade Upgrade(ResearchScreen lab, CategoryNew category, string code, int cost)
    {
        // The code is the MyPlayerPrefs key the upgrade reads and writes, and cost is in science
        // points.
        var upgrade = ResearchLabTests.Item<CommanderUpgrade>(lab.upgradeCommander, code);
        upgrade.upgradeCode = code;
        upgrade.cost = cost;
        // catNewIcon ties the upgrade to the console's category, whose badge is lab.wartableNew.
        upgrade.catNewIcon = category;
        return ResearchLabTests.Fill(upgrade);
    }

    static CategoryNew Console(ResearchScreen lab)
    {
        // Each test adds one CategoryNew per console window, and its newIcon is the war table
        // button's badge.
        var category = (CategoryNew)lab.upgradeCommander.AddComponent(typeof(CategoryNew));
        category.newIcon = lab.wartableNew;
        return category;
    }

    [Fact]
    public void TheWarTableSellsAnUpgradeOnceForItsSciencePointsAndMarksItSeenWhenHovered()
    {
        Host.Reset();
        // 300 points buy the range upgrade at 200 but then leave too few for the health upgrade.
        MyPlayerPrefs.SetInt("sciencePoints", 300);
        var lab = ResearchLabTests.Lab();
        var console = Console(lab);
        var range = Upgrade(lab, console, "buildrangeupgrade", 200);
        var health = Upgrade(lab, console, "healthupgrade", 200);
        lab.gameObject.SetActive(true);
        // 0.1 s lets the lab find an affordable, unbought upgrade and show the badge.
        Host.Run(0.1f);
        Assert.True(lab.wartableNew.activeInHierarchy);

        // Opening the war table hides the category badge while each item keeps its own newIcon.
        Host.Click(lab.wartableBtn);
        Assert.False(lab.wartableNew.activeInHierarchy);
        Assert.True(range.newIcon.activeInHierarchy);
        // Hovering alone must store 1 for the code, show the description text and hide the item's
        // newIcon.
        Host.Hover(Button(range), true);
        Assert.Equal(1, MyPlayerPrefs.GetInt("buildrangeupgrade"));
        Assert.Equal(Language.GetText("Lab.buildrangeupgrade"), range.description.text);
        Assert.False(range.newIcon.activeInHierarchy);
        // The second click on the bought range upgrade and the click on health must not spend
        // anything, so 300 - 200 = 100 points remain.
        Host.Click(Button(range));
        Host.Click(Button(range));
        Host.Click(Button(health));
        Host.Step();
        Assert.Equal(2, MyPlayerPrefs.GetInt("buildrangeupgrade"));
        Assert.Equal(100, MyPlayerPrefs.GetInt("sciencePoints"));
        Assert.True(range.goldIcon.activeInHierarchy);
        Assert.False(range.greyIcon.activeInHierarchy);
        Assert.NotNull(GameObject.Find("purchaseEffect(Clone)"));
        Assert.Equal(0, MyPlayerPrefs.GetInt("healthupgrade"));
        // Health costs 200 with only 100 left, so it stays at 0 and its cost shows in red.
        Assert.Equal(Color.red, health.costText.color);
    }

    [Fact]
    public void OnlyAnUpgradeNotBoughtAndAffordableIsNewAndMarksItsCategory()
    {
        Host.Reset();
        // With 150 points, the bought health upgrade shows gold with an empty cost and the range
        // upgrade at 200 is too dear. The walking speed upgrade at 150 is affordable and only seen
        // (1).
        MyPlayerPrefs.SetInt("sciencePoints", 150);
        MyPlayerPrefs.SetInt("healthupgrade", 2);
        MyPlayerPrefs.SetInt("walkingspeedupgrade", 1);
        // The lab is built twice on a freshly loaded Research level; only the second round has an
        // upgrade that counts as new.
        foreach (bool withSeen in new[] { false, true })
        {
            Application.LoadLevel("Research");
            var lab = ResearchLabTests.Lab();
            var console = Console(lab);
            var bought = Upgrade(lab, console, "healthupgrade", 100);
            var dear = Upgrade(lab, console, "buildrangeupgrade", 200);
            var seen = withSeen ? Upgrade(lab, console, "walkingspeedupgrade", 150) : null;
            lab.gameObject.SetActive(true);
            Assert.False(bought.newIcon.activeInHierarchy);
            Assert.True(bought.goldIcon.activeInHierarchy);
            Assert.Equal(string.Empty, bought.costText.text);
            Assert.False(dear.newIcon.activeInHierarchy);
            Assert.Equal("200sp", dear.costText.text);
            // When withSeen is false, the && stops before touching seen, which is then null. When
            // it is true, a stored 1 still leaves the affordable upgrade new and lights the
            // category badge.
            Assert.Equal(withSeen, withSeen && seen.newIcon.activeInHierarchy);
            Assert.Equal(withSeen, lab.wartableNew.activeInHierarchy);
        }
    }

    /// <summary>
    /// Adds a Building of type T under the level, with the Sprite child its spriteTransform needs.
    /// </summary>
    static T Building<T>(string name, GameObject level) where T : Building
    {
        var go = Child(level, name);
        var building = Add<T>(go);
        building.spriteTransform = Child(go, "Sprite").transform;
        return building;
    }

    // What the next level reads from each code bought at the war table (1: seen there, not bought).
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheUpgradesBoughtChangeTheNextLevel(bool bought)
    {
        Host.Reset();
        foreach (string code in new[] { "buildrangeupgrade", "cheaperbuildingsupgrade", "healthupgrade", "buildinghealthupgrade",
            "walkingspeedupgrade", "startingcrystalsupgrade", "constructionspeedupgrade", "orbitalstrikeupgrade" })
        {
            // 2 marks a code as bought; 1 marks it as seen at the war table but not bought.
            MyPlayerPrefs.SetInt(code, bought ? 2 : 1);
        }
        var level = new GameObject("Level");
        // The level stays inactive while its parts are wired, so no component wakes before its
        // fields are set. SetActive(true) then starts them all together.
        level.SetActive(false);
        var hud = Child(null, "MainCamera");
        hud.tag = "MainCamera";
        Add<Camera>(hud);
        var smoke = Host.Prefab("RepairSmoke");
        Add<ParticleSystem>(smoke);
        Host.RegisterPrefab("Particles/RepairSmoke", smoke);
        Add<tk2dTextMesh>(Child(hud, "HUDCamera/HUD/Anchor (UpperLeft)/Resources/Resources Text"));
        Child(hud, "Unblured HUDCamera/Anchor (MiddleCenter)/Pause Screen");
        Add<PeopleController>(level);
        var commander = Add<Commander>(Child(level, "Commander"));
        commander.buildingHighlight = Child(level, "Highlight");
        var swap = Add<BuildRangeIndicatorTextureSwap>(Child(commander.gameObject, "Build Range"));
        Add<tk2dSprite>(swap.gameObject);
        swap.smallSprite = "range_small";
        swap.largeSprite = "range_large";
        var go = Child(level, "GameController");
        var game = Add<GameController>(go);
        game.resources = 500;
        game.rangeIndicator = Child(go, "Range");
        Add<tk2dSprite>(game.rangeIndicator);
        Add<Renderer>(game.rangeIndicator);
        game.quadRangeIndicator = Add<QuadRangeIndicator>(Child(go, "Quad Range"));
        var turrets = Add<TurretManager>(go);
        // Turret costs such as the Quad Cannon's come from the TurretStats text asset.
        turrets.turretStats = (TextAsset)Resources.Load("TurretStats", typeof(TextAsset));
        turrets.validPlacementTileTypes = new TerrainType[0];
        turrets.placementIcon = Child(go, "Placement");
        turrets.placementSprite = Add<tk2dSprite>(turrets.placementIcon);
        Add<Renderer>(turrets.placementIcon);
        // The base build range is 10, which the range upgrade is expected to double.
        turrets.commanderBuildRange = 10;
        var hq = Building<HQ>("HQ", level);
        var barricade = Building<PlayerMadeBuilding>("Barricade", level);
        level.SetActive(true);
        Host.Step();

        // Bought, the expected changes are: range 10 to 20 with the large range sprite, Quad
        // Cannon cost 150 to 135, turret 19 unlocked, crystals 500 to 750, Commander health 3 to
        // 4, accel 20 to 23, HQ health 10 to 15, barricade health 3 to 4 and buildMax 10 to 9.
        Assert.Equal(bought ? 20f : 10f, turrets.commanderBuildRange);
        Assert.Equal(bought ? "range_large" : "range_small", ((tk2dSprite)swap.GetComponent(typeof(tk2dSprite))).CurrentSprite.name);
        Assert.Equal(bought ? 135 : 150, TurretManager.turretData[0].cost);
        Assert.Equal(bought ? 1 : 0, MyPlayerPrefs.GetInt("turretUnlock19"));
        Assert.Equal(bought ? 750 : 500, game.resources);
        Assert.Equal(bought ? 4f : 3f, commander.health);
        Assert.Equal(bought ? 23f : 20f, commander.accel, 3);
        Assert.Equal(bought ? 15f : 10f, hq.health);
        Assert.Equal(bought ? 4f : 3f, barricade.health);
        Assert.Equal(bought ? 9f : 10f, barricade.buildMax, 3);
    }
}
