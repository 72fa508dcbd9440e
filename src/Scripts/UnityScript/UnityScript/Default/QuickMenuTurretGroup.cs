/*
 * Holds the turret sprites of one category. It takes messages from QuickMenuLower and passes
 * Highlight or HideSelector to the QuickMenuItem on each sprite's object, and it fades all sprites
 * in together.
 */
using System;
[System.Serializable]
public class QuickMenuTurretGroup : UnityEngine.MonoBehaviour
{
    public tk2dSprite[] turretGraphics;
    
    public virtual void Start()
    {
    }
    
    /// <summary>
    /// Leaves at most one selector showing: index t gets Highlight and every other sprite gets
    /// HideSelector, so a t outside the array clears them all. These sends require a receiver,
    /// unlike ClearHighlights.
    /// </summary>
    public virtual void HighlightTurret(int t)
    {
        {
            for (int i = 0; i < turretGraphics.Length; i++)
            {
                if (i == t)
                {
                    turretGraphics[i].SendMessage("Highlight");
                }
                else
                {
                    turretGraphics[i].SendMessage("HideSelector");
                }
            }
        }
    }
    
    public virtual void ClearHighlights()
    {
        {
            for (int i = 0; i < turretGraphics.Length; i++)
            {
                turretGraphics[i].SendMessage("HideSelector", UnityEngine.SendMessageOptions.DontRequireReceiver);
            }
        }
    }
    
    /// <summary>
    /// Clears selectors and sets every sprite to alpha 0 before restarting ColourAnim, so the group
    /// fades in from transparent each time it is shown.
    /// </summary>
    public virtual void Show()
    {
        ClearHighlights();
        {
            for (int i = 0; i < turretGraphics.Length; i++)
            {
                UnityEngine.Color newColor = turretGraphics[i].color;
                newColor.a = 0;
                turretGraphics[i].color = newColor;
            }
        }
        StopCoroutine("ColourAnim");
        StartCoroutine("ColourAnim");
    }
    
    public virtual void Hide()
    {
        {
            for (int i = 0; i < turretGraphics.Length; i++)
            {
                UnityEngine.Color newColor = turretGraphics[i].color;
                newColor.a = 0;
                turretGraphics[i].color = newColor;
            }
        }
    }
    
    public virtual System.Collections.IEnumerator ColourAnim()
    {
        float newAlpha;
        UnityEngine.Color newColor;
        // Only the first sprite is tested. All sprites start at 0 in Show and gain 0.1 per frame
        // together, so the first stands for all: 0, 0.1, … reaches 1 after about ten frames.
        while (turretGraphics[0].color.a < 1)
        {
            {
                int i = 0;
                while (i < turretGraphics.Length)
                {
                    newAlpha = turretGraphics[i].color.a + 0.1f;
                    newColor = turretGraphics[i].color;
                    newColor.a = newAlpha;
                    turretGraphics[i].color = newColor;
                    i++;
                }
            }
            yield return null;
        }
    }
    
    public virtual void Main()
    {
    }
}
