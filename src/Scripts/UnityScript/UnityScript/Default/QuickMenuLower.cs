/*
 * Shows the lower ring when QuickMenuBase sends Show or Hide. The ring sprite fades in first, then
 * one entry of turretGroups appears and rotates into place. groupIndex picks which group later
 * receives HighlightTurret and ClearHighlights. SlideInAnim is started and stopped by name, so
 * Show restarts it cleanly and Hide cancels it.
 */
using System;
[System.Serializable]
public class QuickMenuLower : UnityEngine.MonoBehaviour
{
    private tk2dSprite sprite;
    private bool isShown;
    public UnityEngine.GameObject[] turretGroups;
    public int groupIndex;
    
    public virtual void Start()
    {
        sprite = (tk2dSprite)GetComponent(typeof(tk2dSprite));
        // Without a sprite the component disables itself. Hide still runs, and it checks the
        // sprite before touching the colour.
        if (!sprite)
        {
            enabled = false;
        }
        Hide();
    }
    
    public virtual void HighlightTurret(int t)
    {
        turretGroups[groupIndex].SendMessage("HighlightTurret", t);
    }
    
    public virtual void ClearHighlights()
    {
        turretGroups[groupIndex].SendMessage("ClearHighlights", UnityEngine.SendMessageOptions.DontRequireReceiver);
    }
    
    /// <summary>
    /// Deactivates every group before restarting the animation, so only the group for groupID can
    /// reappear.
    /// </summary>
    public virtual void Show(int groupID)
    {
        isShown = true;
        GetComponent<UnityEngine.Renderer>().enabled = true;
        groupIndex = groupID;
        {
            for (int i = 0; i < turretGroups.Length; i++)
            {
                turretGroups[i].SetActive(false);
            }
        }
        StopCoroutine("SlideInAnim");
        StartCoroutine("SlideInAnim");
    }
    
    public virtual System.Collections.IEnumerator SlideInAnim()
    {
        float newAlpha;
        UnityEngine.Color newColor;
        // Adds 0.1 alpha per frame, about ten frames from 0 to fully opaque. A Hide during the
        // fade sets isShown false and ends the loop.
        while (!(sprite.color.a >= 1) && isShown)
        {
            newAlpha = sprite.color.a + 0.1f;
            newColor = sprite.color;
            newColor.a = newAlpha;
            sprite.color = newColor;
            yield return null;
        }
        // A negative index, sent by SelectCategory(-1), leaves just the faded-in ring with no
        // group.
        if (groupIndex < 0)
        {
            yield break;
        }
        turretGroups[groupIndex].SetActive(true);
        turretGroups[groupIndex].SendMessage("Show");
        UnityEngine.Transform tran = turretGroups[groupIndex].transform;
        // Starts tilted -12° about z and closes 20% of the remaining rotation per frame. Unity's
        // quaternion == is approximate, so the loop ends once the rotation is close enough to
        // identity.
        tran.localEulerAngles = new UnityEngine.Vector3(0, 0, -12);
        while (isShown)
        {
            tran.localRotation = UnityEngine.Quaternion.Lerp(tran.localRotation, UnityEngine.Quaternion.identity, 0.2f);
            if (tran.localRotation == UnityEngine.Quaternion.identity)
            {
                break;
            }
            yield return null;
        }
    }
    
    /// <summary>
    /// Resets alpha to 0 so the next Show fades in from transparent, and deactivates all groups.
    /// </summary>
    public virtual void Hide()
    {
        StopCoroutine("SlideInAnim");
        isShown = false;
        GetComponent<UnityEngine.Renderer>().enabled = false;
        {
            int i;
            if (sprite)
            {
                UnityEngine.Color newColor = sprite.color;
                newColor.a = 0;
                sprite.color = newColor;
            }
            for (i = 0; i < turretGroups.Length; i++)
            {
                turretGroups[i].SetActive(false);
            }
        }
    }
    
    public virtual void Main()
    {
    }
}
