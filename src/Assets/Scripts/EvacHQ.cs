/*
 * HQ for an evacuation mode. PlayShipEnter sets the timer and, in its final five seconds, fades in
 * a ship that springs toward the landing spot, then plays the landing animation. Its callback
 * starts PromptLoop, which shows a take-off prompt while the pad trigger is set, calls the
 * commander's GetEvacCivs with the pad object, and refreshes icons as EvacPerson raises
 * savedPeople. Confirming on the pad claims gameOver, hides the commander and chains take-off into
 * TakeoffLoop and the evac results screen. If the HQ is destroyed, PlayExplosions shows the normal
 * results screen instead, and the gameOver flag lets only the first ending proceed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using InControl;

[System.Serializable]
public class EvacHQ : HQ
{
	public GameObject buildingBase;
	public GameObject destroyedBase;

	public GameObject ship;
	public Transform landingSpot;
	private tk2dSprite shipSprite;
	private tk2dSpriteAnimator shipAnim;
	public LandingpadTrigger padTrigger;
	public GameObject takeOffPrompt;

	//civ related stuff :
	public int savedPeople = 0; 
	/// <summary>
	/// The count last drawn, so icons are refreshed only when savedPeople changes.
	/// </summary>
	private int lastSaved = 0; 
	public GameObject[] peopleIcons;
	private Commander commander;
	public bool shipArrived = false; 

	public virtual void Start()
	{
		commander = (Commander)GameObject.FindGameObjectWithTag("Commander").GetComponent(typeof(Commander));	

		shipSprite = (tk2dSprite)ship.GetComponent(typeof(tk2dSprite));
		shipAnim = (tk2dSpriteAnimator)ship.GetComponent(typeof(tk2dSpriteAnimator));

		// The ship starts fully transparent until PlayShipEnter fades it in.
		Color color = shipSprite.color;
		color.a = 0;
		shipSprite.color = color;
	}

	public virtual IEnumerator PlayShipEnter(float time)
	{
		EvacTimer.SetTimer(time);
		// With time = 60 the wait is 55 s, so the arrival fills the last 5 s.
		yield return new WaitForSeconds(time - 5); 

		Vector3 vel = Vector3.zero;
		float pull = 0.1f; 
		// A per-frame spring: velocity gains 0.1 of the offset, then shrinks by 0.935; an offset
		// of 10 gives a velocity of 1, then 0.935.
		float damp = 0.935f;


		float startTime = Time.time;

		
		while (Time.time - startTime < 5)
		{
			// Alpha equals elapsed seconds, so the ship is opaque after 1 s.
			float fade = Time.time - startTime;
			Color color = shipSprite.color;
			color.a = fade;
			shipSprite.color = color;
			
			Vector3 dir = landingSpot.localPosition - ship.transform.localPosition;
			dir.y = 0;
			
			vel += dir * pull;
			vel *= damp;
			ship.transform.localPosition = ship.transform.localPosition + vel * Time.deltaTime;
			
			var pos = ship.transform.position;
			pos.y = 0;
			ship.transform.position = pos; 
			yield return null;
		}

		// Snaps exactly onto the landing spot, with world y forced to 0.
		ship.transform.localPosition = landingSpot.localPosition; 
		var landPos = ship.transform.position;
		landPos.y = 0;
		ship.transform.position = landPos;  
		shipAnim.Play("landing");
		shipAnim.AnimationCompleted = LandingComplete; 
	}

	public virtual void LandingComplete(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		StartCoroutine("PromptLoop"); 
	}

	public virtual IEnumerator PromptLoop()
	{
		shipArrived = true;

		// Leaves by break when confirmed on the pad, or when the HQ dies.
		while (isAlive)
		{
			takeOffPrompt.SetActive(padTrigger.triggered);

			if (padTrigger.triggered)
			{
				if (commander) commander.GetEvacCivs(padTrigger.gameObject);

				InputDevice device = CurrentXboxUser.GetActiveDevice();
				if (device.Action1.WasPressed || Input.GetMouseButtonDown(0)) break;
			}

			if (lastSaved != savedPeople)
			{
				lastSaved = savedPeople; 
				for (var i = 0; i < peopleIcons.Length; i ++)
				{
					// Lights the first savedPeople icons, e.g. 3 saved out of 5 icons shows
					// indices 0 to 2.
					if (i < savedPeople) peopleIcons[i].SetActive(true);
					else peopleIcons[i].SetActive(false);
				}
			}
			yield return null; 
		}

		// A dead HQ never takes off, and the gameOver check lets only whichever ending claims the
		// flag first continue.
		if (!isAlive) yield break; 
		if (GameController.gameOver) yield break; 
		GameController.gameOver = true; 

		for (var i = 0; i < peopleIcons.Length; i ++)
		{
			peopleIcons[i].SetActive(false); 
		}

		takeOffPrompt.SetActive(false);

		commander.gameObject.SetActive(false); 
		shipAnim.Play("takeoff");
		shipAnim.AnimationCompleted = TakeOffComplete;  
	}

	public virtual void TakeOffComplete(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		StartCoroutine("TakeoffLoop");
	}

	public virtual IEnumerator TakeoffLoop()
	{
		shipAnim.Play("idle"); 
		// startTime is taken after this 2 s idle, so both phases below are timed from when motion
		// begins.
		yield return new WaitForSeconds(2); 
		Color color = shipSprite.color;
		color.a = 1;
		shipSprite.color = color;
		Vector3 vel = Vector3.zero;
		var startTime = Time.time;
		while (Time.time - startTime < 2)
		{
			// For the first 2 s, velocity grows by (-0.9, 0, 0.3) each frame.
			vel += new Vector3(-3, 0, 1) * .3f;
			ship.transform.localPosition = ship.transform.localPosition + vel * Time.deltaTime;
			var pos = ship.transform.position;
			pos.y = 0;
			ship.transform.position = pos; 
			yield return null;
		}
		while (Time.time - startTime < 3)
		{
			// From 2 s to 3 s, alpha falls from 1 to 0 while velocity grows by (-3, 0, 1) each
			// frame.
			float alpha = 3 - (Time.time - startTime);
			Color fadeColor = shipSprite.color;
			fadeColor.a = alpha;
			shipSprite.color = fadeColor;
			vel += new Vector3(-3, 0, 1);
			ship.transform.localPosition = ship.transform.localPosition + vel * Time.deltaTime;
			var pos = ship.transform.position;
			pos.y = 0;
			ship.transform.position = pos; 
			yield return null;
		}
		Color hiddenColor = shipSprite.color;
		hiddenColor.a = 0;
		shipSprite.color = hiddenColor;

		// BroadcastMessage reaches the main camera and all its children.
		Camera.main.BroadcastMessage("ShowEvacResultsScreen");
	}

	public virtual void EvacPerson()
	{
		savedPeople ++; 
	}

	public override IEnumerator PlayExplosions()
	{
		// Started by name so the StopCoroutine calls below can end them.
		StartCoroutine("PlayBigExplosions"); 
		StartCoroutine("PlaySmallExplosions"); 

		yield return new WaitForSeconds(4);

		if (warningSiren)
		{
			while (warningSiren.volume > 0)
			{
				// The siren fades at 1 volume unit per second, so a full volume takes 1 s.
				warningSiren.volume -= Time.deltaTime; 
				yield return null; 
			}
			warningSiren.Stop(); 
		}

		destroyedBase.SetActive(true);
		buildingBase.SetActive(false);

		StopCoroutine("PlayBigExplosions");
		StopCoroutine("PlaySmallExplosions"); 		

		// If the evacuation already ended the game, the base swaps but no results screen is shown.
		if (GameController.gameOver) yield break; 
		GameController.gameOver = true; 

		ship.SetActive(false);
		takeOffPrompt.SetActive(false);

		yield return new WaitForSeconds(2); 

		Camera.main.BroadcastMessage("ShowResultsScreen", false);
	}
}
