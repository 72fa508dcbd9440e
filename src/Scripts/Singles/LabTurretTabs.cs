/*
 * Tab that shows a highlight and recolours its text on hover, then clears both on hover out.
 * Hovering also sends message to the main camera, so pointing at a tab selects it just as a click
 * would.
 */
using UnityEngine;

public class LabTurretTabs : MonoBehaviour
{
    public tk2dUIItem uiItem;
    public tk2dTextMesh text;
    public Color outColour;
    public Color overColour;
    public GameObject highlight;
    public string message;
    
    void OnEnable()
    {
        // Both lookups run on every enable, replacing any uiItem or text assigned in the
        // inspector.
        uiItem = GetComponent(typeof(tk2dUIItem)) as tk2dUIItem;
        text = GetComponentInChildren(typeof(tk2dTextMesh)) as tk2dTextMesh;
        uiItem.OnHoverOver += MouseOver;
        uiItem.OnHoverOut += MouseOut;
    }

    void OnDisable()
    {
        uiItem.OnHoverOver -= MouseOver;
        uiItem.OnHoverOut -= MouseOut;

    }

    void MouseOver()
    {
        Highlight();
        OnClick();
    }

    void MouseOut()
    {
        Unhighlight();
    }

    void Highlight()
    {
        highlight.SetActive(true);
        text.color = overColour;
    }

    void Unhighlight()
    {
        highlight.SetActive(false);
        text.color = outColour;
    }

    public void OnClick()
    {
        Camera.main.SendMessage(message);
    }
}
