/*
 * Places a turret that only fires inside a fixed arc. SetTurretData refreshes stats and starts a
 * placement coroutine. In that coroutine the player spins the pivot with the left stick while
 * translucent preview models and a range indicator are shown. The primary button or a left click
 * confirms the placement. The secondary button, a right click, or construction being disallowed
 * cancels it, refunds the cost and returns the object to the cache. On confirm a drop crate is
 * launched and the coroutine waits until underConstruction is false before making the models
 * opaque. FindTargets then keeps only live, unburrowed monsters inside fireArc and range.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using InControl; 

[System.Serializable]
public class DirectionalTurret : Turret
{
	public Transform pivot;
	public GameObject rotationPrompts;
	public tk2dSprite[] rotateArrows;
	public GameObject[] models;
	public Renderer[] rends;
	public Shader unlitShader;
	public Shader transparentShader;
	/// <summary>
	/// Condition of the placement loop; clearing it while the loop runs exits through the confirm
	/// path.
	/// </summary>
	[System.NonSerialized]
	public bool isRotating = true;
	/// <summary>
	/// Half-angle in degrees, compared against Vector3.Angle, so 20 gives a 40-degree cone centred
	/// on the muzzle's forward.
	/// </summary>
	public float fireArc = 20.0f;

	/// <summary>
	/// Captured in Awake so that each placement resets the first muzzle to where it started.
	/// </summary>
	protected Vector3 muzzleStartPos;
	/// <summary>
	/// Vector3.zero means not yet recorded; the first RotateTurret call stores the indicator's
	/// local position here.
	/// </summary>
	protected Vector3 rangeIndicatorStart;

	public override void Awake()
	{
		// Needs at least one muzzle point.
		muzzleStartPos = muzzlePoints[0].localPosition;
	}

	public override void SetTurretData()
	{
		base.UpdateStatsNow();
		
		StartCoroutine("RotateTurret");
	}

	public virtual IEnumerator RotateTurret()
	{
		// The cost is read once at the start, so a refund returns the amount the data held when
		// placement began.
		int paid = TurretManager.turretData[id].cost;
		muzzlePoints[0].localPosition = muzzleStartPos;
		muzzlePoints[0].localRotation = Quaternion.identity;

		if (rangeIndicatorStart == Vector3.zero) rangeIndicatorStart = rangeIndicator.transform.localPosition;
		rangeIndicator.transform.localPosition = rangeIndicatorStart; 
		rangeIndicator.SetActive(true);
		rangeIndicator.transform.localScale = new Vector3(TurretManager.turretData[id].range, TurretManager.turretData[id].range, TurretManager.turretData[id].range); 		
		buildBar.gameObject.SetActive(false);

		// The click that spawned the turret lands on this same frame; comparing frames stops that
		// click from also confirming the placement.
		int startFrame = Time.frameCount;

		isRotating = true;
		rotationPrompts.SetActive(true);
		// Every exit from the loop below sets this back to false.
		Commander.SetRotatingTurret(true);

		for (var i = 0; i < models.Length; i ++)
		{
			var pos = models[i].transform.position;
			// Preview models are flattened to y = 0 while placing and moved back up after
			// construction.
			pos.y = 0;
			models[i].transform.position = pos;
			models[i].SetActive(true);
		}
		for (var i = 0; i < rends.Length; i ++)
		{
			// During placement the renderers get the transparent shader and the OverShadow layer;
			// the unlit shader and the Player layer are restored once building finishes.
			rends[i].material.shader = transparentShader;
			rends[i].gameObject.layer = LayerMask.NameToLayer("OverShadow");
		}
		
		while (isRotating)
		{
			InputDevice device = CurrentXboxUser.GetActiveDevice();
		
			if (device.LeftStickX.Value > 0)
			{
				rotateArrows[0].SetSprite("arrow_rotate_grey");
				rotateArrows[1].SetSprite("arrow_rotate_orange");
				// Turns at 100 degrees per second at full deflection; a stick value of 0.5 at 60
				// fps gives about 0.83 degrees per frame.
				pivot.Rotate(-Vector3.up * Time.deltaTime * 100 * device.LeftStickX.Value); 
			}
			else if (device.LeftStickX.Value < 0)
			{
				rotateArrows[0].SetSprite("arrow_rotate_orange");
				rotateArrows[1].SetSprite("arrow_rotate_grey");
				pivot.Rotate(-Vector3.up * Time.deltaTime * 100 * device.LeftStickX.Value); 
			}		
			else
			{
				rotateArrows[0].SetSprite("arrow_rotate_grey");
				rotateArrows[1].SetSprite("arrow_rotate_grey");
			}	

			if (startFrame != Time.frameCount)
			{
				if (device.Action1.WasPressed || Input.GetMouseButtonDown(0))
				{
					break;
				}
			}
			// Cancel undoes the placement: it decrements the turret total, refunds the cost
			// captured above and caches the object, and yield break skips the confirm steps.
			if (device.Action2.WasPressed || Input.GetMouseButtonDown(1))
			{
				isRotating = false;
				Commander.SetRotatingTurret(false);
		
				TurretManager.turretTotals[id] -= 1;
				GameController.AddResources(paid);
				CacheManager.Cache(gameObject);
				
				yield break;
			}
			// Same undo as a cancel, applied when construction is switched off mid-placement.
			if (!Sequence.allowConstruction)
			{
				isRotating = false;
				Commander.SetRotatingTurret(false);
		
				TurretManager.turretTotals[id] -= 1;
				GameController.AddResources(paid);
				CacheManager.Cache(gameObject);
				
				yield break;
			}
			// Wait one frame; after it, the TurretManager on the GameController-tagged object gets
			// SetTurret(-1) on every pass of placement.
			yield return null;
			((TurretManager)GameObject.FindGameObjectWithTag("GameController").GetComponent(typeof(TurretManager))).SetTurret(-1);
		}

		rangeIndicator.SetActive(false);
		rotationPrompts.SetActive(false);
		
		for (var i = 0; i < models.Length; i ++)
		{
			models[i].SetActive(false);
		}
		isRotating = false;
		Commander.SetRotatingTurret(false);

		// The crate drop runs as its own coroutine; this one polls underConstruction each frame
		// and resumes only once it is false.
		StartCoroutine(LaunchDropCrate());

		while (underConstruction) yield return null;
	
		for (var i = 0; i < models.Length; i ++)
		{
			models[i].SetActive(true);
			var pos = models[i].transform.position;
			// Height is derived from depth, e.g. a model at z = 10 gets y = 988.5.
			pos.y = 998.5f - models[i].transform.position.z;
			models[i].transform.position = pos;
		}
		for (var i = 0; i < rends.Length; i ++)
		{
			rends[i].material.shader = unlitShader;
			rends[i].gameObject.layer = LayerMask.NameToLayer("Player");
		}
	}

	/// <summary>
	/// Clears both lists, then rescans every frame until a scan finds at least one target;
	/// distances are kept squared.
	/// </summary>
	public override IEnumerator FindTargets()
	{
		targets.Clear();
		targetDistances.Clear();
		
		// Muzzle position and forward are flattened to the ground plane once, before scanning.
		Vector3 flatPos = muzzlePoints[0].position;
		flatPos.y = 0; 
		Vector3 lookDir = muzzlePoints[0].forward;
		lookDir.y = 0; 
		
		while (targets.Count == 0)
		{
			for (var i = 0; i < MonsterController.liveMonsters.Count; i ++)
			{
				var monster = (Monster)MonsterController.liveMonsters[i].GetComponent(typeof(Monster));
				if (monster.burrowed) continue;
				if (!monster.isAlive) continue;
			
				Vector3 dir = (monster.transform.position - flatPos); 
				float angle = Vector3.Angle(dir, lookDir);
				// Monsters outside the arc are skipped before any distance work.
				if (angle > fireArc) continue;
				
				float dist = ((flatPos) - monster.transform.position).sqrMagnitude; 
				float size = 0;

				// The collider radius is squared and added to the squared threshold, e.g. radius 2
				// adds 4 to sqrRange.
				SphereCollider col = (SphereCollider)monster.GetComponent(typeof(SphereCollider));
				if (col)
				{
					size = col.radius; 
					size *= size; 		
				}
				
				if (dist < sqrRange + size)
				{
					targets.Add(MonsterController.liveMonsters[i]);
					targetDistances.Add(dist);
				}
			}
			// An empty scan waits a frame and retries.
			yield return null; 
		} 
		yield return null; 
	}

	public override void ShowRangeIndicator()
	{
		var pos = rangeIndicator.transform.position;
		pos.y = 0;
		rangeIndicator.transform.position = pos;
		
		// The scale is the diameter, e.g. range 5 gives a scale of 10.
		float size = range*2;
		Renderer rend = rangeIndicator.GetComponent<Renderer>();
		// HideRangeIndicator disables both the renderer and the object, so both are re-enabled
		// here.
		if(rend) rend.enabled = true;
		rangeIndicator.SetActive(true);
		rangeIndicator.transform.localScale = new Vector3(size, size, size); 
	} 

	public override void HideRangeIndicator()
	{
		Renderer rend = rangeIndicator.GetComponent<Renderer>();
		if(rend) rend.enabled = false;
		rangeIndicator.SetActive(false);
	} 
}
