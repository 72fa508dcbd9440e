using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TurretDataTests
{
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
        Assert.Equal(135, new TurretData(Row(0)).cost);
    }
}
