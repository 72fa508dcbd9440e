// Stand-in for tk2dUIProgressBar (2D Toolkit, not available here): nothing is drawn; the bar keeps its value, 0..1.
using UnityEngine;

public class tk2dUIProgressBar : MonoBehaviour
{
    float fill;

    public float Value
    {
        get { return fill; }
        set { fill = Mathf.Clamp01(value); }
    }
}
