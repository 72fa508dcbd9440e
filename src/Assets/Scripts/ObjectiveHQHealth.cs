/*
 * Shows the building's health as a whole percent every frame, with the int cast dropping any
 * fraction. The objective is complete only at 100% or more. The first frame below that sends
 * ShowWindow once, and the text turns failColour while it stays below.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class ObjectiveHQHealth : Objective
{
	public Building building;
	public Color failColour = Color.red;
	private bool showOnce;

	public override IEnumerator UpdateLoop()
	{
		while (true)
		{
			yield return null;
			int percent = (int) (building.health / building.maxHealth * 100);
			text.text = RuntimeServices.op_Addition(percent, "%");
			if (percent >= 100) {
				text.color = successColour;
				complete = true;
			} else {
				if (!showOnce) {
					showOnce = true;
					SendMessageUpwards("ShowWindow", 2);
				}
				text.color = failColour;
				complete = false;
			}
		}
	}
}
