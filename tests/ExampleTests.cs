/*
 * Loads the example level, plays it through Program.Play with its output discarded, and checks the
 * won state: the quad cannon built, five kills, no monsters left, the HQ at full health, three
 * people in the group and the level marked done.
 */
using UnityEngine;
using Xunit;

public class ExampleTests
{
    [Fact]
    public void TheExampleLevelIsWonWhenItsQuadCannonHolds()
    {
        Host.Reset();
        Program.Load();
        // Play returns the outcome as a string; the line callback ignores what it reports.
        Assert.Equal("won", Program.Play(120, line => { }));
        var turret = (QuadCannon)GameObject.Find("Quad Cannon").GetComponent(typeof(QuadCannon));
        Assert.False(turret.underConstruction);
        Assert.Equal(1, TurretManager.turretTotals[0]);
        Assert.Equal(5, PlayerPrefs.GetInt("Kills"));
        Assert.Empty(MonsterController.liveMonsters);
        Assert.Equal(Program.hq.maxHealth, Program.hq.health);
        Assert.Equal(3, PeopleController.livePeopleInGroup.Count);
        Assert.Equal(1, MyPlayerPrefs.GetInt(Program.Name));
        Application.LoadLevel("Map"); // leaving the level resets the game's statics (OnDisable) and ends its path map threads
    }
}
