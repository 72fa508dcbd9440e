using System;
[System.Serializable]
public class QuickMenuTurretGroup : UnityEngine.MonoBehaviour
{
    public tk2dSprite[] turretGraphics;
    
    public virtual void Start()
    {
    }
    
    public virtual void HighlightTurret(int t)
    {
        {
            for (int i = 0; i < ((System.Array)turretGraphics).Length; i++)
            {
                if (i == t)
                {
                    ((UnityEngine.Component)turretGraphics[i]).SendMessage("Highlight");
                }
                else
                {
                    ((UnityEngine.Component)turretGraphics[i]).SendMessage("HideSelector");
                }
            }
        }
    }
    
    public virtual void ClearHighlights()
    {
        {
            for (int i = 0; i < ((System.Array)turretGraphics).Length; i++)
            {
                ((UnityEngine.Component)turretGraphics[i]).SendMessage("HideSelector", UnityEngine.SendMessageOptions.DontRequireReceiver);
            }
        }
    }
    
    public virtual void Show()
    {
        ClearHighlights();
        {
            for (int i = 0; i < ((System.Array)turretGraphics).Length; i++)
            {
                UnityEngine.Color newColor = ((tk2dBaseSprite)turretGraphics[i]).color;
                float newAlpha = 0;
                newColor.a = newAlpha;
                ((tk2dBaseSprite)turretGraphics[i]).color = newColor;
            }
        }
        StopCoroutine("ColourAnim");
        StartCoroutine("ColourAnim");
    }
    
    public virtual void Hide()
    {
        {
            for (int i = 0; i < ((System.Array)turretGraphics).Length; i++)
            {
                UnityEngine.Color newColor = ((tk2dBaseSprite)turretGraphics[i]).color;
                float newAlpha = 0;
                newColor.a = newAlpha;
                ((tk2dBaseSprite)turretGraphics[i]).color = newColor;
            }
        }
    }
    
    public virtual System.Collections.IEnumerator ColourAnim()
    {
        float newAlpha;
        UnityEngine.Color newColor;
        while (((tk2dBaseSprite)turretGraphics[0]).color.a < 1)
        {
            {
                int i = 0;
                while (i < ((System.Array)turretGraphics).Length)
                {
                    newAlpha = ((tk2dBaseSprite)turretGraphics[i]).color.a + 0.1f;
                    newColor = ((tk2dBaseSprite)turretGraphics[i]).color;
                    newColor.a = newAlpha;
                    ((tk2dBaseSprite)turretGraphics[i]).color = newColor;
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
