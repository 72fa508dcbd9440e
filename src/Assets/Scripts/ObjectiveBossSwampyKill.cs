/*
 * Shows 0/1, then scans live monsters each frame for one carrying a BossSwampy component. It then
 * waits for that object to become inactive in the hierarchy, shows 1/1, sends ShowWindow 2, marks
 * itself complete and colours the text green.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class ObjectiveBossSwampyKill : ObjectiveBossKill
{
	public override IEnumerator UpdateLoop()
	{
		current = 0;
		target = 1;
		text.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(current, "/"), target);
		GameObject liveBoss = null;
		while (!liveBoss)
		{
			yield return null;
			// When several monsters match, the last one in the list is kept.
			for (int i = 0; i < MonsterController.liveMonsters.Count; i++) {
				if (MonsterController.liveMonsters[i].GetComponent(typeof(BossSwampy)) != null)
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
