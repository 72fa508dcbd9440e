/*
 * Each frame, counts objects tagged Player that are named exactly turretName and have a
 * PlayerMadeBuilding that is not under construction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class ObjectiveBuildTurret : Objective
{
	public int current;
	public int target = 2;
	private int lastAmount;
	public string turretName = "Quad Acid";

	public override IEnumerator UpdateLoop()
	{
		text.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(current, "/"), target);
		while (true)
		{
			yield return null;
			GameObject[] buildings = GameObject.FindGameObjectsWithTag("Player");
			// The count restarts from zero every frame, so a lost turret lowers it again.
			current = 0;
			for (int i = 0; i < buildings.Length; i++) {
				if (buildings[i].name.CompareTo(turretName) == 0) {
					PlayerMadeBuilding building = (PlayerMadeBuilding) buildings[i].GetComponent(typeof(PlayerMadeBuilding));
					if (building && building.underConstruction == false)
					current += 1;
				}
			}

			// Only a change in count sends ShowWindow and rewrites the text. At or above target
			// the count is capped, for example 3 built with target 2 shows 2/2, and the loop ends.
			if (current != lastAmount) {
				lastAmount = current;
				SendMessageUpwards("ShowWindow", 2);
				if (current >= target) {
					current = target;
					text.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(current, "/"), target);
					complete = true;
					text.color = successColour;
					yield break;
				}
				text.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(current, "/"), target);
			}
		}
	}
}
