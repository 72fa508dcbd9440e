/*
 * A bullet driven by Update instead of the UpdateLoop coroutine, which it empties. Each unpaused
 * frame while alive, it tests for a hit first and then moves, with velocity decaying toward zero.
 * Once rndLife seconds have passed since fireTime, it starts CleanUp.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PulseLaser : Bullet
{
	public ParticleSystem hitEffect;
	
	public override IEnumerator UpdateLoop()
	{
		yield break;
	}
	
	public virtual void Update ()
	{
		if(data != null && !GameController.paused && isAlive)
		{
			TestCollision();
			Move();
		}
	}
	
	public override void Move()
	{
		if(data == null)
			return;
		
		Vector3 nextPosition = myTransform.position + data.vel * Time.deltaTime;
		// Lerping by deltaTime removes about deltaTime of the speed each frame, so at 60 fps
		// roughly 1.7 percent per frame.
		data.vel = Vector3.Lerp(data.vel, Vector3.zero, Time.deltaTime);
		myTransform.position = nextPosition;
		if(Time.time - fireTime > rndLife)
			StartCoroutine(CleanUp());
	}
	
	public override void TestCollision()
	{
		RaycastHit hit = new RaycastHit();
		
		// A ray cast from 100 units above, straight down for 100 units, catches anything in
		// layerMask directly beneath the laser's current position.
		if (Physics.Raycast (myTransform.position + Vector3.up * 100, Vector3.down * 100, out hit, 100, layerMask))
		{
			hitEffect.Emit(3);
			Hit(hit.collider);
		}
		else
		{
			startOverMountains = false;			
			if(Time.timeScale > 0 && Time.deltaTime > 0)
			{
				// Otherwise the code sweeps from last frame's position along the velocity for one
				// frame's distance. This catches targets crossed between frames and snaps the
				// laser to the hit point.
				Vector3 prevPos = myTransform.position - data.vel * Time.deltaTime;
				if (Physics.Raycast (prevPos, data.vel, out hit, data.vel.magnitude * Time.deltaTime, layerMask))
	      		{
					myTransform.position = hit.point;
					hitEffect.Emit(3);
					Hit(hit.collider);
				}
			}
		}
	}
}
