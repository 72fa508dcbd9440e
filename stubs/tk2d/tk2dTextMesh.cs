// Stand-in for tk2dTextMesh (2D Toolkit, not available here): nothing is drawn; the text mesh keeps its text and
// settings, and measures a string with a fixed glyph size (CharWidth x LineHeight, times scale) so that layout
// code gets sane numbers.
using System;
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    const float CharWidth = 0.5f;
    const float LineHeight = 1f;

    public string text { get; set; } = "";
    public Color color { get; set; } = Color.white;
    public Vector3 scale { get; set; } = Vector3.one;
    public tk2dFontData font { get; set; }
    public bool formatting { get; set; }
    public bool inlineStyling { get; set; }
    public int maxChars { get; set; } = 16;
    public int wordWrapWidth { get; set; }

    public void Commit()
    {
    }

    public Vector2 GetMeshDimensionsForString(string str)
    {
        string[] lines = (str ?? "").Split('\n');
        int longest = 0;
        foreach (string line in lines)
        {
            longest = Math.Max(longest, line.Length);
        }
        return new Vector2(longest * CharWidth * scale.x, lines.Length * LineHeight * scale.y);
    }

    // Anchored at the lower left: the box spans (0, 0) to the string's dimensions.
    public Bounds GetEstimatedMeshBoundsForString(string str)
    {
        Vector2 size = GetMeshDimensionsForString(str);
        Bounds bounds = new Bounds();
        bounds.center = new Vector3(size.x / 2f, size.y / 2f, 0f);
        bounds.size = new Vector3(size.x, size.y, 0f);
        return bounds;
    }
}
