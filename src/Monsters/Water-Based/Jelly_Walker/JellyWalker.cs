/*
 * Drives a water monster's walk animation from the terrain under it and lays a slime field behind
 * it on dry ground. PlayWalkAnim uses wasInWater to play a splash on each change between deep
 * water and anything else, and it limits slime spawns with lastField and fieldTime. Die runs the
 * cleanup at once and removes the monster in the same frame.
 */
using UnityEngine;

[System.Serializable]
public class JellyWalker : WaterMonster {
	public GameObject slimeField;
	public float fieldTime;
	[HideInInspector]
	public float lastField;
	public JellyWalker(  ) {
	    this.fieldTime = 2;
	}
	
	public override void Init (  )  {
	    ((Collider)this.GetComponent(typeof(Collider))).enabled = true;
	    ((Renderer)sprite.GetComponent(typeof(Renderer))).enabled = true;
	}
	
	/// <summary>
	/// Deep water shows the submerged loop and the wake; shallow water and land choose walk or walk
	/// back by the sign of z movement.
	/// </summary>
	public override void PlayWalkAnim (  )  {
	    if (this.anim) if (this.currentTerrainType == TerrainType.Water) {
	        if (!this.wasInWater) this.PlaySplash();
	        this.wasInWater = true;
	        this.wakeParicles.enableEmission = true;
	        if (!this.anim.IsPlaying("submerged")) {
	            this.anim.Play("submerged");
	            this.anim.AnimationCompleted = null;
	        }
	    } else if (this.currentTerrainType == TerrainType.ShallowWater) {
	        if (this.wasInWater) this.PlaySplash();
	        this.wasInWater = false;
	        this.wakeParicles.enableEmission = false;
	        if (!(this.moveDirection.z > 0)) {
	            if (!this.anim.IsPlaying("walk")) this.anim.Play("walk");
	        } else if (!this.anim.IsPlaying("walk back")) this.anim.Play("walk back");
	        this.anim.AnimationCompleted = null;
	    } else {
	        if (this.wasInWater) this.PlaySplash();
	        this.wasInWater = false;
	        this.wakeParicles.enableEmission = false;
	        if (!(this.moveDirection.z > 0)) {
	            if (!this.anim.IsPlaying("walk")) this.anim.Play("walk");
	        } else if (!this.anim.IsPlaying("walk back")) this.anim.Play("walk back");
	        this.anim.AnimationCompleted = null;
	        // With fieldTime 2, a monster walking on land drops one slime field every 2 seconds;
	        // shallow and deep water drop none.
	        if ((Time.time - this.lastField) > this.fieldTime) {
	            this.lastField = Time.time;
	            CacheManager.Instantiate(this.slimeField, this.transform.position, Quaternion.identity);
	        }
	    }
	}
	
	public override void Die (  )  {
	    if (!this.isAlive) return;
	    this.isAlive = false;
	    this.DieYield();
	}
	
	/// <summary>
	/// Runs synchronously despite its name: it stops collisions and movement, hides the sprite,
	/// grants the rewards, removes the monster and then stops all coroutines.
	/// </summary>
	public virtual void DieYield (  )  {
	    ((Collider)this.GetComponent(typeof(Collider))).enabled = false;
	    ((Rigidbody)this.GetComponent(typeof(Rigidbody))).velocity = Vector3.zero;
	    ((Renderer)this.sprite.GetComponent(typeof(Renderer))).enabled = false;
	    if (MyPlayerPrefs.GetInt(this.monsterID) < 1) MyPlayerPrefs.SetInt(this.monsterID, 1);
	    this.attackTarget = null;
	    CacheManager.Instantiate(this.deathGib, this.transform.position, Quaternion.identity);
	    if (Random.value < this.dropRate) CacheManager.Instantiate(this.kaijuHeart, this.transform.position, Quaternion.Euler(90, 0, 0));
	    Achievements.ReportEnemyDefeated();
	    MonsterController.RemoveMonster(this.gameObject);
	    this.StopAllCoroutines();
	}
	

}
