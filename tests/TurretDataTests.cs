/*
 * Checks how the turret table is read: one text row parsed into a TurretData, the cost cut from a
 * bought upgrade, and the level's TurretManager loading every row and writing unlock flags into
 * the player prefs. Each test resets the Host first, and the assembly attribute runs the tests one
 * at a time, since they share static state such as MyPlayerPrefs and TurretManager.turretData.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TurretDataTests
{
    /// <summary>
    /// Row id is line id + 1 of the TurretStats text, so the first line is never a turret; Trim
    /// drops whitespace such as a trailing carriage return.
    /// </summary>
    static string Row(int id)
    {
        return ((TextAsset)Resources.Load("TurretStats", typeof(TextAsset))).text.Split('\n')[id + 1].Trim();
    }

    [Fact]
    public void ARowOfTheTurretTableHoldsItsCostRangeAndDamageType()
    {
        Host.Reset();
        var quad = new TurretData(Row(0));
        Assert.Equal(0, quad.id);
        Assert.Equal("Quad Cannon", quad.name);
        Assert.Equal(150, quad.cost);
        Assert.Equal(12f, quad.range);
        Assert.Equal(TurretData.DamageType.Physical, quad.damageType);
        Assert.Equal("Turrets/QuadCannon", quad.prefab);
        Assert.Equal(new Vector3(3, 1, 3), quad.@base);
    }

    [Fact]
    public void TheCheaperBuildingsUpgradeTakesATenthOffTheCost()
    {
        Host.Reset();
        MyPlayerPrefs.SetInt("cheaperbuildingsupgrade", 2);
        // With that pref set, the Quad Cannon's 150 less a tenth (15) gives 135.
        Assert.Equal(135, new TurretData(Row(0)).cost);
    }

    [Fact]
    public void TheLevelsTurretManagerLoadsEveryRowByIdAndUnlocksTheFreeOnes()
    {
        Host.Reset();
        Level.MainCamera();
        Level.Commander(Vector3.zero);
        Level.GameController(300);
        Host.Step();
        Assert.Equal(21, TurretManager.turretData.Count);
        for (int i = 0; i < 21; i++)
        {
            Assert.Equal(i, TurretManager.turretData[i].id);
        }
        Assert.Equal("Orbital Strike", TurretManager.turretData[19].name);
        // Ids 0 and 16 come back as 1; id 1 has no key at all, so the default -1 is returned; id
        // 19 is stored as 0.
        Assert.Equal(1, MyPlayerPrefs.GetInt("turretUnlock0"));
        Assert.Equal(1, MyPlayerPrefs.GetInt("turretUnlock16"));
        Assert.Equal(-1, MyPlayerPrefs.GetInt("turretUnlock1", -1));
        Assert.Equal(0, MyPlayerPrefs.GetInt("turretUnlock19", -1));
    }
}
