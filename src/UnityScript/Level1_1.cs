/*
 * Drives this level's scripted steps from one coroutine that checks the Sequence component on the
 * same object every frame. It reads and advances sequence.index and reads
 * gameController.resources. For each step it shows either the select hints or the right-stick
 * hints, depending on TurretManager.currentTurret. When an object with the expected name appears,
 * it waits four seconds and then moves the sequence on.
 */
using System;

using Boo.Lang;

using UnityEngine;

[System.Serializable]
public class Level1_1 : MonoBehaviour
{
public Sequence sequence;

public GameController gameController;

public GameObject gamepadHarvesterSelectTips;

public GameObject gamepadHarvesterRightStickTips;

public GameObject keyboardHarvesterSelectTips;

public GameObject keyboardHarvesterRightStickTips;

public GameObject gamepadCannonSelectTip;

public GameObject gamepadCannonRightStickTip;

public GameObject keyboardCannonSelectTip;

public GameObject keyboardCannonRightStickTip;

public GameObject buildHarvesterHereTip;

public virtual void Start()
{
	// The Sequence must be on this same object. UpdateLoop uses it from its first frame.
	sequence = ((Sequence)(GetComponent(typeof(Sequence))));
	StartCoroutine_Auto(UpdateLoop());
}

public virtual System.Collections.IEnumerator UpdateLoop()
{
	for (;;)
	{
		// This check runs every frame. So at step 1, any frame that reads resources as exactly 0
		// grants 250 again.
		if (sequence.index == 1 && gameController.resources == 0)
		{
			GameController.AddResources(250);
		}
		if (sequence.index == 2)
		{
			if (TurretManager.currentTurret == 16)
			{
				gamepadHarvesterSelectTips.SetActive(false);
				keyboardHarvesterSelectTips.SetActive(false);
				gamepadHarvesterRightStickTips.SetActive(true);
				keyboardHarvesterRightStickTips.SetActive(true);
			}
			else
			{
				gamepadHarvesterSelectTips.SetActive(true);
				keyboardHarvesterSelectTips.SetActive(true);
				gamepadHarvesterRightStickTips.SetActive(false);
				keyboardHarvesterRightStickTips.SetActive(false);
			}
			// Find matches active objects by name. The 4-second yield pauses every other check in
			// this loop until NextSequence runs.
			if (GameObject.Find("Harvester"))
			{
				yield return new WaitForSeconds(4);
				sequence.NextSequence();
			}
		}
		// Step 4 advances only once resources reach at least 300. For example, 299 keeps waiting.
		if (sequence.index == 4 && gameController.resources >= 300)
		{
			sequence.NextSequence();
		}
		if (sequence.index == 6)
		{
			if (TurretManager.currentTurret == 0)
			{
				gamepadCannonSelectTip.SetActive(false);
				gamepadCannonRightStickTip.SetActive(true);
				keyboardCannonSelectTip.SetActive(false);
				keyboardCannonRightStickTip.SetActive(true);
			}
			else
			{
				gamepadCannonSelectTip.SetActive(true);
				gamepadCannonRightStickTip.SetActive(false);
				keyboardCannonSelectTip.SetActive(true);
				keyboardCannonRightStickTip.SetActive(false);
			}
			if (GameObject.Find("Quad Cannon"))
			{
				yield return new WaitForSeconds(4);
				sequence.NextSequence();
			}
		}
		if (sequence.index >= 6)
		{
			// The Unity object test skips this when the hint is unassigned or destroyed. The hint
			// is then hidden every frame from step 6 onward.
			if (buildHarvesterHereTip)
			{
				buildHarvesterHereTip.SetActive(false);
			}
		}
		yield return null;
	}
}

public virtual void Main()
{
}
}
