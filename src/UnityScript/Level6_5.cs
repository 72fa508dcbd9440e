/*
 * Polls the sequence each frame. When the index is exactly 11, it starts bossHUD.SlideIn as a
 * coroutine and stops polling. This means a skipped step 11 never triggers it.
 */
using System;

using Boo.Lang;

using UnityEngine;

[System.Serializable]
public class Level6_5 : MonoBehaviour
{
private Sequence sequence;

public EndBossLaserController bossHUD;

public virtual void Start()
{
	sequence = ((Sequence)(GetComponent(typeof(Sequence))));
	StartCoroutine_Auto(UpdateLoop());
}

public virtual System.Collections.IEnumerator UpdateLoop()
{
	for (;;)
	{
		if (sequence.index == 11)
		{
			StartCoroutine_Auto(bossHUD.SlideIn());
			break;
		}
		yield return null;
	}
}

public virtual void Main()
{
}
}
