/*
 * Searches live monsters each frame for one named exactly "DevilBird" and keeps its Monster
 * component; once found, the search stops. When that monster's isAlive turns false it shows
 * target/target, sends ShowWindow 2, marks itself complete and commits the text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class ObjectiveDevilBird : Objective
{
	public int current;
	public int target = 1;

	public override IEnumerator UpdateLoop()
	{
		Monster devilBird = null;
		while (true)
		{
			yield return null;
			if (devilBird == null)
			{
				for (int i = 0; i < MonsterController.liveMonsters.Count; i++) {
					if (MonsterController.liveMonsters[i].name.CompareTo("DevilBird") == 0)
					devilBird = (Monster) MonsterController.liveMonsters[i].GetComponent(typeof(Monster));
				}
			}
			if (devilBird != null && devilBird.isAlive == false) {
				current = 1;
				SendMessageUpwards("ShowWindow", 2);
				current = target;
				text.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(current, "/"), target);
				complete = true;
				text.color = successColour;
				text.Commit();
				yield break;
			}
		}
	}
}
