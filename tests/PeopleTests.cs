/*
 * Plays the Commander and the civilians on one shared level. Scene, also used by other test
 * classes, builds a 10 x 6 ground map with Brian two tiles from the Commander and Edna far off,
 * and calls Level.Begin last. Tests pass time with Host.Run, move the Commander with Level.Walk,
 * and read group membership from PeopleController's static lists.
 */
using System;
using UnityEngine;
using Xunit;

public class PeopleTests
{
    // The level scene here and in SlottingTests, EvacTests, CommanderTests: a 10 x 6 ground map, the HQ (or what hq
    // builds), the Commander with Brian near and Edna far, the controllers, the prefabs; more last; the first frame.
    internal static Commander Scene(Action hq = null, Action more = null)
    {
        Host.Reset();
        InputUtility.gamepadMode = false;
        Level.Crystal();
        Level.RepairSmoke();
        Level.QuadCannon();
        Level.MainCamera();
        Level.TileMap("..........", "..........", "..........", "..........", "..........", "..........");
        Level.Grid();
        if (hq != null) hq(); else Level.HQ(Level.Tile(1, 1));
        Commander c = Level.Commander(Level.Tile(2, 3));
        Level.Civilian("Brian", Level.Tile(4, 3));
        Level.Civilian("Edna", Level.Tile(9, 5));
        Level.GameController(500);
        Level.PeopleController();
        Level.PickupController();
        Level.MonsterController();
        Level.Achievements();
        Level.AudioManager();
        Level.BuildingController();
        Level.Intro();
        Level.Spawner(Level.Tile(9, 0), Level.Wave(600, Level.Monster("RedBall1", 2, 1, null), 1, 1));
        if (more != null) more();
        Level.Begin();
        return c;
    }

    internal static People Person(string name)
    {
        return (People)GameObject.Find(name).GetComponent(typeof(People));
    }

    static float Apart(Component a, Component b)
    {
        return Vector3.Distance(a.transform.position, b.transform.position);
    }

    [Fact]
    public void TheCommanderRalliesCiviliansWhoFollowPanicGetHurtAndDie()
    {
        Commander c = Scene();
        People brian = Person("Brian");
        var monster = new GameObject("Monster");
        Host.Run(0.2f);
        // Within 0.2 s, Brian, two tiles away, is rallied into both the group and the saved list.
        // Edna at (9, 5) is left out.
        Assert.Equal(new[] { brian.gameObject }, PeopleController.livePeopleInGroup);
        Assert.Equal(new[] { brian.gameObject }, PeopleController.peopleSaved);
        Assert.Equal("Edna", Assert.Single(PeopleController.livePeopleNotInGroup).name);
        Level.Walk(Vector3.forward, 2);
        Assert.True(Apart(brian, c) < 2);

        // With the monster one unit to his left, Brian flees right: after a second he is more than
        // 3 units past the Commander's x and shows his speech bubble. After 2.5 s more he is back
        // within 2 units.
        monster.transform.position = brian.transform.position + Vector3.left;
        brian.Panic(monster);
        Host.Run(1);
        Assert.True(brian.transform.position.x > c.transform.position.x + 3);
        Assert.True(brian.speechBubble.gameObject.activeInHierarchy);
        Host.Run(2.5f);
        Assert.True(Apart(brian, c) < 2);

        // Two immediate hits leave Brian at health 2 and knocked over. Two more hits, 0.6 s apart,
        // kill him: he is inactive, listed in deadPeople, dropped from the group and saved lists,
        // and a Ghost object appears.
        brian.Damage(monster);
        brian.Damage(monster);
        Assert.Equal(2, brian.health);
        Assert.True(brian.knockedOver);
        Host.Run(0.6f);
        brian.Damage(monster);
        Host.Run(0.6f);
        brian.Damage(monster);
        Assert.False(brian.gameObject.activeInHierarchy);
        Assert.Equal(new[] { brian.gameObject }, PeopleController.deadPeople);
        Assert.Empty(PeopleController.livePeopleInGroup);
        Assert.Empty(PeopleController.peopleSaved);
        Assert.NotNull(GameObject.Find("Ghost"));
    }

    [Fact]
    public void TheCommanderKilledLeavesHisGroupAndComesBackAtTheHQAtFullHealthFiveSecondsLater()
    {
        Commander c = Scene();
        Host.Run(0.2f);
        var monster = new GameObject("Monster");
        // Three hits 0.6 s apart kill the Commander. Brian then leaves the group, so both
        // civilians are outside it.
        for (int hit = 0; hit < 3; hit++)
        {
            c.Damage(monster);
            Host.Run(0.6f);
        }
        Assert.False(c.gameObject.activeInHierarchy);
        Assert.Empty(PeopleController.livePeopleInGroup);
        Assert.Equal(2, PeopleController.livePeopleNotInGroup.Count);
        // Timing: 0.6 s after the last hit plus 4.3 s makes 4.9 s, and the Commander is still
        // down. After 0.2 s more, 5.1 s in total, he is back near HQ tile (1, 1) with health 3.
        Host.Run(4.3f);
        Assert.False(c.gameObject.activeInHierarchy);
        Host.Run(0.2f);
        Assert.True(c.gameObject.activeInHierarchy);
        Assert.Equal(3, c.health);
        Assert.True(Vector3.Distance(Level.Tile(1, 1), c.transform.position) < 0.5f);
    }

    // Volker (a ConditionalPeople) joins only once Edna is in the group; the Commander finds him as "People".
    [Fact]
    public void AConditionalCivilianJoinsOnlyOnceThePeopleHeNeedsAreInTheGroup()
    {
        ConditionalPeople volker = null;
        Commander c = Scene(null, () =>
        {
            var go = new GameObject("Volker");
            // Volker stays inactive while his fields are set and is activated last, so his
            // components start with them.
            go.SetActive(false);
            go.tag = "People";
            go.transform.position = Level.Tile(6, 3);
            go.AddComponent(typeof(Rigidbody));
            go.AddComponent(typeof(PeopleStatBoost));
            volker = (ConditionalPeople)go.AddComponent(typeof(ConditionalPeople));
            volker.speechBubble = (tk2dSprite)new GameObject("Speech").AddComponent(typeof(tk2dSprite));
            volker.requirementSpeechBubble = new GameObject("Where is Edna?");
            volker.peopleRequiredInGroup = new[] { GameObject.Find("Edna") };
            go.SetActive(true);
        });
        // Walking 2 units right brings Volker within gatherRange, but Edna is not yet in the
        // group, so he holds back and shows his requirement bubble. After 3.5 units more the group
        // holds Edna, and Volker joins after her.
        Level.Walk(Vector3.right, 2);
        Assert.True(Apart(volker, c) < c.gatherRange);
        Assert.DoesNotContain(volker.gameObject, PeopleController.livePeopleInGroup);
        Assert.True(volker.requirementSpeechBubble.activeInHierarchy);
        Level.Walk(Vector3.right, 3.5f);
        Assert.Equal(new[] { "Brian", "Edna", "Volker" }, PeopleController.livePeopleInGroup.ConvertAll(p => p.name));
    }
}
