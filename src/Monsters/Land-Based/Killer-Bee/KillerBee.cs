/*
 * Runs a flying monster as a swarm of child bee objects whose count doubles as its strength.
 * swarmSize holds the index of the highest active bee, with -1 meaning none. SwarmUpdate adds a
 * bee every spawnTime seconds up to the array length, and Attack builds toward a hit faster the
 * more bees are alive. Both Damage overloads remove bees before they take the leftover damage from
 * health. Update runs Attack and Move only while health is positive but runs SwarmUpdate every
 * frame, so bees beyond swarmSize keep falling and switching off after death.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class KillerBee : FlyingMonster {
	/// <summary>
	/// swarmSprite and swarmVel are read with the same index as swarm for every slot of it, so they
	/// need at least as many entries; swarmVel's y component holds world z velocity, not y.
	/// </summary>
	public GameObject[] swarm;
	public tk2dSprite[] swarmSprite;
	public Vector2[] swarmVel;
	public float spawnTime;
	public int swarmSize;
	public Vector3 swarmTarget;
	private float lastSpawntime;
	private float attackTimer;
	public KillerBee(  ) {
	    // -1 means no bee is active; the first spawn increments it to index 0.
	    this.swarmSize = -1;
	}
	
	/// <summary>
	/// Re-enables the collider and sprite renderer that DieYield turns off, and empties the swarm
	/// so it regrows from nothing.
	/// </summary>
	public override void Init (  )  {
	    sprite.GetComponent<Renderer>().enabled = true;
	    ((Collider)this.GetComponent(typeof(Collider))).enabled = true;
	    this.swarmSize = -1;
	}
	
	public override IEnumerator AIUpdate (  )  {
	    return UnityRuntimeServices.EmptyEnumerator;
	}
	
	/// <summary>
	/// Attack and Move do their work at call time because neither contains a yield, so
	/// StartCoroutine only receives an empty enumerator.
	/// </summary>
	public virtual void Update (  )  {
	    if (this.health > 0) {
	        this.StartCoroutine(this.Attack());
	        this.StartCoroutine(this.Move());
	    }
	    this.SwarmUpdate();
	}
	
	/// <summary>
	/// Moves straight toward a point 2 units along +z from the target at accel units per second and
	/// flips the sprite to face the target; unlike FlyingMonster.Move it never picks a new target
	/// or sets attackTarget.
	/// </summary>
	public override IEnumerator Move (  )  {
	    if (this.target != null && this.target.gameObject.activeInHierarchy) {
	        var moveAmount = this.accel * Time.deltaTime;
	        var goalPos = this.target.transform.position + Vector3.forward * 2;
	        this.transform.position = Vector3.MoveTowards(this.myTransform.position, goalPos, moveAmount);
	        this.moveDirection.x = this.target.transform.position.x - this.myTransform.position.x;
	        if (this.moveDirection.x > 0) if (this.sprite.scale.x != this.spriteXScale) {
	            var scale = this.sprite.scale;
	            scale.x = this.spriteXScale;
	            this.sprite.scale = scale;
	        }
	        if (this.moveDirection.x < 0) if (this.sprite.scale.x != -this.spriteXScale) {
	            var scale = this.sprite.scale;
	            scale.x = -this.spriteXScale;
	            this.sprite.scale = scale;
	        }
	    }
	    return UnityRuntimeServices.EmptyEnumerator;
	}
	
	/// <summary>
	/// Each object within squared distance 10 (about 3.16 units) adds deltaTime times the bee count
	/// to attackTimer, and a hit lands when the timer passes 15. For example, with 5 bees at 60
	/// frames per second and one target in range, each frame adds 5/60, so 15 is passed after about
	/// 180 frames, three seconds.
	/// </summary>
	public override IEnumerator Attack (  )  {
	    Building building = null;
	    var pos = this.transform.position;
	    GameObject[] goList = GameObject.FindGameObjectsWithTag("Player");
	    var i = 0;
	    while (i < goList.Length) {
	        if ((pos - goList[i].transform.position).sqrMagnitude < 10) {
	            building = (Building)goList[i].GetComponent(typeof(Building));
	            this.attackTimer += Time.deltaTime * (this.swarmSize + 1);
	            if (this.attackTimer > 15) {
	                this.attackTimer = 0;
	                if (building) building.Damage(this);
	            }
	        }
	        i++;
	    }
	    // Buildings are scanned only when no nearby Player-tagged object carried a Building
	    // component.
	    if (BuildingController.buildings != null && !building) {
	        i = 0;
	        while (i < BuildingController.buildings.Length) {
	            if ((pos - BuildingController.buildings[i].transform.position).sqrMagnitude < 10) {
	                building = (Building)BuildingController.buildings[i].GetComponent(typeof(Building));
	                this.attackTimer += Time.deltaTime * (this.swarmSize + 1);
	                if (this.attackTimer > 15) {
	                    this.attackTimer = 0;
	                    if (building) building.Damage(this);
	                }
	            }
	            i++;
	        }
	    }
	    People people = null;
	    // People are skipped while an attackTarget is set.
	    if (PeopleController.livePeople != null && !this.attackTarget) {
	        i = 0;
	        while (i < PeopleController.livePeople.Count) {
	            if ((pos - PeopleController.livePeople[i].transform.position).sqrMagnitude < 10) {
	                people = (People)PeopleController.livePeople[i].GetComponent(typeof(People));
	                this.attackTimer += Time.deltaTime * (this.swarmSize + 1);
	                if (this.attackTimer > 15) {
	                    this.attackTimer = 0;
	                    if (people) people.Damage(this.gameObject);
	                }
	            }
	            i++;
	        }
	    }
	    GameObject commander = null;
	    // The commander is looked up only when no building or person was found in range.
	    if (!building && !people) {
	        commander = GameObject.FindGameObjectWithTag("Commander");
	        if (commander) if ((pos - commander.transform.position).sqrMagnitude < 10) {
	            this.attackTimer += Time.deltaTime * (this.swarmSize + 1);
	            if (this.attackTimer > 15) {
	                this.attackTimer = 0;
	                var commandScript = (Commander)commander.GetComponent(typeof(Commander));
	                if (commandScript) commandScript.Damage(this.gameObject);
	            }
	        }
	    }
	    // The timer resets only when nothing at all was in range, so progress toward a hit carries
	    // across frames while any target stays close.
	    if (!this.attackTarget && !building && !people && !commander)
	        this.attackTimer = 0;
	    return UnityRuntimeServices.EmptyEnumerator;
	}
	
	public virtual void SwarmUpdate (  )  {
	    // Death empties the swarm; otherwise the bees home on the attack target or, without one,
	    // on the monster's own sprite.
	    if (this.health <= 0)
	        this.swarmSize = -1;
	    else if (this.attackTarget)
	        this.swarmTarget = this.attackTarget.transform.position;
	    else
	        this.swarmTarget = this.sprite.transform.position;
	    // At most one bee spawns per spawnTime seconds. It appears within 3 units of the parent on
	    // local x and y, at local z -1, with a random speed of up to 10.
	    if (this.health > 0 && this.swarmSize < this.swarm.Length - 1)
	        if ((Time.time - this.lastSpawntime) > this.spawnTime) {
	            this.lastSpawntime = Time.time;
	            this.swarmSize++;
	            this.swarm[this.swarmSize].SetActive(true);
	            this.swarm[this.swarmSize].transform.localPosition = new Vector3(Random.Range(-3.0F, 3.0F), Random.Range(-3.0F, 3.0F), -1);
	            this.swarmVel[this.swarmSize] = Random.insideUnitCircle * 10;
	        }
	    // dist is declared outside the loop and refreshed only when there is no attack target.
	    float dist = 0;
	    var i = 0;
	    while (i < this.swarm.Length) {
	        int j;
	        Vector3 diff;
	        if (i <= this.swarmSize) {
	            // A bee within swarmSize that was switched off, for instance mid-fall, is restored
	            // upright.
	            if (!this.swarm[i].activeInHierarchy) {
	                this.swarm[i].SetActive(true);
	                this.swarm[i].transform.localRotation = Quaternion.identity;
	            }
	            var toGo = this.swarmTarget - this.swarm[i].transform.position;
	            float clampThreshold;
	            if (!this.attackTarget) {
	                dist = toGo.sqrMagnitude;
	                clampThreshold = 30;
	            } else clampThreshold = 10;
	            for (j = 0; j < this.swarm.Length; j++) {
	                if (i == j)
	                    continue;
	                if (!this.swarm[j].activeInHierarchy)
	                    continue;
	                diff = this.swarm[i].transform.position - this.swarm[j].transform.position;
	                // The separation push falls off with the square of the gap: two bees 1 unit
	                // apart push each other by 0.25 per frame, and at 0.5 units by 1.
	                diff = diff.normalized / (diff.sqrMagnitude * 4);
	                this.swarmVel[i].x += diff.x;
	                this.swarmVel[i].y += diff.z;
	            }
	            // Far from the goal, velocity components pointing away from it are cut to zero
	            // before the pull toward the goal is added.
	            if (dist > clampThreshold) {
	                if (toGo.x > 0)
	                    this.swarmVel[i].x = Mathf.Clamp(this.swarmVel[i].x, 0.0F, 100.0F);
	                else
	                    this.swarmVel[i].x = Mathf.Clamp(this.swarmVel[i].x, -100.0F, 0.0F);
	                if (toGo.z > 0)
	                    this.swarmVel[i].y = Mathf.Clamp(this.swarmVel[i].y, 0.0F, 100.0F);
	                else
	                    this.swarmVel[i].y = Mathf.Clamp(this.swarmVel[i].y, -100.0F, 0.0F);
	            }
	            // The whole offset to the goal is added each frame and then capped at 20 below, so
	            // a distant bee flies at top speed straight in.
	            this.swarmVel[i].x += toGo.x;
	            this.swarmVel[i].y += toGo.z;
	        } else if (this.swarm[i].activeInHierarchy) {
	            // Bees beyond swarmSize fall: x speed eases to zero, z speed drops by 20 per
	            // second, and the sprite spins 900 degrees per second.
	            this.swarmVel[i].x = Mathf.Lerp(this.swarmVel[i].x, 0.0F, Time.deltaTime * 3);
	            this.swarmVel[i].y -= Time.deltaTime * 20;
	            this.swarm[i].transform.Rotate(Vector3.forward * Time.deltaTime * 900);
	            // Once a falling bee is more than 0.5 below the parent on z, it is reset upright
	            // and deactivated, which frees its slot for a later spawn.
	            if (this.swarm[i].transform.position.z < this.transform.position.z - 0.5F) {
	                this.swarm[i].transform.localRotation = Quaternion.identity;
	                this.swarm[i].SetActive(false);
	            }
	        }
	        if (this.swarm[i].activeInHierarchy) {
	            // The sprite faces the direction of x velocity at a fixed scale of 3; zero
	            // velocity keeps the last facing.
	            if (this.swarmVel[i].x > 0) {
	                var scale = this.swarmSprite[i].scale;
	                scale.x = 3;
	                this.swarmSprite[i].scale = scale;
	            }
	            if (this.swarmVel[i].x < 0) {
	                var scale = this.swarmSprite[i].scale;
	                scale.x = -3;
	                this.swarmSprite[i].scale = scale;
	            }
	            var maxVel = 20.0F;
	            this.swarmVel[i].x = Mathf.Clamp(this.swarmVel[i].x, -maxVel, maxVel);
	            this.swarmVel[i].y = Mathf.Clamp(this.swarmVel[i].y, -maxVel, maxVel);
	            // Velocity is capped to ±20 and applied on x and z only, which leaves each bee's y
	            // unchanged.
	            var newX = this.swarm[i].transform.position.x + this.swarmVel[i].x * Time.deltaTime;
	            var position = this.swarm[i].transform.position;
	            position.x = newX;
	            this.swarm[i].transform.position = position;
	            var newZ = this.swarm[i].transform.position.z + this.swarmVel[i].y * Time.deltaTime;
	            position = this.swarm[i].transform.position;
	            position.z = newZ;
	            this.swarm[i].transform.position = position;
	        }
	        i++;
	    }
	}
	
	/// <summary>
	/// Each hit kills between 1 and 10 bees, and the damage is then reduced by the number of bees
	/// still alive. For example, with swarmSize 4 (five bees) and 3 points, swarmSize drops to 1
	/// and health loses 3 - 2 = 1. A hit of under 1 point still removes a bee.
	/// </summary>
	public override void Damage ( float points, bool showDamageNumbers )  {
	    this.swarmSize = (int)Mathf.Clamp(this.swarmSize - Mathf.Clamp(points, 1.0F, 10.0F), -1.0F, this.swarm.Length - 1);
	    points = Mathf.Clamp(points - (this.swarmSize + 1), 0.0F, 100000.0F);
	    this.health -= points;
	    // A hit within 5 frames of the previous one adds onto the damage number already shown
	    // instead of spawning a new one.
	    if (this.damageNumber && Time.frameCount <= (this.lastDamageFrame + 5))
	        this.damageNumber.SetDamage(points + this.damageNumber.damage, Color.white, this.transform.position);
	    else
	        this.damageNumber = GameController.ShowDamageNumbers(points, Color.white, this.transform.position);
	    this.lastDamageFrame = Time.frameCount;
	    if (this.health <= 0)
	        this.Die();
	}
	
	public override void Damage ( BulletData bulletData  )  {
	    if (this.armour < 0) this.armour = 0;
	    if (bulletData.armourPiercing < 0) bulletData.armourPiercing = 0;
	    // Armour minus armour piercing, floored at 0, comes off first: armour 5, piercing 2 and
	    // damage 10 leave 7, which removes 7 bees before the survivors reduce it further.
	    float damageReduction = this.armour - bulletData.armourPiercing;
	    if (damageReduction < 0) damageReduction = 0;
	    float trueDamage = bulletData.damage - damageReduction;
	    if (trueDamage < 0) trueDamage = 0;
	    this.swarmSize = (int)Mathf.Clamp(this.swarmSize - Mathf.Clamp(trueDamage, 1.0F, 10.0F), -1.0F, this.swarm.Length - 1);
	    trueDamage = Mathf.Clamp(trueDamage - (this.swarmSize + 1), 0.0F, 100000.0F);
	    this.health -= trueDamage;
	    if (this.damageNumber && Time.frameCount <= (this.lastDamageFrame + 5))
	        this.damageNumber.SetDamage(trueDamage + this.damageNumber.damage, Color.white, this.transform.position);
	    else
	        this.damageNumber = GameController.ShowDamageNumbers(trueDamage, Color.white, this.transform.position);
	    this.lastDamageFrame = Time.frameCount;
	    // Surviving bees are flung outward: each velocity becomes 1000 times the bee's offset from
	    // swarmTarget, and SwarmUpdate then caps it at 20.
	    for (var i = 0; i <= this.swarmSize; i++) {
	        var diff = (this.swarm[i].transform.position - this.swarmTarget) * 1000;
	        this.swarmVel[i].x = diff.x;
	        this.swarmVel[i].y = diff.z;
	    }
	    if (!this.fireImmune)
	        if (bulletData.fireDPS > 0 && bulletData.fireDuration > 0)
	            this.Burn(bulletData.fireDPS, bulletData.fireDuration);
	    if (bulletData.slowAmount > 0 && bulletData.slowDuration > 0) this.Slow(bulletData.slowAmount, bulletData.slowDuration);
	    if (!this.acidImmune)
	        if (bulletData.armourReduction > 0) {
	            // Acid lowers armour only while armour is positive, plays the shield-break effect
	            // when armour reaches zero, and applies the acid status in every case.
	            if (this.armour > 0) {
	                this.armour -= bulletData.armourReduction;
	                if (this.armour <= 0) {
	                    this.myshieldBreakEffect.SetActive(true);
	                    this.myshieldBreakEffect.SendMessage("Play");
	                }
	            }
	            this.Acid(bulletData.armourReduction, 3);
	        }
	    // Each monster struck uses up one punch-through on the shared bullet data.
	    bulletData.targetsPunchThrough = bulletData.targetsPunchThrough - 1;
	    if (this.health <= 0)
	        this.Die();
	}
	
	public override void Die (  )  {
	    // The isAlive guard means repeated lethal hits start the death sequence only once.
	    if (this.isAlive) {
	        this.isAlive = false;
	        this.StopCoroutine("DieYield");
	        this.StartCoroutine("DieYield");
	    }
	}
	
	/// <summary>
	/// Records the monster ID as seen and spawns the gib and, by chance, a heart. It then hides the
	/// body but keeps it for 2 seconds, so that SwarmUpdate, with swarmSize at -1, can let every
	/// bee fall before the monster is removed.
	/// </summary>
	public virtual IEnumerator DieYield (  )  {
	    if (MyPlayerPrefs.GetInt(this.monsterID) < 1) MyPlayerPrefs.SetInt(this.monsterID, 1);
	    this.attackTarget = null;
	    CacheManager.Instantiate(this.deathGib, this.transform.position, Quaternion.identity);
	    if (Random.value < this.dropRate) CacheManager.Instantiate(this.kaijuHeart, this.transform.position, Quaternion.Euler(90, 0, 0));
	    Achievements.ReportEnemyDefeated();
	    ((Collider)this.GetComponent(typeof(Collider))).enabled = false;
	    sprite.GetComponent<Renderer>().enabled = false;
	    this.swarmSize = -1;
	    yield return new WaitForSeconds(2);
	    MonsterController.RemoveMonster(this.gameObject);
	}
	

}
