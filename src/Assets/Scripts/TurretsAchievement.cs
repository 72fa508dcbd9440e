using UnityEngine;
using System.Collections;

[System.Serializable]
public class TurretsAchievement : MonoBehaviour
{
	/// <summary>
	/// Stays true unless some descendant slot reports a locked turret through TurretLocked.
	/// </summary>
	private bool unlockedAll = true; //to not show it if it's already found somehow
	
	public IEnumerator Start()
	{
		// Waits so the slots' OnEnable refreshes can send TurretLocked before the check.
		yield return new WaitForSeconds(0.1f); //so can set in researchscreen
	
		// Only reported outside the editor.
		if(unlockedAll && !Application.isEditor) Achievements.ReportAchievement(7);
	}
	
	public void TurretLocked()
	{
		unlockedAll = false;
	}
}
