/*
 * Builds the lab's kaiju bestiary and civilian database with the ResearchLabTests helpers and
 * checks how each entry shows and changes its state. An entry's stored value under its id or name
 * sets its DatabaseState: 0 is Locked, 1 is New and 2 is Seen. Opening a New entry stores 2, while
 * a Locked one opens nothing. The civilian test also pages with the bumpers and closes the ID card
 * and then the database by key and pad. The last test expects both achievements only once no entry
 * is Locked.
 */
using UnityEngine;
using Xunit;
using static TestLevel;

public class DatabaseTests
{
    /// <summary>
    /// kaijuID doubles as the entry's MyPlayerPrefs key, and the data card starts hidden so that
    /// opening it can be checked.
    /// </summary>
    static LabBestiary Kaiju(ResearchScreen lab, string id)
    {
        var kaiju = ResearchLabTests.Item<LabBestiary>(lab.bestiary, id);
        kaiju.kaijuID = id;
        kaiju.nameID = "Kaiju." + id;
        ResearchLabTests.Fill(kaiju).kaijuDataCard.SetActive(false);
        return kaiju;
    }

    /// <summary>
    /// bio picks the language text "Bio" + number, which holds the name, job and description split
    /// on '_'. nationality and sex are language keys.
    /// </summary>
    static PeopleDatabaseItem Civilian(GameObject page, string name, int bio)
    {
        var civ = ResearchLabTests.Item<PeopleDatabaseItem>(page, name);
        civ.unlockName = name;
        civ.bioId = bio;
        civ.nationality = "Nation.UK";
        civ.sex = "Sex.Male";
        // The ID card gets an IDCard component so that clicking the entry can open it.
        ResearchLabTests.Fill(civ).idCard.AddComponent(typeof(IDCard));
        return civ;
    }

    [Fact]
    public void TheBestiaryShowsEachKaijuLockedNewOrSeenAndOpeningANewOneMarksItSeen()
    {
        Host.Reset();
        MyPlayerPrefs.SetInt("Bat", 1);
        MyPlayerPrefs.SetInt("Louse", 2);
        var lab = ResearchLabTests.Lab();
        var category = (CategoryNew)lab.bestiary.AddComponent(typeof(CategoryNew));
        category.newIcon = lab.kaijubiologyNew;
        var bat = Kaiju(lab, "Bat");
        // Only the Bat is tied to the kaiju biology badge, which shows because the Bat is New.
        bat.catNewIcon = category;
        var louse = Kaiju(lab, "Louse");
        var digger = Kaiju(lab, "Digger");
        lab.gameObject.SetActive(true);
        Host.Run(0.1f);
        Assert.True(lab.kaijubiologyNew.activeInHierarchy);

        Host.Click(lab.kaijubiologyBtn);
        Assert.Equal(DatabaseState.New, bat.state);
        Assert.True(bat.newIcon.activeInHierarchy);
        Assert.Equal(Language.GetText("Kaiju.Bat"), bat.nameText.text);
        Assert.Equal(DatabaseState.Seen, louse.state);
        Assert.True(louse.kaijuSprite.activeInHierarchy);
        Assert.Equal(DatabaseState.Locked, digger.state);
        Assert.True(digger.lockIcon.activeInHierarchy);
        Assert.False(digger.kaijuSprite.activeInHierarchy);
        Assert.Equal(Language.GetText("Map.Locked"), digger.nameText.text);
        // Clicking the locked Digger must neither open its card nor change its stored 0.
        Host.Click(Button(bat));
        Host.Click(Button(digger));
        Assert.Equal(2, MyPlayerPrefs.GetInt("Bat"));
        Assert.False(bat.newIcon.activeInHierarchy);
        Assert.True(bat.kaijuDataCard.activeInHierarchy);
        Assert.False(digger.kaijuDataCard.activeInHierarchy);
        Assert.Equal(0, MyPlayerPrefs.GetInt("Digger"));
    }

    [Fact]
    public void TheCivilianDatabasePagesThroughItsPeopleAndShowsTheIDCardOfOneMet()
    {
        Host.Reset();
        IDCard.openFrame = 0;
        MyPlayerPrefs.SetInt("Dave", 1);
        MyPlayerPrefs.SetInt("Sofia", 2);
        var lab = ResearchLabTests.Lab();
        var db = (PeopleDatabase)lab.civDatabase.AddComponent(typeof(PeopleDatabase));
        // There are two pages, each with a pip: Dave and Sofia go on the first, Hans and Nobody on
        // the second.
        db.pages = new GameObject[2];
        db.pips = new tk2dSprite[2];
        for (int i = 0; i < 2; i++)
        {
            db.pages[i] = new GameObject("Page" + i);
            db.pages[i].transform.parent = lab.civDatabase.transform;
            db.pips[i] = (tk2dSprite)new GameObject("Pip" + i).AddComponent(typeof(tk2dSprite));
        }
        var dave = Civilian(db.pages[0], "Dave", 1);
        var sofia = Civilian(db.pages[0], "Sofia", 2);
        var hans = Civilian(db.pages[1], "Hans", 3);
        // Bio 99 has no text, so the lab is expected to log "Error reading civ bio: 99" and carry
        // on.
        var nobody = Civilian(db.pages[1], "Nobody", 99);
        lab.gameObject.SetActive(true);
        Host.Run(0.1f);
        string[] bio = Language.GetText("Bio1").Split('_');
        // Bio 1 shows as #001, and the three parts of Bio1 fill the name, job and description.
        Assert.Equal(new[] { "#001", bio[0], bio[1], bio[2] }, new[] { dave.idNumber.text, dave.nameLabel.text, dave.jobLabel.text, dave.description.text });
        Assert.Equal(Language.GetText("Nation.UK"), dave.nationalityLabel.text);
        Assert.Contains("Error reading civ bio: 99", Host.Log);
        Assert.Equal(DatabaseState.New, dave.state);
        Assert.Equal(DatabaseState.Seen, sofia.state);
        Assert.Equal(DatabaseState.Locked, hans.state);

        Host.Click(lab.databaseBtn);
        Assert.True(db.pages[0].activeInHierarchy);
        Assert.False(db.pages[1].activeInHierarchy);
        // Two presses of RightBumper with two pages leave index at 1, so paging stops at the last
        // page and does not wrap.
        Host.PressPad("RightBumper");
        Host.Step();
        Host.PressPad("RightBumper");
        Host.Step();
        Assert.Equal(1, db.index);
        Assert.True(hans.locked.activeInHierarchy);
        // The first page's pip turns gray while another page is showing.
        Assert.Equal(Color.gray, db.pips[0].color);
        Host.Click(Button(hans));
        Assert.False(hans.idCard.activeInHierarchy);
        Host.PressPad("LeftBumper");
        Host.Step();
        Assert.True(dave.newIcon.activeInHierarchy);
        Host.Click(Button(dave));
        Assert.Equal(2, MyPlayerPrefs.GetInt("Dave"));
        Assert.False(dave.newIcon.activeInHierarchy);
        Assert.True(dave.idCard.activeInHierarchy);

        // B does not close the database under an open ID card; any key closes the card, then B the database
        Host.Run(0.1f);
        Host.PressPad("Action2");
        Host.Step();
        Assert.True(lab.civDatabase.activeInHierarchy);
        Host.PressKey("space");
        Host.Step();
        Assert.False(dave.idCard.activeInHierarchy);
        Host.Step();
        Host.PressPad("Action2");
        Host.Step();
        Assert.False(lab.civDatabase.activeInHierarchy);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheKaijuAndCivilianAchievementsComeWhenNoEntryIsLocked(bool allMet)
    {
        Host.Reset();
        MyPlayerPrefs.SetInt("Bat", 2);
        // When allMet is false, Louse and Sofia stay at 0 (Locked), and neither achievement may be
        // granted.
        MyPlayerPrefs.SetInt("Louse", allMet ? 1 : 0);
        MyPlayerPrefs.SetInt("Dave", 2);
        MyPlayerPrefs.SetInt("Sofia", allMet ? 1 : 0);
        var lab = ResearchLabTests.Lab();
        lab.gameObject.AddComponent(typeof(KaijuAchievement));
        lab.gameObject.AddComponent(typeof(CivAchievement));
        Kaiju(lab, "Bat");
        Kaiju(lab, "Louse");
        Civilian(lab.civDatabase, "Dave", 1);
        Civilian(lab.civDatabase, "Sofia", 2);
        lab.gameObject.SetActive(true);
        Host.Run(0.2f);
        // The achievements are read from PlayerPrefs directly, not through MyPlayerPrefs.
        Assert.Equal(allMet ? 1 : 0, PlayerPrefs.GetInt("Kaijuoligist"));
        Assert.Equal(allMet ? 1 : 0, PlayerPrefs.GetInt("SavedAllPeople"));
    }
}
