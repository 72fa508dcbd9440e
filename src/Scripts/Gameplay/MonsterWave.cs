/*
 * Per-wave spawn settings, read and counted down by MonsterSpawnWaves.
 */
using System;
using UnityEngine;

[Serializable]
public class MonsterWave
{
    public float waveSpawnTime;

    public GameObject monsterType;

    public int numberInGroup = 10;

    public float groupSpawnDelay = 0.5f;
}
