/*
 * On death the train hides its model, disables its collider and spawns the destroyed prefab if one
 * is set, then after one second reports mission failure and destroys itself.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Train : Building
{
	public bool isAlive = true;
	public GameObject trainModel;
	public Collider col;
	
	public override void Kill()
	{ 
		if (!isAlive) return; // ignore "dead" fires
		isAlive = false;
		// killing the train ends the mission in failure
		StartCoroutine("KillCoroutine"); 
	}
	
	public virtual IEnumerator KillCoroutine()
	{
		col.enabled = false;
		
		trainModel.SetActive(false);
		
		if (destroyed)
			Instantiate(destroyed, transform.position, Quaternion.identity);
		
		yield return new WaitForSeconds(1);
		
		// Without a ResultsScreen under the main camera, failure goes unreported.
		ResultsScreen results = (ResultsScreen)Camera.main.GetComponentInChildren(typeof(ResultsScreen));
		if (results) results.MissionFailed();
		
		Destroy(gameObject);
	}
}
