using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Phantom : FlyingMonster
{
    private SphereCollider coll;

    private bool isHiding;

    private float lastCheck;

    public AudioClip attackSound;

    public AudioClip fadeSound;

    public override void Start()
    {
        GetNewTarget();
        coll = (SphereCollider)GetComponent(typeof(SphereCollider));
    }

    public override IEnumerator Move()
    {
        if (target == null)
        {
            GetNewTarget();
            return UnityRuntimeServices.EmptyEnumerator;
        }
        else
        {
            if (Time.time - lastCheck > 1f)
            {
                lastCheck = Time.time;
                if (target.name.Length == 2)
                {
                    GetNewTarget();
                }
            }
            if (target.activeInHierarchy)
            {
                float num = Mathf.Sin(Time.time);
                float sqrMagnitude = (target.transform.position - myTransform.position).sqrMagnitude;
                GameObject[] array = GameObject.FindGameObjectsWithTag("Decoy");
                for (int i = 0; i < array.Length; i = checked(i + 1))
                {
                    if (!((array[i].transform.position - myTransform.position).sqrMagnitude < 200f))
                    {
                        continue;
                    }
                    num = 1f;
                    break;
                }
                if (sqrMagnitude < 10f)
                {
                    if (attackTarget != target)
                    {
                        attackTarget = target;
                        AudioManager.Play(attackSound, myTransform.position);
                    }
                    num = 1f;
                }
                else
                {
                    if (sqrMagnitude < 20f)
                    {
                        num = 1f;
                    }
                    else
                    {
                        attackTarget = null;
                    }
                }
                Color color = sprite.color;
                color.a = num;
                sprite.color = color;
                if (num < 0.8f)
                {
                    coll.enabled = false;
                    burrowed = true;
                }
                else
                {
                    coll.enabled = true;
                    burrowed = false;
                }
                if (num < 0f)
                {
                    if (!isHiding)
                    {
                        isHiding = true;
                        float num2 = Vector3.Distance(target.transform.position, myTransform.position);
                        Vector3 vector = UnityEngine.Random.insideUnitSphere;
                        vector.y = 0f;
                        vector.Normalize();
                        myTransform.position += vector * num2 * 0.1f;
                        Vector3 vector2 = myTransform.position;
                        vector2.x = Mathf.Clamp(myTransform.position.x, 2f, (GridManager.mapSizeX - 2) * GridManager.gridWidth);
                        myTransform.position = vector2;
                        Vector3 vector4 = myTransform.position;
                        vector4.z = Mathf.Clamp(myTransform.position.z, 2f, (GridManager.mapSizeY - 2) * GridManager.gridHeight);
                        myTransform.position = vector4;
                        Vector3 vector6 = myTransform.position;
                        vector6.y = 0f;
                        myTransform.position = vector6;
                    }
                }
                else if (isHiding)
                {
                    isHiding = false;
                    AudioManager.Play(fadeSound, myTransform.position);
                }
                float num4 = accel * Time.deltaTime;
                transform.position = Vector3.MoveTowards(myTransform.position, target.transform.position + Vector3.forward * 2f, num4);
                moveDirection = target.transform.position - myTransform.position;
                if (moveDirection.x > 0f && sprite.scale.x != spriteXScale)
                {
                    float x = spriteXScale;
                    Vector3 vector8 = sprite.scale;
                    float num5 = (vector8.x = x);
                    Vector3 vector9 = (sprite.scale = vector8);
                }
                else if (moveDirection.x < 0f && sprite.scale.x != 0f - spriteXScale)
                {
                    float x2 = 0f - spriteXScale;
                    Vector3 vector10 = sprite.scale;
                    float num6 = (vector10.x = x2);
                    Vector3 vector11 = (sprite.scale = vector10);
                }
                if (moveDirection.z > 0f)
                {
                    anim.Play("walk back");
                }
                else
                {
                    anim.Play("walk");
                }
            }
            else
            {
                target = null;
                GetNewTarget();
            }
        }
        return UnityRuntimeServices.EmptyEnumerator;
    }

    public override IEnumerator StuckCheck()
    {
        return UnityRuntimeServices.EmptyEnumerator;
    }
}
