/*
 * Moves a flying monster toward its target in alternating sideways bursts, eases in smoothly when
 * near and attacks within one unit. Move picks a new target when it is missing or inactive, or
 * every 60th frame while a decoy exists, then flips the sprite and picks walk clips from the
 * direction. Attack hits a building target at most once per second, and StuckCheck does nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ZigzagFlyingMonster : FlyingMonster{
	
	private float lastMove;

	public Transform pointer;
	private bool zig;
	public float zigZagSpeed = 25;


	//---------------------------- Monster methods --------------------------------
	public override void Start()
	{
		GetNewTarget();
	}
	public override IEnumerator Move()
	{
		if(target == null)
		{
			GetNewTarget();
			yield break;
		}
		
		if((Time.frameCount % 60) == 0 && GameObject.FindGameObjectWithTag("Decoy")) GetNewTarget();
		if(target.activeInHierarchy)
		{
			float dist = Vector3.Distance(target.transform.position,myTransform.position);
			Vector3 dir = target.transform.position - myTransform.position;
			dir.y = 0;
			// The flattened vector is divided by the full 3D distance, so it is shorter than unit
			// length when there is a height difference.
			dir = dir/dist;
			
			if(dist < 1)attackTarget = target;
			else if(dist < 8)
			{
				attackTarget = null;
				//MOVES CLOSE TO TARGET
				myTransform.position = Vector3.MoveTowards(myTransform.position, target.transform.position, (20/dist)*Time.deltaTime);
			}
			else
			{
				attackTarget = null;
				// Bursts fire about every 2 s; the random 0 to 0.1 s added to lastMove delays the
				// next burst slightly.
				if(Time.time - lastMove > 2)
				{
					lastMove = Time.time + Random.Range(0.0f,0.1f);
					if(dist > 8)
					{
						pointer.LookAt(target.transform);
						Vector3 direction = dir;
						if(zig)
						{
							zig = false;
							// Alternating sides, each burst adds 0.99 of the pointer's right axis
							// to the heading, giving roughly a 45 degree zigzag before
							// normalising.
							direction += pointer.right * 0.99f;
						}
						else
						{
							zig = true;
							direction -= pointer.right * 0.99f;
						}					
						direction.Normalize();						
						GetComponent<Rigidbody>().AddForce(direction * zigZagSpeed * Random.Range(1.0f,1.1f), ForceMode.VelocityChange);
					}
				}
			}
			
			moveDirection = target.transform.position - myTransform.position;
			if(moveDirection.x > 0){
				if(sprite.scale.x != spriteXScale){
					Vector3 scale = sprite.scale;
					scale.x = spriteXScale;
					sprite.scale = scale;
				}
			}
			else if(moveDirection.x < 0){
				if(sprite.scale.x != -spriteXScale){
					Vector3 scale = sprite.scale;
					scale.x = -spriteXScale;
					sprite.scale = scale;
				}
			}
			
			if(moveDirection.z <= 0)anim.Play("walk back");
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

	public override IEnumerator Attack()
	{
		if(attackTarget)
		{
			if(!attackTarget.activeInHierarchy)
			{
				attackTarget = null;
				yield break;
			}
			else
			{
				// lastHit limits damage to once per second.
				if(Time.time - lastHit < 1) yield break;
				else
				{
					lastHit = Time.time;
				
					Building building = (Building)attackTarget.GetComponent(typeof(Building));
					building.Damage(this);
				}
			}
		}
		yield return null;
	}
	public override IEnumerator StuckCheck()
	{
		yield break;
	}
}
