/*
 * Tracks every live monster in a static list and ends the level when none are left. Awake must run
 * before any static call, because it creates the list and sets main; Start then adds the monsters
 * already in the scene. SpawnMonster and the RemoveMonster overloads keep the list current and use
 * CacheManager to create and release pooled objects. Each removal sets recountMonsters so the next
 * Update checks for game over, and GameOver shows the results screen four seconds later.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MonsterController : MonoBehaviour
{
    [NonSerialized]
    public static List<GameObject> liveMonsters;

    private float spawnTimer;

    [NonSerialized]
    public static MonsterController main;

    [NonSerialized]
    public bool recountMonsters;

    public void Awake()
    {
        liveMonsters = new List<GameObject>();
        main = this;
    }

    public void Start()
    {
        GameObject[] monsters = GameObject.FindGameObjectsWithTag("Monster");
        for (int i = 0; i < monsters.Length; i++)
        {
            GameObject monster = monsters[i];
            liveMonsters.Add(monster);
        }
    }

    public void Update()
    {
        if (recountMonsters)
        {
            recountMonsters = false;
            // Game over requires an empty list, Sequence done and no object tagged SpawnPoint
            // left.
            if (liveMonsters.Count <= 0 && Sequence.isDone && GameObject.FindGameObjectsWithTag("SpawnPoint").Length <= 0)
            {
                main.GameOver();
            }
        }
    }

    public void StuckMonsterCheck()
    {
        for (int i = 0; i < liveMonsters.Count; i++)
        {
            Monster monster = (Monster)liveMonsters[i].GetComponent(typeof(Monster));
            if (monster)
            {
                // Each check runs as a coroutine on this controller, not on the monster.
                StartCoroutine_Auto(monster.StuckCheck());
            }
        }
    }

    public static GameObject SpawnMonster(GameObject monster, Vector3 pos)
    {
        GameObject spawned = CacheManager.Instantiate(monster, pos, Quaternion.identity);
        liveMonsters.Add(spawned);
        return spawned;
    }

    /// <summary>
    /// Removes the object from the list at once but returns it to the cache only after delay
    /// seconds; if main is not set, nothing happens at all.
    /// </summary>
    public static void RemoveMonster(GameObject obj, float delay)
    {
        DelayedMonsterData delayedMonsterData = new DelayedMonsterData(obj, delay);
        if (main)
        {
            main.StartCoroutine("DelayedRemoveMonster", delayedMonsterData);
        }
    }

    public static void RemoveMonster(GameObject obj)
    {
        liveMonsters.Remove(obj);
        CacheManager.Cache(obj);
        main.recountMonsters = true;
    }

    public IEnumerator DelayedRemoveMonster(DelayedMonsterData data)
    {
        liveMonsters.Remove(data.obj);
        recountMonsters = true;
        yield return new WaitForSeconds(data.delay);
        CacheManager.Cache(data.obj);
    }

    public void GameOver()
    {
        StartCoroutine_Auto(ShowResults());
    }

    public IEnumerator ShowResults()
    {
        yield return new WaitForSeconds(4f);
        // Guards against repeated GameOver calls, so the results screen is broadcast at most once.
        if (GameController.gameOver)
        {
            yield break;
        }
        GameController.gameOver = true;
        Camera.main.BroadcastMessage("ShowResultsScreen", true);
    }

    public void Main()
    {
    }
}
