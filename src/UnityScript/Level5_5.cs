/*
 * Waits for sequence step 3, then starts evac.PlayShipEnter(860) as a separate coroutine and
 * breaks out. The call is made only once per component.
 */
using System;

using Boo.Lang;

using UnityEngine;

[System.Serializable]
public class Level5_5 : MonoBehaviour
{
private Sequence sequence;

public EvacHQ evac;

public virtual void Start()
{
	sequence = ((Sequence)(GetComponent(typeof(Sequence))));
	StartCoroutine_Auto(UpdateLoop());
}

public virtual System.Collections.IEnumerator UpdateLoop()
{
	System.Boolean didStartTimer = default(System.Boolean);
	for (;;)
	{
		if (didStartTimer == false && sequence.index == 3)
		{
			StartCoroutine_Auto(evac.PlayShipEnter(860f));
			didStartTimer = true;
			break;
		}
		yield return null;
	}
}

public virtual void Main()
{
}
}
