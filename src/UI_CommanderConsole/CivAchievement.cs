/*
 * Reports achievement 8 a tenth of a second after starting, outside the editor, unless CivLocked
 * is called during that delay.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class CivAchievement : MonoBehaviour
{
    private bool unlockedAll = true;

    public IEnumerator Start()
    {
        yield return new WaitForSeconds(0.1f);

        if(unlockedAll && !Application.isEditor) Achievements.ReportAchievement(8);
    }

    public void CivLocked()
    {
        unlockedAll = false;
    }
}
