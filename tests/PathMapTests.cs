/*
 * Builds a small tile map level and checks what GridManager derives from it: terrain types, the
 * map and HQ sizes, and nine AI path maps. In these maps each tile's distance measures its cost
 * from a goal, with 0 marking a goal and -3 a tile the map's monsters cannot enter. Scene sets the
 * level up without beginning it, so tests can add tagged objects or prefs first. Regen asks
 * GridManager to rebuild one map and then steps frames until the rebuilt grid appears.
 */
using System.Threading;
using UnityEngine;
using Xunit;

public class PathMapTests
{
    // 8 x 6 tiles, top row first: a mountain over water west of the HQ at (3, 2), a road east from above it.
    static void Scene()
    {
        Host.Reset();
        // Rows run top first, so with six rows string r becomes y = 5 - r. The "^" in the second
        // string is therefore tile (2, 4), and the "~" below it is (2, 3), as the first test
        // checks.
        Level.TileMap("........", "..^.....", "..~=====", "........", "........", "........");
        Level.Grid();
        Level.HQ(Level.Tile(3, 2));
    }

    static float D(int map, int x, int y)
    {
        return GridManager.aiPaths[map].pathGrid[x, y].distance;
    }

    static void Put(string name, string tag, int x, int y)
    {
        new GameObject(name) { tag = tag }.transform.position = Level.Tile(x, y);
    }

    // As a turret, building, crystal or death does: GridManager.RegenerateMap, then the frames until its thread is done.
    static PathGrid[,] Regen(int map)
    {
        // The old array reference is kept because the loop detects completion by pathGrid being
        // replaced, not by its contents changing. The short sleep gives the rebuilding thread time
        // between frames. After 5000 tries the loop gives up and returns the old grid unchanged.
        PathGrid[,] old = GridManager.aiPaths[map].pathGrid;
        GridManager.RegenerateMap(map);
        for (int w = 0; w < 5000 && GridManager.aiPaths[map].pathGrid == old; w++)
        {
            Host.Step();
            Thread.Sleep(1);
        }
        return GridManager.aiPaths[map].pathGrid;
    }

    [Fact]
    public void GridReadsTheTileMapAndWorksOutNinePathMapsFromTheHQ()
    {
        Scene();
        Level.Begin();
        Assert.Equal(new[] { TerrainType.Ground, TerrainType.Road, TerrainType.Mountain, TerrainType.Water }, new[] {
            GridManager.terrain[0, 0].terrainType, GridManager.terrain[3, 3].terrainType,
            GridManager.terrain[2, 4].terrainType, GridManager.terrain[2, 3].terrainType });
        Assert.Equal((8, 6, 3, 2), (GridManager.mapSizeX, GridManager.mapSizeY, GridManager.hqTileX, GridManager.hqTileY));
        Assert.Equal(9, GridManager.aiPaths.Length);
        Assert.All(GridManager.aiPaths, map => Assert.NotNull(map.pathGrid));
    }

    [Theory]
    [InlineData(0, 3, 2, 0)]    // the HQ
    [InlineData(0, 4, 2, 1)]    // ground +1
    [InlineData(0, 3, 3, 0.5)]  // road +0.5 ...
    [InlineData(1, 3, 3, 1)]    // ... but not on the shortest path
    [InlineData(0, 2, 4, -3)]   // mountain and water block land monsters
    [InlineData(0, 2, 3, -3)]
    [InlineData(7, 2, 4, -3)]   // the water map: mountain blocks, water does not
    [InlineData(7, 2, 3, 1.5)]
    [InlineData(0, 3, 1, 200)]  // second ring +200
    [InlineData(0, 3, 0, 600)]  // border +400
    public void TilesCostByTerrainAndNearnessToTheBorder(int map, int x, int y, float distance)
    {
        Scene();
        Level.Begin();
        Assert.Equal(distance, D(map, x, y));
    }

    [Theory]
    [InlineData(2, "Player", "Quad Cannon", true)]
    [InlineData(2, "Building", "House", true)]
    [InlineData(3, "Building", "House", true)]
    [InlineData(3, "Player", "Quad Cannon", false)]
    [InlineData(4, "Player", "Harvester", true)]
    [InlineData(4, "Player", "Quad Cannon", false)]
    [InlineData(8, "LargeCrystal", "Crystal", true)]
    public void EachMapLeadsToItsKindOfGoalOnceRegenerated(int map, string tag, string name, bool goal)
    {
        Scene();
        Level.Begin();
        // (5, 2) is plain ground two tiles east of the HQ, on the HQ's own row.
        Put(name, tag, 5, 2);
        PathGrid[,] grid = Regen(map);
        Assert.Equal(goal, grid[5, 2].distance == 0);
        Assert.Equal(!goal, grid[3, 2].distance == 0); // with no goal of its kind, a map falls back on the HQ
    }

    [Theory]
    [InlineData(0, "Quad Cannon", true)]
    [InlineData(1, "Quad Cannon", true)]
    [InlineData(0, "Harvester", false)]
    public void AvoidTurretsRaisesTheCostNearTurretsInItsOwnMapOnly(int repellerUnlocked, string name, bool repels)
    {
        Scene();
        MyPlayerPrefs.SetInt("turretUnlock20", repellerUnlocked);
        Level.Begin();
        // The start value is read before the turret exists, and the cost rises only when the
        // object repels. A second rebuild gives the same cost, so the raise does not stack, and
        // map 1 stays at the start value. Both pref values give the same result for the Quad
        // Cannon.
        float start = D(5, 5, 2);
        Put(name, "Player", 5, 3);
        float first = Regen(5)[5, 2].distance;
        Assert.Equal(repels, first > start);
        Assert.Equal(first, Regen(5)[5, 2].distance);
        Assert.Equal(start, Regen(1)[5, 2].distance);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void DecoysJoinTheHQAsGoalsOrReplaceItWithTheBeaconUpgrade(int upgrade)
    {
        Scene();
        MyPlayerPrefs.SetInt("turret15Upgrade1", upgrade);
        // The beacon is placed before Level.Begin, so the first build of the maps already includes
        // it as a goal.
        Put("Beacon", "Decoy", 5, 2);
        Level.Begin();
        Assert.Equal(0, D(0, 5, 2));
        Assert.Equal(upgrade == 0, D(0, 3, 2) == 0);
    }

    [Fact]
    public void EachMonsterDeathMakesItsTileDearerOnTheAvoidDeathsMap()
    {
        Scene();
        GameObject prefab = Level.Monster("RedBall1", 2, 1, Level.Crystal());
        Level.MainCamera();
        Level.Commander(Level.Tile(1, 1));
        Level.GameController(0);
        Level.MonsterController();
        Level.Achievements();
        Level.Begin();
        float start = D(6, 5, 2);
        // Each pass spawns a monster on (5, 2), steps one frame and kills it. Map 6's cost there
        // is expected at start + 1 after the first death and start + 2 after the second.
        for (int deaths = 1; deaths <= 2; deaths++)
        {
            var monster = (Monster)MonsterController.SpawnMonster(prefab, Level.Tile(5, 2)).GetComponent(typeof(Monster));
            Host.Step();
            monster.Damage(2, false);
            Assert.Equal(start + deaths, Regen(6)[5, 2].distance);
        }
    }
}
