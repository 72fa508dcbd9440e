/*
 * Mirrors GameController.main.resources against target, using " / " spacing. Text is written only
 * when resources change, so none appears before the first change. The loop completes once
 * resources reach target, capping the display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class ObjectiveCrystal : Objective
{
	public int current;
	public int target = 1000;

	public override IEnumerator UpdateLoop()
	{
		while (true)
		{
			yield return null;
			if (current != GameController.main.resources)
			{
				current = GameController.main.resources;
				SendMessageUpwards("ShowWindow", 2);
				if (current >= target)
				{
					current = target;
					text.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(current, " / "), target);
					complete = true;
					text.color = successColour;
					yield break;
				}
				text.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(current, " / "), target);
			}
		}
	}
}
