/*
 * Moves a flying monster in a straight line toward the nearest Decoy-tagged object, or toward the
 * object named HQ when no decoy exists, and damages it as a Building once it arrives. Move
 * rechecks for decoys every 60 frames and retargets when the target goes inactive. It sets
 * attackTarget, which Attack reads in order to hit at most once per second.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class FlyingMonster : Monster {
	protected GameObject target;
	protected float lastHit;
	public FlyingMonster(  ) {
	}
	
	public virtual void Start (  )  {
	    this.GetNewTarget();
	}
	
	public virtual void GetNewTarget (  )  {
	    var targets = GameObject.FindGameObjectsWithTag("Decoy");
	    if (targets.Length == 0) this.target = GameObject.Find("HQ"); else {
	        // Because the search starts at squared distance 10,000,000, decoys farther than about
	        // 3,162 units are never chosen.
	        float minDist = 10000000;
	        var i = 0;
	        while (i < targets.Length) {
	            var dist = (this.myTransform.position - targets[i].transform.position).sqrMagnitude;
	            if (dist < minDist) {
	                minDist = dist;
	                this.target = targets[i];
	            }
	            i++;
	        }
	    }
	}
	
	public override IEnumerator Move (  )  {
	    if (this.target == null) this.GetNewTarget(); else {
	        // While any decoy exists, the target is re-picked on each frame number divisible by
	        // 60, about once a second at 60 frames per second.
	        if ((Time.frameCount % 60) == 0 && GameObject.FindGameObjectWithTag("Decoy"))
	            this.GetNewTarget();
	        if (this.target.activeInHierarchy) {
	            // The goal sits 2 units along +z from the target; coming within 1 unit of it
	            // (squared distance under 1) makes the target the attack target.
	            var distTarget = (this.target.transform.position + Vector3.forward * 2 - this.myTransform.position).sqrMagnitude;
	            var moveAmount = this.accel * Time.deltaTime;
	            var goalPos = this.target.transform.position + Vector3.forward * 2;
	            this.transform.position = Vector3.MoveTowards(this.myTransform.position, goalPos, moveAmount);
	            if (distTarget < 1) this.attackTarget = target; else this.attackTarget = null;
	            this.moveDirection = target.transform.position - this.myTransform.position;
	            if (this.moveDirection.x > 0) if (this.sprite.scale.x != spriteXScale) {
	                var scale = this.sprite.scale;
	                scale.x = spriteXScale;
	                this.sprite.scale = scale;
	            }
	            if (this.moveDirection.x < 0) if (this.sprite.scale.x != -spriteXScale) {
	                var scale = this.sprite.scale;
	                scale.x = -spriteXScale;
	                this.sprite.scale = scale;
	            }
	            if (this.moveDirection.z > 0) this.anim.Play("walk back"); else this.anim.Play("walk");
	        } else {
	            this.target = null;
	            this.GetNewTarget();
	        }
	        return UnityRuntimeServices.EmptyEnumerator;
	    }
	    return UnityRuntimeServices.EmptyEnumerator;
	}
	
	public override IEnumerator Attack (  )  {
	    // lastHit limits hits to one per second, measured from the previous hit.
	    if (this.attackTarget && (Time.time - this.lastHit) > 1) {
	        this.lastHit = Time.time;
	        var building = (Building)this.attackTarget.GetComponent(typeof(Building));
	        building.Damage(this);
	    }
	    yield return null;
	}
	
	/// <summary>
	/// Stuck detection is turned off for flying monsters by returning an empty enumerator.
	/// </summary>
	public override IEnumerator StuckCheck (  )  {
	    return UnityRuntimeServices.EmptyEnumerator;
	}

}
