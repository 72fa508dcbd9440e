/*
 * Runs a timed monster spawner. Start places a bobbing warning icon for the spawner's side,
 * creates a camera-attached indicator aimed at the icon's renderer, shows the first wave's monster
 * and starts UpdateLoop. UpdateLoop waits until each wave's start time and launches SpawnGroup as
 * its own coroutine, so groups from different waves can spawn at the same time. Each SpawnGroup
 * spawns its monsters one by one through MonsterController and decrements liveGroups when it is
 * done. The last group to finish runs a stuck-monster check and destroys the spawner, while Update
 * only animates the icon around the position Start stored.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class MonsterSpawnWaves : MonoBehaviour
{
/// <summary>
/// Expected in increasing waveSpawnTime order, because UpdateLoop waits only the difference between
/// consecutive wave times.
/// </summary>
public MonsterWave[] waves;

public WarningPos pos;

/// <summary>
/// waveSpawnTime of the last wave started; UpdateLoop subtracts it to turn absolute wave times into
/// waits.
/// </summary>
private float spawnTimer;

/// <summary>
/// Index of the next wave UpdateLoop will start.
/// </summary>
private int currentWave;

/// <summary>
/// Groups not yet fully spawned: set to waves.Length in Start and decremented once by each finished
/// SpawnGroup.
/// </summary>
private int liveGroups;

public GameObject indicatorPrefab;

public GameObject warningIcon;

public tk2dSprite warningSprite;

public Transform warningIconArrow;

/// <summary>
/// Base local position of the warning icon; Update wobbles around it, so it must be captured after
/// Start places the icon.
/// </summary>
private Vector3 startPos;

public void Start()
{
    liveGroups = waves.Length;
    if (warningIcon)
    {
    // Places the icon and its arrow at fixed local offsets for each side, and turns the arrow to a
    // different yaw per side.
    switch (pos)
    {
    case WarningPos.Left:
        warningIcon.transform.localPosition = new Vector3(8f, 0f, 0f);
        warningIconArrow.transform.localPosition = new Vector3(-1.7f, 0.9f, 0f);
        warningIconArrow.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
        break;
    case WarningPos.Right:
        warningIcon.transform.localPosition = new Vector3(-8f, 0f, 0f);
        warningIconArrow.transform.localPosition = new Vector3(1.7f, 0.9f, 0f);
        warningIconArrow.transform.localEulerAngles = new Vector3(90f, 180f, 0f);
        break;
    case WarningPos.Top:
        warningIcon.transform.localPosition = new Vector3(0f, 0f, -8f);
        warningIconArrow.transform.localPosition = new Vector3(0f, 0.9f, 1.7f);
        warningIconArrow.transform.localEulerAngles = new Vector3(90f, 90f, 0f);
        break;
    case WarningPos.Bottom:
        warningIcon.transform.localPosition = new Vector3(0f, 0f, 8f);
        warningIconArrow.transform.localPosition = new Vector3(0f, 0.9f, -1.7f);
        warningIconArrow.transform.localEulerAngles = new Vector3(90f, -90f, 0f);
        break;
    case WarningPos.Middle:
        warningIcon.transform.localPosition = new Vector3(0f, 0f, 2f);
        warningIconArrow.transform.localPosition = new Vector3(0f, 0.9f, -1.7f);
        warningIconArrow.transform.localEulerAngles = new Vector3(90f, -90f, 0f);
        break;
    }
    // Captured after the switch so the wobble centres on the placed position.
    startPos = warningIcon.transform.localPosition;
    // The indicator is created only when warningIcon is assigned, and it is parented to the main
    // camera so it moves with the view.
    GameObject indicator = (GameObject)UnityEngine.Object.Instantiate(indicatorPrefab, Camera.main.transform.position, Quaternion.identity);
    indicator.transform.parent = Camera.main.transform;
    // Links the indicator's arrow to the warning sprite's renderer, but only when both components
    // are found.
    if (warningIcon && warningSprite)
    {
        Renderer renderer = (Renderer)warningSprite.gameObject.GetComponent(typeof(Renderer));
        IndicatorArrow indicatorArrow = (IndicatorArrow)indicator.GetComponent(typeof(IndicatorArrow));
        if (indicatorArrow && renderer)
        {
            indicatorArrow.SetTarget(renderer);
        }
    }
    }
    // Requires at least one wave; shows the first wave's monster before anything spawns.
    SetSprite(waves[0].monsterType.name);
    StartCoroutine("UpdateLoop");
}

public void Update()
{
    // The offset is sin(time * 5) * 1, so the icon swings up to one unit either way with a period
    // of about 1.26 seconds (2π/5).
    float wobbleDistance = 1f;
    float wobbleSpeed = 5f;
    if (warningIcon)
    {
        switch (pos)
        {
        // Left and Right wobble along the icon's local right axis; the other sides wobble along
        // its local forward axis.
        case WarningPos.Left:
        case WarningPos.Right:
            warningIcon.transform.localPosition = startPos + warningIcon.transform.right * Mathf.Sin(Time.time * wobbleSpeed) * wobbleDistance;
            break;
        case WarningPos.Top:
        case WarningPos.Bottom:
        case WarningPos.Middle:
            warningIcon.transform.localPosition = startPos + warningIcon.transform.forward * Mathf.Sin(Time.time * wobbleSpeed) * wobbleDistance;
            break;
        }
    }
}

public IEnumerator UpdateLoop()
{
    while (currentWave < waves.Length)
    {
        // Example: waves at 3 and 8 seconds wait 3 seconds, then 8 - 3 = 5 seconds.
        yield return new WaitForSeconds(waves[currentWave].waveSpawnTime - spawnTimer);
        spawnTimer = waves[currentWave].waveSpawnTime;
        // Started as a separate coroutine, so the wait for the next wave runs while this group is
        // still spawning.
        StartCoroutine_Auto(SpawnGroup(waves[currentWave]));
        currentWave++;
        // After the last wave starts, the sprite keeps showing that wave's monster.
        if (currentWave < waves.Length)
        {
            SetSprite(waves[currentWave].monsterType.name);
        }
    }
}

/// <summary>
/// Matches the prefab's name exactly, including suffixes such as " - shielded". Any name not listed
/// is logged and leaves the sprite unchanged, and the method does nothing without a warningSprite.
/// </summary>
public void SetSprite(string kaijuName)
{
    if (!warningSprite)
    {
        return;
    }
    switch (kaijuName)
    {
    case "AntlerBall1":
        warningSprite.SetSprite("warning_antler_ball_stage1");
        break;
    case "AntlerBall2":
        warningSprite.SetSprite("warning_antler_ball_stage2");
        break;
    case "AntlerBall3":
        warningSprite.SetSprite("warning_antler_ball_stage3");
        break;
    case "Bat1":
        warningSprite.SetSprite("warning_bat_stage1");
        break;
    case "Bat2":
        warningSprite.SetSprite("warning_bat_stage2");
        break;
    case "Bat3":
        warningSprite.SetSprite("warning_bat_stage3");
        break;
    case "BlackBall1":
        warningSprite.SetSprite("warning_tar_ball_stage1");
        break;
    case "BlackBall2":
        warningSprite.SetSprite("warning_tar_ball_stage2");
        break;
    case "BlackBall3":
        warningSprite.SetSprite("warning_tar_ball_stage3");
        break;
    case "DevilChick":
        warningSprite.SetSprite("warning_devil_bird_baby");
        break;
    case "Digger":
        warningSprite.SetSprite("warning_digger");
        break;
    case "Ghosty":
        warningSprite.SetSprite("warning_ghosty");
        break;
    case "JellyWalker1":
        warningSprite.SetSprite("warning_jelly_walker_stage1");
        break;
    case "JellyWalker2":
        warningSprite.SetSprite("warning_jelly_walker_stage2");
        break;
    case "JellyWalker3":
        warningSprite.SetSprite("warning_jelly_walker_stage3");
        break;
    case "Louse1":
        warningSprite.SetSprite("warning_louse_stage1");
        break;
    case "Louse2":
        warningSprite.SetSprite("warning_louse_stage2");
        break;
    case "Louse3":
        warningSprite.SetSprite("warning_louse_stage3");
        break;
    case "Mothra1":
        warningSprite.SetSprite("warning_mothra_stage1");
        break;
    case "Mothra1 - shielded":
        warningSprite.SetSprite("warning_mothra_stage1_shield");
        break;
    case "Mothra2":
        warningSprite.SetSprite("warning_mothra_stage2");
        break;
    case "Mothra2 - shielded":
        warningSprite.SetSprite("warning_mothra_stage2_shield");
        break;
    case "Mothra3":
        warningSprite.SetSprite("warning_mothra_stage3");
        break;
    case "Mothra3 - shielded":
        warningSprite.SetSprite("warning_mothra_stage3_shield");
        break;
    case "RedBall1":
        warningSprite.SetSprite("warning_red_ball_stage1");
        break;
    case "RedBall2":
        warningSprite.SetSprite("warning_red_ball_stage2");
        break;
    case "RedBall3":
        warningSprite.SetSprite("warning_red_ball_stage3");
        break;
    case "TreeBall1":
        warningSprite.SetSprite("warning_tree_ball_stage1");
        break;
    case "TreeBall2":
        warningSprite.SetSprite("warning_tree_ball_stage2");
        break;
    case "TreeBall3":
        warningSprite.SetSprite("warning_tree_ball_stage3");
        break;
    case "WaterBall1":
        warningSprite.SetSprite("warning_water_ball_stage1");
        break;
    case "WaterBall2":
        warningSprite.SetSprite("warning_water_ball_stage2");
        break;
    case "WaterBall3":
        warningSprite.SetSprite("warning_water_ball_stage3");
        break;
    case "Latte Goat":
        warningSprite.SetSprite("warning_latte_goat");
        break;
    case "Yeti":
        warningSprite.SetSprite("warning_yeti");
        break;
    case "Swampy":
        warningSprite.SetSprite("warning_swampy");
        break;
    case "Rock Golem":
        warningSprite.SetSprite("warning_rock_golem");
        break;
    case "Insectoid":
        warningSprite.SetSprite("warning_insectoid");
        break;
    case "Bully":
        warningSprite.SetSprite("warning_bully");
        break;
    case "Boss Zilla":
        warningSprite.SetSprite("warning_godzilla");
        break;
    case "Bee":
        warningSprite.SetSprite("warning_bee");
        break;
    case "BlueShell":
        warningSprite.SetSprite("warning_blueshell");
        break;
    case "DevilBird":
        warningSprite.SetSprite("warning_devil_bird");
        break;
    default:
        Debug.Log(RuntimeServices.op_Addition("missing warning sprite ", kaijuName));
        break;
    }
}

/// <summary>
/// Spawns group.numberInGroup monsters and waits groupSpawnDelay before each one, the first
/// included. Example: 10 monsters with a 0.5 s delay finish 5 s after the group starts. The count
/// is decremented on the MonsterWave object itself, so it ends at zero; a count of zero or less
/// spawns nothing and the group finishes at once.
/// </summary>
public IEnumerator SpawnGroup(MonsterWave group)
{
    while (group.numberInGroup > 0)
    {
        yield return new WaitForSeconds(group.groupSpawnDelay);
        // Adds up to 0.1 units of random offset on x and z so the monsters in a group do not stack
        // on one point.
        MonsterController.SpawnMonster(group.monsterType, transform.position + new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), 0f, UnityEngine.Random.Range(-0.1f, 0.1f)));
        group.numberInGroup--;
    }
    liveGroups--;
    // Each group decrements once, so reaching zero means every wave has started and finished
    // spawning.
    if (liveGroups <= 0)
    {
        // Stuck checks run only when a MonsterController exists and Sequence reports done.
        if (MonsterController.main && Sequence.isDone)
        {
            MonsterController.main.StuckMonsterCheck();
        }
        UnityEngine.Object.Destroy(gameObject);
    }
}

public void Main()
{
}
}
