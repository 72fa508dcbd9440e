/*
 * Registers every child object of this transform in MonsterController.liveMonsters on Awake.
 */
using UnityEngine;

[System.Serializable]
public class TrainMonsterSpawn : MonoBehaviour  {
	public void Awake () {
		for (int i =0; i<transform.GetChildCount(); i++)
			MonsterController.liveMonsters.Add(transform.GetChild(i).gameObject);
	}
}
