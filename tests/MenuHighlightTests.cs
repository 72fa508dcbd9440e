/*
 * Builds the research lab with one button of each kind: a kaiju, a civilian, a Commander upgrade
 * and a turret station. It then hovers them in turn and checks that only the hovered button's
 * highlight is lit. It also checks that the description texts follow the hover.
 */
using UnityEngine;
using Xunit;
using static TestLevel;

public class MenuHighlightTests
{
    // Every kind of lab button sends HighlightButton up to the ResearchScreen on the camera, which lights the
    // hovered one and puts out the one before.
    [Fact]
    public void HoveringALabButtonHighlightsItAndUnhighlightsTheOneBefore()
    {
        Host.Reset();
        MyPlayerPrefs.SetInt("Bat", 2);
        MyPlayerPrefs.SetInt("Dave", 2);
        var lab = ResearchLabTests.Lab();
        var kaiju = ResearchLabTests.Item<LabBestiary>(lab.bestiary, "Bat");
        kaiju.kaijuID = "Bat";
        kaiju.nameID = "Kaiju.Bat";
        ResearchLabTests.Fill(kaiju);
        var civ = ResearchLabTests.Item<PeopleDatabaseItem>(lab.civDatabase, "Dave");
        civ.unlockName = "Dave";
        civ.bioId = 1;
        civ.nationality = civ.sex = "";
        ResearchLabTests.Fill(civ);
        var upgrade = ResearchLabTests.Item<CommanderUpgrade>(lab.upgradeCommander, "healthupgrade");
        upgrade.upgradeCode = "healthupgrade";
        ResearchLabTests.Fill(upgrade);
        var turret = ResearchLabTests.Turret(lab, lab.upgradeTurretCannon, 0);
        var station = ResearchLabTests.Item<LabButton>(lab.upgradeTurretCannon, "Quad Cannon");
        station.target = turret.gameObject;
        station.hoverOver = "HoverOver";
        station.args = turret.turretSprite;
        ResearchLabTests.Fill(station);
        lab.gameObject.SetActive(true);
        GameObject[] highlights = { kaiju.highlight, civ.highlight, upgrade.highlight, station.highlight };
        Component[] buttons = { kaiju, civ, upgrade, station };
        // Every highlight starts off, so any lit one was lit by a hover.
        foreach (GameObject h in highlights)
        {
            h.SetActive(false);
        }

        // After button i is hovered, exactly highlight i is active, which shows that the one
        // before was put out.
        for (int i = 0; i < buttons.Length; i++)
        {
            Host.Hover(Button(buttons[i]), true);
            for (int j = 0; j < highlights.Length; j++)
            {
                Assert.Equal(i == j, highlights[j].activeInHierarchy);
            }
        }
        // The station was hovered last, so the lab's description shows the Quad Cannon text, while
        // the upgrade's own description holds its localised text.
        Assert.Equal(Language.GetText("Turret.Quad Cannon.Desc"), lab.descriptionText.text);
        Assert.Equal(Language.GetText("Lab.healthupgrade"), upgrade.description.text);
    }
}
