// Stand-in for tk2dFontData (2D Toolkit, not available here): a font asset; no glyphs, only a reference to hold.
using UnityEngine;

public class tk2dFontData : MonoBehaviour
{
}
