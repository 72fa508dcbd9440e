/*
 * Pairs a monster object with a delay so both can pass through StartCoroutine's single argument.
 */
using System;
using UnityEngine;

[Serializable]
public class DelayedMonsterData
{
    public GameObject obj;

    public float delay;

    public DelayedMonsterData(GameObject obj, float delay)
    {
        this.obj = obj;
        this.delay = delay;
    }
}
