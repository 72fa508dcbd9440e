/*
 * Counts science points gained since the loop began, comparing against the sciencePoints value
 * saved at start. Example: start 350, now 560 gives 210, which meets 200 and shows 200/200 before
 * completing. ShowWindow is sent only when the gain changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class ObjectiveCollectSP : Objective
{
	public int current;
	public int target = 200;
	private int previous;

	public override IEnumerator UpdateLoop()
	{
		int startingAmount = MyPlayerPrefs.GetInt("sciencePoints");
		previous = 0;
		text.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(current, "/"), target);
		while (true)
		{
			yield return null;
			current = MyPlayerPrefs.GetInt("sciencePoints") - startingAmount;
			if (current != previous) {
				previous = current;
				SendMessageUpwards("ShowWindow", 2);
				if (current >= target) {
					current = target;
					text.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(current, "/"), target);
					complete = true;
					text.color = successColour;
					text.Commit();
					yield break;
				}
				text.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(current, "/"), target);
			}
		}
	}
}
