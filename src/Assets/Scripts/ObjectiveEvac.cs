/*
 * Target is fixed at start as rescuedPeople.Length plus the live people count. Each frame current
 * mirrors evacHQ.savedPeople, and every change sends ShowWindow. The loop never ends, so complete
 * can drop back to false, shown in grey.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class ObjectiveEvac : Objective
{
	public int current;
	public int target = 99;
	public RescuedPeopleController rescuedPeopleCon;
	public EvacHQ evacHQ;

	public override IEnumerator UpdateLoop()
	{
		int lastEvaced = 0;
		target = rescuedPeopleCon.rescuedPeople.Length + PeopleController.livePeople.Count;
		text.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(current, "/"), target);
		while (true)
		{
			yield return null;
			current = evacHQ.savedPeople;
			if (lastEvaced != current) {
				lastEvaced = current;
				SendMessageUpwards("ShowWindow", 2);
				text.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(current, "/"), target);
				if (current >= target) {
					complete = true;
					text.color = successColour;
				} else {
					complete = false;
					text.color = new Color(0.238f, 0.238f, 0.238f);
				}
			}
		}
	}
}
