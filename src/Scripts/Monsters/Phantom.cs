/*
 * Flying monster that chases its target while fading in and out on a sine wave, and cannot be hit
 * while faint. Move has no yield, so its whole body runs when called and it returns an empty
 * enumerator; each call is one step of fading, hopping, moving and facing. Being close to the
 * target or to any Decoy-tagged object keeps it fully visible and solid. StuckCheck is replaced
 * with an empty one, so MonsterController's stuck checks do nothing for it.
 */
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
        // Picks a target first, then caches the collider that Move switches on and off.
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
            // At most once a second, picks a new target if the current target's name is exactly
            // two characters long.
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
                // Alpha follows sin(time), so it ranges from -1 to 1; the checks below can raise
                // it to 1.
                float alpha = Mathf.Sin(Time.time);
                float sqrDist = (target.transform.position - myTransform.position).sqrMagnitude;
                GameObject[] decoys = GameObject.FindGameObjectsWithTag("Decoy");
                for (int i = 0; i < decoys.Length; i++)
                {
                    // A Decoy within about 14.1 units (squared distance 200) forces full
                    // visibility.
                    if (!((decoys[i].transform.position - myTransform.position).sqrMagnitude < 200f))
                    {
                        continue;
                    }
                    alpha = 1f;
                    break;
                }
                // Within about 3.16 units (squared distance 10) it attacks; the attack sound plays
                // only when the attack target changes.
                if (sqrDist < 10f)
                {
                    if (attackTarget != target)
                    {
                        attackTarget = target;
                        AudioManager.Play(attackSound, myTransform.position);
                    }
                    alpha = 1f;
                }
                else
                {
                    // Between about 3.16 and 4.47 units it stays visible and keeps any current
                    // attackTarget; farther away the attack target is cleared.
                    if (sqrDist < 20f)
                    {
                        alpha = 1f;
                    }
                    else
                    {
                        attackTarget = null;
                    }
                }
                Color color = sprite.color;
                color.a = alpha;
                sprite.color = color;
                // Below 0.8 alpha the collider is off and the monster counts as burrowed. Example:
                // at Time.time = 4, sin gives about -0.76, so the monster is hidden and cannot be
                // hit.
                if (alpha < 0.8f)
                {
                    coll.enabled = false;
                    burrowed = true;
                }
                else
                {
                    coll.enabled = true;
                    burrowed = false;
                }
                if (alpha < 0f)
                {
                    // Negative alpha is the hidden half of the cycle; isHiding makes the hop
                    // happen once per hidden phase.
                    if (!isHiding)
                    {
                        isHiding = true;
                        float dist = Vector3.Distance(target.transform.position, myTransform.position);
                        Vector3 offset = UnityEngine.Random.insideUnitSphere;
                        offset.y = 0f;
                        offset.Normalize();
                        // Hops a tenth of the target distance in a random horizontal direction,
                        // e.g. 1 unit when the target is 10 units away. The position is then
                        // clamped on x and z between 2 and (map size - 2) times the cell size, and
                        // set to ground height.
                        myTransform.position += offset * dist * 0.1f;
                        Vector3 clampedX = myTransform.position;
                        clampedX.x = Mathf.Clamp(myTransform.position.x, 2f, (GridManager.mapSizeX - 2) * GridManager.gridWidth);
                        myTransform.position = clampedX;
                        Vector3 clampedZ = myTransform.position;
                        clampedZ.z = Mathf.Clamp(myTransform.position.z, 2f, (GridManager.mapSizeY - 2) * GridManager.gridHeight);
                        myTransform.position = clampedZ;
                        Vector3 grounded = myTransform.position;
                        grounded.y = 0f;
                        myTransform.position = grounded;
                    }
                }
                else if (isHiding)
                {
                    isHiding = false;
                    AudioManager.Play(fadeSound, myTransform.position);
                }
                float step = accel * Time.deltaTime;
                // Heads for a point 2 units along +z from the target, moving at most accel *
                // deltaTime this frame.
                transform.position = Vector3.MoveTowards(myTransform.position, target.transform.position + Vector3.forward * 2f, step);
                moveDirection = target.transform.position - myTransform.position;
                // Flips the sprite horizontally by the sign of the x direction; at exactly 0 the
                // scale is left as it is.
                if (moveDirection.x > 0f && sprite.scale.x != spriteXScale)
                {
                    Vector3 scale = sprite.scale;
                    scale.x = spriteXScale;
                    sprite.scale = scale;
                }
                else if (moveDirection.x < 0f && sprite.scale.x != -spriteXScale)
                {
                    Vector3 scale = sprite.scale;
                    scale.x = -spriteXScale;
                    sprite.scale = scale;
                }
                // Moving toward +z uses the back-facing walk animation.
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
                // An inactive target is dropped and replaced.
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
