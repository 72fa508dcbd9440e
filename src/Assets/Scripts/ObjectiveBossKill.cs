/*
 * Boss objective keyed on the BossZilla component. The scan repeats each frame until a live
 * monster carrying it appears, then the objective waits until that object is inactive in the
 * hierarchy. At that point it shows 1/1, sends ShowWindow 2 and completes; unlike its subclasses,
 * it writes no text before then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class ObjectiveBossKill : Objective
{
	public int current;
	protected int target = 1;

	public override IEnumerator UpdateLoop()
	{
		GameObject liveBoss = null;
		while (!liveBoss)
		{
			yield return null;
			for (int i = 0; i < MonsterController.liveMonsters.Count; i++) {
				if (MonsterController.liveMonsters[i].GetComponent(typeof(BossZilla)) != null)
				liveBoss = MonsterController.liveMonsters[i];
			}
		}
		while (true)
		{
			yield return null;
			if (!liveBoss.activeInHierarchy) {
				current = 1;
				SendMessageUpwards("ShowWindow", 2);
				text.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(current, "/"), target);
				complete = true;
				text.color = successColour;
				yield break;
			}
		}
	}
}
