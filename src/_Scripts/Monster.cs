/*
 * Runs one enemy's life cycle: OnEnable resets its health, armour, shields and burn and acid
 * state, then starts the AIUpdate, BurnUpdate, AcidLoop and RegenLoop coroutines. AIUpdate
 * alternates Attack and a single Move step; the collision handlers set attackTarget, which holds
 * Attack in place until the attack animation's completion callback hits the target. Hits arrive
 * through the two Damage overloads, which drain shields first and then health, and queue burn,
 * slow and acid effects that the per-frame loops apply through Damage(float, bool). Die runs once,
 * records the death cell in the AvoidDeaths path map, spawns drops, stops every coroutine and
 * passes the object to MonsterController.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class Monster : MonoBehaviour
{
    /// <summary>
    /// Used as a MyPlayerPrefs key in Die, which sets it to 1 the first time this monster type is
    /// killed.
    /// </summary>
    public string monsterID;

    /// <summary>
    /// While set, FlameDamage is ignored and the 1.5x road speed bonus in Move is not applied.
    /// </summary>
    [HideInInspector]
    public bool burrowed;
    [HideInInspector]
    public float health = 2;
    public float maxHealth = 2;
    [HideInInspector]
    public float armour;
    public float maxArmour;
    /// <summary>
    /// Set by Slow to a value clamped to 0.1..1, and reset to 1 by Move once slowDuration has run
    /// out.
    /// </summary>
    [HideInInspector]
    public float speedMultiplier;
    /// <summary>
    /// Counted down by Time.fixedDeltaTime on each Move pass, not by real time.
    /// </summary>
    [HideInInspector]
    public float slowDuration;
    /// <summary>
    /// Move checks chasePlayer first, so when both flags are set chasePlayer wins.
    /// </summary>
    public bool chaseMovingTarget;
    public bool chasePlayer;
    /// <summary>
    /// Cast to int and used as the index into GridManager.aiPaths.
    /// </summary>
    public AIPathType pathType;
    /// <summary>
    /// Grid cell where the path direction was last chosen. Move compares against it to tell when
    /// the monster enters a new cell; StuckCheck and Die read it too.
    /// </summary>
    [HideInInspector]
    public int lastNodeX;
    [HideInInspector]
    public int lastNodeY;
    /// <summary>
    /// Kept between Move passes. In grid mode it is only recomputed when the cell changes. Its z
    /// sign picks the back-facing walk and attack clips.
    /// </summary>
    protected Vector3 moveDirection;
    /// <summary>
    /// Acceleration magnitude passed to AddForce with ForceMode.Acceleration, so the body's mass
    /// does not affect it.
    /// </summary>
    public float accel = 10;
    /// <summary>
    /// Set by the collision handlers. While it is non-null, Attack keeps looping and no new target
    /// is taken.
    /// </summary>
    protected GameObject attackTarget;
    public float damage = 1;

    protected TerrainType currentTerrainType;

    protected Transform myTransform;

    protected float attackTime;

    public GameObject deathGib;
    public GameObject kaijuHeart;
    /// <summary>
    /// Compared against Random.value in Die, so 0.5 drops a heart on about half of deaths.
    /// </summary>
    public float dropRate = 0.5f;

    protected tk2dSpriteAnimator anim;
    protected tk2dSprite sprite;
    /// <summary>
    /// The sprite's starting x scale. Move flips its sign to face the sprite left or right.
    /// </summary>
    protected float spriteXScale;

    public GameObject attackEffect;

    /// <summary>
    /// Set by Acid and drained by AcidLoop together with acidTimer.
    /// </summary>
    protected float acidDPS;
    protected float acidTimer;
    public GameObject acidEffect;
    public GameObject shieldBreakEffect;
    protected ParticleSystem myAcidEffect;
    protected GameObject myshieldBreakEffect;

    protected float burnDPS;
    protected float burnTimer;
    public ParticleSystem burnEffect;

    [HideInInspector]
    public bool isAlive;
    public bool fireImmune;
    public bool acidImmune;
    public bool fireWeak;
    public bool acidWeak;

    /// <summary>
    /// Hits that land within 5 frames of the last one add into this existing number instead of
    /// spawning a new one.
    /// </summary>
    protected DamageNumber damageNumber;
    protected int lastDamageFrame;

    /// <summary>
    /// Compared against squared distance, so 6 means a radius of about 2.45 world units.
    /// </summary>
    public float panicRange = 6;

    protected int lastFlameHit;

    /// <summary>
    /// Absorbs whole hits before health is touched. Any overflow past zero is discarded.
    /// </summary>
    protected float shields;
    public float maxShields = 0;
    public tk2dSprite shieldEffect;
    public GameObject shieldBreakParticles;

    /// <summary>
    /// Health restored per second once regenDelay seconds have passed without a hit.
    /// </summary>
    public float regen;
    public float regenDelay = 2;
    public ParticleSystem regenParticles;    

    /// <summary>
    /// Refreshed by both Damage overloads and by every burn and acid tick, so damage over time
    /// keeps regen paused.
    /// </summary>
    protected float lastHitTime;

    public virtual void Awake ()
    {
        // Flattens the monster onto y = 0. OnEnable repeats this for reused instances.
        myTransform = transform;
        Vector3 pos = myTransform.position;
        pos.y = 0;
        myTransform.position = pos;

        // intialize components
        anim = GetComponentInChildren(typeof(tk2dSpriteAnimator)) as tk2dSpriteAnimator;
        sprite = GetComponentInChildren(typeof(tk2dSprite)) as tk2dSprite;
        // Captured before Move ever flips the sprite, so it holds the unflipped facing.
        spriteXScale = sprite.scale.x;

        // Each monster gets its own acid particle instance, offset 0.64 along z and parented so it
        // follows. OnEnable toggles its emission, so Awake must run first.
        myAcidEffect = ((GameObject)Instantiate(acidEffect, transform.position + Vector3.forward*0.64f, Quaternion.identity)).GetComponent(typeof(ParticleSystem)) as ParticleSystem;
        myAcidEffect.transform.parent = transform;
        myAcidEffect.enableEmission = false;

        // One shield-break effect per monster, kept inactive until armour is stripped in
        // Damage(BulletData).
        myshieldBreakEffect = (GameObject)Instantiate(shieldBreakEffect, transform.position, Quaternion.identity);
        myshieldBreakEffect.transform.parent = transform;
        myshieldBreakEffect.SetActive(false);
    }

    public virtual void OnEnable()
    {
        // Runs on every activation, so the state reset below also applies to instances that were
        // used before.
        Vector3 pos = myTransform.position;
        pos.y = 0;
        myTransform.position = pos;

        // reset variables and base AI logic
        isAlive = true;
        health = maxHealth;
        armour = maxArmour;

        myAcidEffect.enableEmission = false;
        myshieldBreakEffect.SetActive(false);

        // ShieldBreak grows the shield sprite and fades it to transparent, so its scale and colour
        // are restored here before it is shown again.
        shields = maxShields;
        if(shields > 0)
        {
            if(shieldEffect)
            {
                shieldEffect.gameObject.SetActive(true);
                shieldEffect.transform.localScale = Vector3.one;
                shieldEffect.color = Color.yellow;
            }
        }
        else
        {
            if(shieldEffect)
                shieldEffect.gameObject.SetActive(false);
        }

        // Clears damage over time left from a previous life, so a reused monster does not enter
        // already burning.
        burnDPS = 0;
        burnTimer = 0;
        acidDPS = 0;
        acidTimer = 0;

        // monster specific logic
        Init();
        // update AI based on monster's current situation
        StartCoroutine("AIUpdate");
        StartCoroutine("BurnUpdate");
        StartCoroutine("AcidLoop");

        StartCoroutine("RegenLoop");
    }

    /// <summary>
    /// Empty by default. Subclasses override it for per-monster setup.
    /// </summary>
    public virtual void Init()
    {
    }

    public virtual void OnDisable()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Each pass runs Attack to completion, then one Move step that waits for a fixed update.
    /// Attack returns at once when there is no target, so the monster moves about once per physics
    /// step. Cutscenes pause the loop, and it ends when GameController.gameOver is set.
    /// </summary>
    public virtual IEnumerator AIUpdate ()
    {
        while(! GameController.gameOver)
        {
            while(LevelCutscene.cutscenePlaying)
                yield return null;
            yield return StartCoroutine(Attack());
            yield return StartCoroutine(Move());
        }
    }

    public virtual void StopAI ()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// When run as a coroutine, it first adds 0.1 to accel. It then kills the monster if it stays
    /// in one grid cell for more than 30 seconds without an attack target. Changing cell or having
    /// a target resets the clock.
    /// </summary>
    public virtual IEnumerator StuckCheck()
    {
        accel += 0.1f;
        float lastMovedTime = Time.time;
        int lastMovedNodeX = lastNodeX;
        int lastMovedNodeY = lastNodeY;
        while(true)
        {
            yield return null;
            if(lastMovedNodeX != lastNodeX || lastMovedNodeY != lastNodeY || attackTarget != null)
            {
                lastMovedTime = Time.time;
                lastMovedNodeX = lastNodeX;
                lastMovedNodeY = lastNodeY;
            }
            if(Time.time - lastMovedTime > 30)
            {
                Die();
            }
        }
    }

    /// <summary>
    /// Repeats every frame while a live target exists. It zeroes velocity so the monster stands
    /// still, and replays the attack clip with the damage callback attached. A target that goes
    /// inactive is dropped, and the AI falls back to moving.
    /// </summary>
    public virtual IEnumerator Attack ()
    {
        while(attackTarget != null && health > 0 && isAlive)
        {
            if(!attackTarget.activeInHierarchy)
            {
                attackTarget = null;
                break;
            }
            if(anim)
            {
                if(moveDirection.z > 0)
                    anim.Play("attack back");
                else
                    anim.Play("attack");
                
                // Damage is dealt from this callback, once per completed attack clip, not per
                // frame.
                anim.AnimationCompleted = AttackAnimCompleteDelegate;
            }
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            yield return null;
        }
    }

    /// <summary>
    /// The callback can fire after death, deactivation or loss of the target, so each of these
    /// cases returns before any damage or panic is applied.
    /// </summary>
    public virtual void AttackAnimCompleteDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
    {
        if(!gameObject.activeInHierarchy)
            return;

        if(health <= 0)
            return;

        if(!isAlive)
            return;
        
        if(!attackTarget)
            return;

        if(!attackTarget.activeInHierarchy)
            return;

        // People in both the grouped and ungrouped lists within panicRange are collected first.
        // Panic is called on them after both scans finish.
        List<People> panicPeople = new List<People>();
        foreach(GameObject peop in PeopleController.livePeopleNotInGroup)
        {
            if((peop.transform.position - transform.position).sqrMagnitude < panicRange)
                panicPeople.Add(peop.GetComponent(typeof(People)) as People);
        }
        foreach(GameObject peop in PeopleController.livePeopleInGroup)
        {
            if((peop.transform.position - transform.position).sqrMagnitude < panicRange)
                panicPeople.Add(peop.GetComponent(typeof(People)) as People);
        }
        foreach(People peop in panicPeople)
        {
            peop.Panic();
        }
        
        CacheManager.Instantiate(attackEffect, transform.position, Quaternion.identity);

        // A Building takes Damage(this), and a DestructableObject without a Building is killed
        // outright. A target with neither component only gets the effect and the panic.
        Building building = attackTarget.GetComponent(typeof(Building)) as Building;
        if(building)
            building.Damage(this);
        else
        {
            DestructableObject destructable = attackTarget.GetComponent(typeof(DestructableObject)) as DestructableObject;
            if(destructable)
                destructable.Kill();
        }
    }

    /// <summary>
    /// One movement step. Chase modes steer straight at a tagged object, while grid mode follows
    /// the lowest-distance neighbour in the path map. Every mode then applies slow, road and
    /// layer-29 modifiers, adds force, animates, flips the sprite and waits one fixed update.
    /// </summary>
    public virtual IEnumerator Move ()
    {
        bool north=false, south=false, east=false, west=false, northEast=false, northWest=false, southEast=false, southWest=false;

        // wait for GridManager to spawn in and calculate its map
        while(GridManager.aiPaths == null)
            yield return null;
        while(GridManager.aiPaths.Length < (int) pathType)
            yield return null;
        while(! GridManager.aiPaths[(int) pathType])
            yield return null;
        while(GridManager.aiPaths[(int) pathType].pathGrid == null)
            yield return null;

        // A monster with no health left does not move.
        while(health <= 0)
            yield return null;

        PathMap map = GridManager.aiPaths[(int) pathType];

        // World to grid: for example, x = 10.6 with gridWidth 2 gives round(5.3) = 5. The clamp
        // keeps positions at the edge inside the map.
        int currentNodeX = (int) Mathf.Round(transform.position.x / GridManager.gridWidth);
        int currentNodeY = (int) Mathf.Round(transform.position.z / GridManager.gridHeight);

        currentNodeX = Mathf.Clamp(currentNodeX, 0, (GridManager.mapSizeX - 1));
        currentNodeY = Mathf.Clamp(currentNodeY, 0, (GridManager.mapSizeY - 1));

        currentTerrainType = GridManager.terrain[currentNodeX, currentNodeY].terrainType;

        GameObject cmder;

        Vector3 moveForce;

        // Steers directly at the Commander and ignores the path grid. If no Commander is found,
        // the previous moveDirection is kept.
        if(chasePlayer)
        {
            cmder = GameObject.FindGameObjectWithTag("Commander");
            if(cmder)
                moveDirection = cmder.transform.position - transform.position;

            moveDirection.Normalize();

            // The slow wears off only here, one fixed step per Move pass, and then the multiplier
            // snaps back to 1.
            if(slowDuration > 0)
                slowDuration -= Time.fixedDeltaTime;
            else
                speedMultiplier = 1;

            moveForce = moveDirection * accel * speedMultiplier;
            // Example: accel 10 with speedMultiplier 0.5 on a road gives 10 × 0.5 × 1.5 = 7.5. If
            // the layer-29 linecast below also hits, this halves to 3.75.
            if(currentTerrainType == TerrainType.Road)
            {
                if(! burrowed)
                    moveForce *= 1.5f;
            }

            // Casts from 4 units above the monster down to its position, against layer 29 only.
            if(Physics.Linecast(transform.position + new Vector3(0, 4, 0), transform.position, 1 << 29))
            {
                moveForce *= 0.5f;
            }

            GetComponent<Rigidbody>().AddForce(moveForce, ForceMode.Acceleration);

            PlayWalkAnim();

            // A direction with x = 0, such as straight north or south, leaves the current facing
            // unchanged.
            if(moveDirection.x > 0)
            {
                if(sprite.scale.x != spriteXScale)
                {
                    Vector3 scale = sprite.scale;
                    scale.x = spriteXScale;
                    sprite.scale = scale;
                }
            }
            if(moveDirection.x < 0)
            {
                if(sprite.scale.x != -spriteXScale)
                {
                    Vector3 scale = sprite.scale;
                    scale.x = -spriteXScale;
                    sprite.scale = scale;
                }
            }

            // The yield break ends this step here, so the grid pathing below never runs in chase
            // mode.
            yield return new WaitForFixedUpdate();
            yield break;
        }

        // Prefers an object tagged MovingTarget and falls back to the Commander.
        if(chaseMovingTarget)
        {
            GameObject movingTrg = GameObject.FindGameObjectWithTag("MovingTarget");
            if(movingTrg)
                moveDirection = movingTrg.transform.position - transform.position;
            else
            {
                cmder = GameObject.FindGameObjectWithTag("Commander");
                if(cmder)
                    moveDirection = cmder.transform.position - transform.position;
            }

            moveDirection.Normalize();

            if(slowDuration > 0)
                slowDuration -= Time.fixedDeltaTime;
            else
                speedMultiplier = 1;

            moveForce = moveDirection * accel * speedMultiplier;
            if(currentTerrainType == TerrainType.Road)
            {
                if(! burrowed)
                    moveForce *= 1.5f;
            }

            if(Physics.Linecast(transform.position + new Vector3(0, 4, 0), transform.position, 1 << 29))
            {
                moveForce *= 0.5f;
            }

            GetComponent<Rigidbody>().AddForce(moveForce, ForceMode.Acceleration);

            PlayWalkAnim();

            if(moveDirection.x > 0)
            {
                if(sprite.scale.x != spriteXScale)
                {
                    Vector3 scale = sprite.scale;
                    scale.x = spriteXScale;
                    sprite.scale = scale;
                }
            }
            if(moveDirection.x < 0)
            {
                if(sprite.scale.x != -spriteXScale)
                {
                    Vector3 scale = sprite.scale;
                    scale.x = -spriteXScale;
                    sprite.scale = scale;
                }
            }

            yield return new WaitForFixedUpdate();
            yield break;
        }

        // A new direction is only chosen on entering a new cell. Inside a cell, the previous
        // moveDirection is reused.
        if(currentNodeX != lastNodeX || currentNodeY != lastNodeY)
        {
            lastNodeX = currentNodeX;
            lastNodeY = currentNodeY;

            // determine moveDirection
            if(lastNodeY < GridManager.mapSizeY - 1)
            {
                if(map.pathGrid[lastNodeX, lastNodeY+1].distance > -1)
                    north = true;
            }
            if(lastNodeY > 0)
            {
                if(map.pathGrid[lastNodeX, lastNodeY-1].distance > -1)
                    south = true;
            }
            if(lastNodeX < GridManager.mapSizeX - 1)
            {
                if(map.pathGrid[lastNodeX+1, lastNodeY].distance > -1)
                    east = true;
            }
            if(lastNodeX > 0)
            {
                if(map.pathGrid[lastNodeX-1, lastNodeY].distance > -1)
                    west = true;
            }

            // Diagonals are only allowed when both orthogonal neighbours are open, so the monster
            // never cuts a blocked corner.
            if(north)
            {
                if(east)
                {
                    if(map.pathGrid[lastNodeX+1, lastNodeY+1].distance > -1)
                        northEast = true;
                }
            }
            if(north)
            {
                if(west)
                {
                    if(map.pathGrid[lastNodeX-1, lastNodeY+1].distance > -1)
                        northWest = true;
                }
            }
            if(south)
            {
                if(east)
                {
                    if(map.pathGrid[lastNodeX+1, lastNodeY-1].distance > -1)
                        southEast = true;
                }
            }
            if(south)
            {
                if(west)
                {
                    if(map.pathGrid[lastNodeX-1, lastNodeY-1].distance > -1)
                        southWest = true;
                }
            }

            // Picks the neighbour with the smallest distance. Each later tie replaces the current
            // pick with a 50% chance. With north, east and west all tied, west ends up chosen half
            // the time and north and east a quarter each. With no open neighbour, the old
            // direction stays.
            float shortestDist = Mathf.Infinity;
            float testDist = default(float);
            if(north)
            {
                testDist = map.pathGrid[lastNodeX, lastNodeY+1].distance;
                if(shortestDist > testDist)
                {
                    moveDirection = new Vector3(0, 0, 1);
                    shortestDist = testDist;
                }
                else if(shortestDist == testDist)
                {
                    if(UnityEngine.Random.value > 0.5f)
                        moveDirection = new Vector3(0, 0, 1);
                }
            }
            if(south)
            {
                testDist = map.pathGrid[lastNodeX, lastNodeY-1].distance;
                if(shortestDist > testDist)
                {
                    moveDirection = new Vector3(0, 0, -1);
                    shortestDist = testDist;
                }
                else if(shortestDist == testDist)
                {
                    if(UnityEngine.Random.value > 0.5f)
                        moveDirection = new Vector3(0, 0, -1);
                }
            }
            if(east)
            {
                testDist = map.pathGrid[lastNodeX+1, lastNodeY].distance;
                if(shortestDist > testDist)
                {
                    moveDirection = new Vector3(1, 0, 0);
                    shortestDist = testDist;
                }
                else if(shortestDist == testDist)
                {
                    if(UnityEngine.Random.value > 0.5f)
                        moveDirection = new Vector3(1, 0, 0);
                }
            }
            if(west)
            {
                testDist = map.pathGrid[lastNodeX-1, lastNodeY].distance;
                if(shortestDist > testDist)
                {
                    moveDirection = new Vector3(-1, 0, 0);
                    shortestDist = testDist;
                }
                else if(shortestDist == testDist)
                {
                    if(UnityEngine.Random.value > 0.5f)
                        moveDirection = new Vector3(-1, 0, 0);
                }
            }
            if(northEast)
            {
                testDist = map.pathGrid[lastNodeX+1, lastNodeY+1].distance;
                if(shortestDist > testDist)
                {
                    moveDirection = new Vector3(1, 0, 1);
                    shortestDist = testDist;
                }
                else if(shortestDist == testDist)
                {
                    if(UnityEngine.Random.value > 0.5f)
                        moveDirection = new Vector3(1, 0, 1);
                }
            }
            if(northWest)
            {
                testDist = map.pathGrid[lastNodeX-1, lastNodeY+1].distance;
                if(shortestDist > testDist)
                {
                    moveDirection = new Vector3(-1, 0, 1);
                    shortestDist = testDist;
                }
                else if(shortestDist == testDist)
                {
                    if(UnityEngine.Random.value > 0.5f)
                        moveDirection = new Vector3(-1, 0, 1);
                }
            }
            if(southEast)
            {
                testDist = map.pathGrid[lastNodeX+1, lastNodeY-1].distance;
                if(shortestDist > testDist)
                {
                    moveDirection = new Vector3(1, 0, -1);
                    shortestDist = testDist;
                }
                else if(shortestDist == testDist)
                {
                    if(UnityEngine.Random.value > 0.5f)
                        moveDirection = new Vector3(1, 0, -1);
                }
            }
            if(southWest)
            {
                testDist = map.pathGrid[lastNodeX-1, lastNodeY-1].distance;
                if(shortestDist > testDist)
                {
                    moveDirection = new Vector3(-1, 0, -1);
                    shortestDist = testDist;
                }
                else if(shortestDist == testDist)
                {
                    if(UnityEngine.Random.value > 0.5f)
                        moveDirection = new Vector3(-1, 0, -1);
                }
            }
        }

        // Normalising means a diagonal such as (1,0,1) gets the same force as a straight move.
        moveDirection.Normalize();

        if(slowDuration > 0)
            slowDuration -= Time.fixedDeltaTime;
        else
            speedMultiplier = 1;

        moveForce = moveDirection * accel * speedMultiplier;
        if(currentTerrainType == TerrainType.Road)
        {
            if(! burrowed)
                moveForce *= 1.5f;
        }

        if(Physics.Linecast(transform.position + new Vector3(0, 4, 0), transform.position, 1 << 29))
        {
            moveForce *= 0.5f;
        }

        GetComponent<Rigidbody>().AddForce(moveForce, ForceMode.Acceleration);

        PlayWalkAnim();

        if(moveDirection.x > 0)
        {
            if(sprite.scale.x != spriteXScale)
            {
                Vector3 scale = sprite.scale;
                scale.x = spriteXScale;
                sprite.scale = scale;
            }
        }
        if(moveDirection.x < 0)
        {
            if(sprite.scale.x != -spriteXScale)
            {
                Vector3 scale = sprite.scale;
                scale.x = -spriteXScale;
                sprite.scale = scale;
            }
        }

        yield return new WaitForFixedUpdate();
    }

    /// <summary>
    /// Checking IsPlaying keeps the walk clip from restarting every step. Clearing
    /// AnimationCompleted stops a leftover attack callback from dealing damage after the attack
    /// ends.
    /// </summary>
    public virtual void PlayWalkAnim ()
    {
        if(anim)
        {
            if(moveDirection.z > 0)
            {
                if(! anim.IsPlaying("walk back"))
                    anim.Play("walk back");
            }
            else
            {
                if(! anim.IsPlaying("walk"))
                    anim.Play("walk");
            }
            anim.AnimationCompleted = null;
        }
    }

    /// <summary>
    /// Unity calls this on every physics step of contact. A person or the Commander is damaged on
    /// each step they stay touching, while tagged solid objects become the attack target. The early
    /// returns keep an existing target and ignore dead or inactive monsters.
    /// </summary>
    public virtual void OnCollisionStay(Collision col)
    {
        if(attackTarget)
            return;

        if(!gameObject.activeInHierarchy)
            return;

        if(health <= 0)
            return;

        if(!isAlive)
            return;

        switch(col.gameObject.tag)
        {
        case "Player":
        case "Props":
        case "Building":
        case "MovingTarget":
        case "HQ":
        case "Decoy":
            attackTarget = col.gameObject;
            attackTime = Time.time;
            break;
        case "People":
            {
                People peop = col.gameObject.GetComponent(typeof(People)) as People;
                if(peop)
                    peop.Damage(gameObject);
            }
            break;
        case "Commander":
            {
                Commander cmder = col.gameObject.GetComponent(typeof(Commander)) as Commander;
                if(cmder)
                    cmder.Damage(gameObject);
            }
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Same selection as OnCollisionStay, applied on first contact so a target is taken without
    /// waiting for the next stay callback.
    /// </summary>
    public virtual void OnCollisionEnter(Collision col)
    {
        if(attackTarget)
            return;

        if(!gameObject.activeInHierarchy)
            return;

        if(health <= 0)
            return;
        
        if(!isAlive)
            return;
        
        switch(col.gameObject.tag)
        {
        case "Player":
        case "Props":
        case "Building":
        case "MovingTarget":
        case "HQ":
        case "Decoy":
            attackTarget = col.gameObject;
            attackTime = Time.time;
            break;
        case "People":
            {
                People peop = col.gameObject.GetComponent(typeof(People)) as People;
                if(peop)
                    peop.Damage(gameObject);
            }
            break;
        case "Commander":
            {
                Commander cmder = col.gameObject.GetComponent(typeof(Commander)) as Commander;
                if(cmder)
                    cmder.Damage(gameObject);
            }
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Converts the flame hit into a 2-second Burn. fireWeak doubles the points here, and
    /// BurnUpdate doubles the damage again for fireWeak monsters.
    /// </summary>
    public virtual void FlameDamage(float points, bool showDamageNumbers)
    {
        if(burrowed)
        {
            return;
        }
        if(fireImmune)
        {
            return;
        }

        if(fireWeak)
            points *= 2;

        Burn(points, 2);
    }

    /// <summary>
    /// Ends when regen is zero or the monster dies. Health is only checked before the add, so one
    /// frame can push it a little past maxHealth. With regen 1 and regenDelay 2, healing starts 2
    /// seconds after the last hit at 1 health per second.
    /// </summary>
    public virtual IEnumerator RegenLoop()
    {
        while((regen > 0) && isAlive)
        {
            if(((Time.time - lastHitTime) > regenDelay) && ! (health >= maxHealth))
            {
                if(regenParticles)
                    regenParticles.enableEmission = true;

                health += regen * Time.deltaTime;
            }
            else if(regenParticles)
                regenParticles.enableEmission = false;
            yield return null;
        }

        if(regenParticles)
            regenParticles.enableEmission = false;
    }

    /// <summary>
    /// Shields take the whole hit when up. With shields 1 and a hit of 3, shields go to -2, health
    /// is untouched and ShieldBreak plays. Otherwise health loses the points. Die is safe to call
    /// repeatedly because it returns once isAlive is false.
    /// </summary>
    public virtual void Damage(float points, bool showDamageNumbers)
    {
        if(shields > 0)
        {
            shields -= points;
            if(shields <= 0)
            {
                StopCoroutine("ShieldFlash");
                StartCoroutine("ShieldBreak");
            }
            else
            {
                StopCoroutine("ShieldFlash");
                StartCoroutine("ShieldFlash");
            }
        }
        else
            health -= points;

        if(showDamageNumbers)
        {
            // Hits within 5 frames add into the number already shown, so several bullets read as
            // one total.
            if(damageNumber && (Time.frameCount <= lastDamageFrame + 5))
                damageNumber.SetDamage(points + damageNumber.damage, new Color(1, 1, 1), transform.position);
            else
                damageNumber = GameController.ShowDamageNumbers(points, new Color(1, 1, 1), transform.position);
            lastDamageFrame = Time.frameCount;
        }
        
        if(health <= 0)
            Die();

        lastHitTime = Time.time;
    }

    /// <summary>
    /// Laser damage counts four times against shields. Burn, slow and acid apply only to hits that
    /// land while shields are down.
    /// </summary>
    public virtual void Damage(BulletData bulletData)
    {
        if(shields > 0)
        {
            if(bulletData.damageType == TurretData.DamageType.Laser)
                shields -= bulletData.damage * 4;
            else
                shields -= bulletData.damage;
            if(shields <= 0)
            {
                StopCoroutine("ShieldFlash");
                StartCoroutine("ShieldBreak");
            }
            else
            {
                StopCoroutine("ShieldFlash");
                StartCoroutine("ShieldFlash");
            }
        }
        else
        {
            if(armour < 0)
                armour = 0;
            
            if(bulletData.armourPiercing < 0)
                bulletData.armourPiercing = 0;
            
            // Armour minus piercing, floored at 0, is taken off the damage. With armour 3,
            // piercing 1 and damage 5, diffArmour is 2 and dmg is 3. Piercing at or above armour
            // lets the full damage through.
            float diffArmour = armour - bulletData.armourPiercing;
            if(diffArmour < 0)
                diffArmour = 0;
            
            float dmg = bulletData.damage - diffArmour;
            if(dmg < 0)
                dmg = 0;
            
            health -= dmg;
            
            if(damageNumber && (Time.frameCount <= lastDamageFrame + 5))
                damageNumber.SetDamage(dmg + damageNumber.damage, new Color(1, 1, 1), transform.position);
            else
                damageNumber = GameController.ShowDamageNumbers(dmg, new Color(1, 1, 1), transform.position);
            lastDamageFrame = Time.frameCount;
            
            if((! fireImmune) && (bulletData.fireDPS > 0) && (bulletData.fireDuration > 0))
                Burn(bulletData.fireDPS, bulletData.fireDuration);
            
            if((bulletData.slowAmount > 0) && (bulletData.slowDuration > 0))
                Slow(bulletData.slowAmount, bulletData.slowDuration);
            
            // The break effect plays only on the hit that takes armour from positive to zero or
            // below. Acid still applies when armour is already gone, using armourReduction as its
            // DPS for 3 seconds.
            if((! acidImmune) && (bulletData.armourReduction > 0))
            {
                if(armour > 0)
                {
                    armour -= bulletData.armourReduction;
                    if(armour <= 0)
                    {
                        myshieldBreakEffect.SetActive(true);
                        myshieldBreakEffect.SendMessage("Play");
                    }
                }
                Acid(bulletData.armourReduction, 3);
            }
        }

        // Counts this monster against the bullet's remaining punch-through targets, even when
        // shields absorbed the hit.
        bulletData.targetsPunchThrough -= 1;

        if(health <= 0)
            Die();

        lastHitTime = Time.time;
    }

    /// <summary>
    /// Keeps the stronger DPS and the longer remaining time, each chosen on its own, so repeated
    /// hits do not stack. With 2 DPS active and 1 s left, a new 1-DPS 3 s hit gives 2 DPS for 3 s.
    /// </summary>
    public virtual void Acid(float dps, float duration)
    {
        if(acidDPS < dps)
            acidDPS = dps;

        if(acidTimer < duration)
            acidTimer = duration;
    }

    /// <summary>
    /// Ticks once per frame with fixed fractions, not Time.deltaTime, so damage and duration follow
    /// the frame rate. Each tick goes through Damage(float, false), so shields soak acid first.
    /// acidWeak doubles the per-tick damage and drains the timer twice as fast, which gives the
    /// same total damage in half the time.
    /// </summary>
    public virtual IEnumerator AcidLoop()
    {
        int lastText = Time.frameCount;
        while(isAlive)
        {
            if(acidDPS > 0)
            {
                lastHitTime = Time.time;

                myAcidEffect.enableEmission = true;
                if(acidWeak)
                {
                    Damage(acidDPS * 2 / 60.0f, false);
                    acidTimer -= 1.0f / 30.0f;
                    // Every 30 frames, it shows the damage those 30 frames dealt at 60 fps:
                    // acidDPS when weak and acidDPS/2 otherwise.
                    if((Time.frameCount - lastText) >= 30)
                    {
                        GameController.ShowDamageNumbers(acidDPS, Color.green, transform.position);
                        lastText = Time.frameCount;
                    }
                }
                else
                {
                    Damage(acidDPS / 60.0f, false);
                    acidTimer -= 1.0f / 60.0f;
                    if((Time.frameCount - lastText) >= 30)
                    {
                        GameController.ShowDamageNumbers(acidDPS / 2.0f, Color.green, transform.position);
                        lastText = Time.frameCount;
                    }
                }
                if(acidTimer < 0)
                    acidDPS = 0;
            }
            else
            {
                // While no acid is active, the text timer keeps moving forward, so the first
                // number appears 30 frames after acid starts.
                lastText = Time.frameCount;
                myAcidEffect.enableEmission = false;
            }

            yield return null;
        }
    }

    public virtual void Burn(float dps, float duration)
    {
        if(burnDPS < dps)
            burnDPS = dps;

        if(burnTimer < duration)
            burnTimer = duration;
    }

    /// <summary>
    /// Mirrors AcidLoop for fire. Ticks are per frame, fireWeak doubles the damage while halving
    /// the duration, and a number appears every 30 frames. Each tick also refreshes lastHitTime,
    /// which blocks regen.
    /// </summary>
    public virtual IEnumerator BurnUpdate()
    {
        int lastText = Time.frameCount;
        while(isAlive)
        {
            if(burnDPS > 0)
            {
                lastHitTime = Time.time;

                burnEffect.enableEmission = true;
                if(fireWeak)
                {
                    Damage(burnDPS * 2 / 60.0f, false);
                    burnTimer -= 1.0f / 30.0f;
                    if((Time.frameCount - lastText) >= 30)
                    {
                        GameController.ShowDamageNumbers(burnDPS, Color.red, transform.position);
                        lastText = Time.frameCount;
                    }
                }
                else
                {
                    Damage(burnDPS / 60.0f, false);
                    burnTimer -= 1.0f / 60.0f;
                    if((Time.frameCount - lastText) >= 30)
                    {
                        GameController.ShowDamageNumbers(burnDPS / 2.0f, Color.red, transform.position);
                        lastText = Time.frameCount;
                    }
                }
                if(burnTimer < 0)
                    burnDPS = 0;
            }
            else
            {
                lastText = Time.frameCount;
                burnEffect.enableEmission = false;
            }

            yield return null;
        }
    }

    /// <summary>
    /// The lowest multiplier wins and the longest duration wins. Starting at 1, a 0.3 slow gives
    /// 0.3, and a later 0.6 slow leaves it at 0.3. The result is clamped to 0.1..1, so a slow never
    /// stops the monster entirely.
    /// </summary>
    public virtual void Slow(float slowAmount, float slowTime)
    {
        float slow = speedMultiplier;
        if(slowAmount < speedMultiplier)
            slow = slowAmount;

        if(slowDuration < slowTime)
            slowDuration = slowTime;

        speedMultiplier = Mathf.Clamp(slow, 0.1f, 1);
    }

    /// <summary>
    /// Cancels the current velocity, but only on a non-kinematic body, because setting velocity on
    /// a kinematic body has no effect.
    /// </summary>
    public virtual void Stagger(float amount)
    {
        Rigidbody myRigidbody = GetComponent<Rigidbody>();
        if(myRigidbody && (! myRigidbody.isKinematic))
            myRigidbody.velocity = Vector3.zero;
    }

    public virtual void Die ()
    {
        // Guards against a second death from overlapping damage sources in the same frame.
        if(! isAlive)
            return;

        isAlive = false;

        // Adds one to the death count for this cell in the AvoidDeaths map, then has GridManager
        // rebuild that map.
        GridManager.aiPaths[(int)AIPathType.AvoidDeaths].deathsMap[lastNodeX, lastNodeY] += 1;
        GridManager.RegenerateMap((int)AIPathType.AvoidDeaths);
        attackTarget = null;

        Achievements.ReportEnemyDefeated();

        // Only raises the stored value to 1, so a higher existing value is left alone.
        if(MyPlayerPrefs.GetInt(monsterID) < 1)
            MyPlayerPrefs.SetInt(monsterID, 1);
        CacheManager.Instantiate(deathGib, transform.position, Quaternion.identity);

        if(UnityEngine.Random.value < dropRate)
            CacheManager.Instantiate(kaijuHeart, transform.position, Quaternion.Euler(90, 0, 0));
        // Also ends the regen, burn and acid loops before the monster is handed to
        // MonsterController.
        StopAllCoroutines();
        MonsterController.RemoveMonster(gameObject);
    }

    /// <summary>
    /// Shows the shield white for 0.1 s, then turns it yellow again. Damage restarts it by name on
    /// each hit, so rapid hits keep it flashing.
    /// </summary>
    public virtual IEnumerator ShieldFlash ()
    {
        shieldEffect.color = Color.white;
        yield return new WaitForSeconds(0.1f);
        shieldEffect.color = Color.yellow;
    }

    /// <summary>
    /// Over 0.5 s, the shield sprite grows by 2 per second to about 2x scale and fades its alpha by
    /// 2 per second. It then ends fully transparent, until OnEnable restores the scale and the
    /// yellow colour.
    /// </summary>
    public virtual IEnumerator ShieldBreak ()
    {
        float startTime = Time.time;
        Transform tran = shieldEffect.transform;
        CacheManager.Instantiate(shieldBreakParticles, shieldEffect.transform.position, Quaternion.identity);
        while(Time.time - startTime < 0.5f)
        {
            tran.localScale = tran.localScale + Vector3.one * Time.deltaTime * 2;
            float a = shieldEffect.color.a - Time.deltaTime * 2;
            Color shieldColor = shieldEffect.color;
            shieldColor.a = a;
            shieldEffect.color = shieldColor;
            yield return null;
        }
        shieldEffect.color = new Color(0, 0, 0, 0);
    }
}
