/*
 * Counts objects that are inactive in the hierarchy and completes once that count reaches target.
 * ShowWindow and the text update only when the count changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class ObjectiveDestroyObjects : Objective
{
	public GameObject[] objects;
	public int target;

	public override IEnumerator UpdateLoop()
	{
		int lastAmount = 0;
		// Clamping keeps target reachable. A target of 0 still completes only after a change, when
		// at least one object becomes inactive, because lastAmount starts at 0.
		target = Mathf.Clamp(target, 0, objects.Length);
		while (true)
		{
			yield return null;
			int current = 0;
			for (int i = 0; i < objects.Length; i++) {
				if (objects[i].activeInHierarchy == false)
				current += 1;
			}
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
