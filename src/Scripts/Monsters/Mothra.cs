/*
 * Flying monster that fires a spread of bullets whenever a person, or the object tagged Commander,
 * comes near. Until the game is over, each AIUpdate pass calls BulletHell and then waits for
 * Attack and Move to finish in turn.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Mothra : FlyingMonster
{
public GameObject mothBullet;

public Transform[] shootDirs;

public float detectRange;

public float fireDelay;

public AudioClip shootSound;

private GameObject commander;

private float lastShoot;

public override IEnumerator AIUpdate()
{
    while (!GameController.gameOver)
    {
        BulletHell();
        yield return StartCoroutine_Auto(Attack());
        yield return StartCoroutine_Auto(Move());
    }
}

public virtual void BulletHell()
{
    // Fires at most once per fireDelay seconds.
    if (!(Time.time - lastShoot >= fireDelay))
    {
        return;
    }
    bool someoneNear = false;
    for (int i = 0; i < PeopleController.livePeopleNotInGroup.Count; i++)
    {
        // The squared distance is compared with detectRange unchanged, so a detectRange of 25
        // means within 5 units.
        if (!((PeopleController.livePeopleNotInGroup[i].transform.position - transform.position).sqrMagnitude >= detectRange))
        {
            someoneNear = true;
            break;
        }
    }
    for (int j = 0; j < PeopleController.livePeopleInGroup.Count; j++)
    {
        // Skips the grouped people once someone near has already been found.
        if (someoneNear)
        {
            break;
        }
        if (!((PeopleController.livePeopleInGroup[j].transform.position - transform.position).sqrMagnitude >= detectRange))
        {
            someoneNear = true;
            break;
        }
    }
    if (!commander)
    {
        // Looked up once and cached; searched again only while it is missing.
        commander = GameObject.FindGameObjectWithTag("Commander");
    }
    if (commander && !someoneNear && !((commander.transform.position - transform.position).sqrMagnitude >= detectRange))
    {
        someoneNear = true;
    }
    if (someoneNear)
    {
        AudioManager.Play(shootSound, transform.position);
        lastShoot = Time.time;
        EnemyBullet enemyBullet = null;
        // One bullet per shootDirs transform, starting at its position with a velocity of its
        // forward axis times 10.
        for (int k = 0; k < shootDirs.Length; k++)
        {
            enemyBullet = (EnemyBullet)CacheManager.Instantiate(mothBullet, shootDirs[k].position, Quaternion.identity).GetComponent(typeof(EnemyBullet));
            enemyBullet.vel = shootDirs[k].forward * 10f;
        }
    }
}
}
