/*
 * Reports achievement 11 after a 0.1-second wait, unless a KaijuLocked message arrives first, as
 * locked LabBestiary entries send; never in the editor.
 */
using UnityEngine;
using System.Collections;

public class KaijuAchievement : MonoBehaviour
{
    private bool unlockedAll = true;
	
    public IEnumerator Start()
	{
        yield return new WaitForSeconds(.1f);
        if (unlockedAll && !Application.isEditor)
		{
            Achievements.ReportAchievement(11);
		}
	}

    void KaijuLocked()
	{
        unlockedAll = false;
	}
}
