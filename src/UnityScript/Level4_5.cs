/*
 * Scripts a train scene in phases from one coroutine. First the train accelerates along local z
 * until z reaches 0. Along the way it brakes near any switch that is off and wakes that switch's
 * monster when the switch is on. Next the mask is shown while the train recedes and shrinks until
 * its z scale is no longer positive. Then the camera focuses, the train hides and the cutscene
 * runs. Finally the evac ship starts and the avalanche advances forever. switches and
 * triggerMonsters are paired by index.
 */
using System;

using Boo.Lang;

using UnityEngine;

[System.Serializable]
public class Level4_5 : MonoBehaviour
{
public Transform train;

public GameObject mask;

public float maxSpeed = 5f;

private float speed;

public float accel = 0.1f;

public float brakeForce;

public ButtonTrigger[] switches;

public GameObject[] triggerMonsters;

public AudioClip monsterRawr;

public AudioSource brakingSound;

public AudioSource trainAudio;

private Boolean isBraking;

public GameObject indicator;

public EvacHQ evac;

public GameObject avalanche;

public float avalancheSpeed = 10f;

public GameObject levelCutscene;

public GameObject moveArrow;

public virtual System.Collections.IEnumerator Start()
{
	mask.SetActive(false);
	// Each of these loops also ends if the train is destroyed.
	while (train)
	{
		if (!(train.localPosition.z < 0))
		{
			break;
		}
		speed = Mathf.MoveTowards(speed, maxSpeed, accel * Time.deltaTime);
		{
			Int32 i = 0;
			Boolean nearASwitch = false;
			while (i < switches.Length)
			{
				// A switch counts as near while the train is strictly within 2 units of it on z.
				// For a switch at z 10, that means z between 8 and 12.
				if (!(Mathf.Abs(train.position.z - switches[i].transform.position.z) >= 2))
				{
					nearASwitch = true;
					if (!switches[i].on)
					{
						// Braking is applied after that frame's acceleration. Near an off switch,
						// the net change is accel minus brakeForce.
						speed = Mathf.MoveTowards(speed, 0, brakeForce * Time.deltaTime);
						if (speed > 0 && !isBraking && !brakingSound.isPlaying)
						{
							isBraking = true;
							brakingSound.Play();
						}
					}
					else
					{
						if (!triggerMonsters[i].activeInHierarchy)
						{
							triggerMonsters[i].SetActive(true);
							AudioManager.Play(monsterRawr);
						}
						isBraking = false;
					}
				}
				i += 1;
			}
			if (!nearASwitch)
			{
				isBraking = false;
			}
		}
		// Pitch follows the speed ratio. For example, speed 2.5 with maxSpeed 5 gives 0.75. A
		// stopped train gives 0.5.
		trainAudio.pitch = Mathf.Clamp(0.5f * (speed / maxSpeed) + 0.5f, 0.5f, 1);
		Vector3 trainPosition = train.localPosition;
		trainPosition.z = train.localPosition.z + speed * Time.deltaTime;
		train.localPosition = trainPosition;
		yield return null;
	}
	mask.SetActive(true);
	speed = 0;
	while (train)
	{
		if (!(train.localScale.z > 0))
		{
			break;
		}
		speed += 10 * Time.deltaTime;
		Vector3 fallingPosition = train.localPosition;
		fallingPosition.z = train.localPosition.z - speed * Time.deltaTime;
		train.localPosition = fallingPosition;
		// Every axis shrinks by 0.6 per second. From scale 1 this ends after about 1.67 seconds.
		train.localScale = train.localScale - Vector3.one * Time.deltaTime * 0.6f;
		yield return null;
	}
	if (!train)
	{
		yield break;
	}
	Camera.main.SendMessage("FocusOnTarget", train);
	mask.SetActive(false);
	train.gameObject.SetActive(false);
	Destroy(indicator);
	levelCutscene.SetActive(true);
	while (levelCutscene.activeInHierarchy)
	{
		yield return null;
	}
	moveArrow.SetActive(true);
	avalanche.SetActive(true);
	StartCoroutine_Auto(evac.PlayShipEnter(20f));
	for (;;)
	{
		Vector3 avalanchePosition = avalanche.transform.localPosition;
		avalanchePosition.z = Mathf.MoveTowards(avalanche.transform.localPosition.z, -78, Time.deltaTime * avalancheSpeed);
		avalanche.transform.localPosition = avalanchePosition;
		yield return null;
	}
}

public virtual void Main()
{
}
}
