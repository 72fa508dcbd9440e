/*
 * Shows a final message and a percentage built from the ResultsScreen found on the parent,
 * counting the number up one per frame.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class ResultsFinal : MonoBehaviour
{
	public tk2dTextMesh message;
	public tk2dTextMesh percentage;
	public int percentageSaved = 99;
	public bool win = true;
	
	private ResultsScreen results;
	
	public virtual void Awake ()
	{
		results = (ResultsScreen)transform.parent.GetComponent(typeof(ResultsScreen));
	}

	public virtual void OnEnable ()
	{
		StartCoroutine_Auto(Play());
	}

	public virtual IEnumerator  Play ()
	{
		message.text = string.Empty;
		message.Commit();
		
		win = results.win;
		// Averages the two saved ratios: all people and half the buildings give (1 + 0.5) * 50 =
		// 75.
		percentageSaved = (int)((results.peopleSaved/(float)results.totalPeople+results.buildingsSaved/(float)results.totalBuildings)*50);
		
		var currentPer = 0;
		
		while(currentPer<percentageSaved)
		{
			// Any key skips the count; the final value is still written below.
			if(Input.anyKeyDown)
				break;
				
			percentage.text = currentPer+"%";
			percentage.Commit();
			
			currentPer++;
			
			yield return null;
		}
		
		if(win)
			message.text = "Good Job!!";
		else
			message.text = "Failed";

		message.Commit();
		
		percentage.text = percentageSaved+"%";
		percentage.Commit();
	}
}
