// Stand-in for Blur (Unity Standard Assets image effect, not available here): nothing is drawn; the effect keeps
// its blur size, and is switched on and off through enabled.
using UnityEngine;

public class Blur : MonoBehaviour
{
    public float blurSize;
}
