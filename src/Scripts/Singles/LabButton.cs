/*
 * Generic menu button that forwards clicks by Unity message to a configured target. A click sends
 * message to target with args when args is set, or without an argument otherwise; nothing is sent
 * unless both target and a message name are set. Highlight also sends hoverOver with args, while
 * hovering itself only asks an ancestor to highlight this button.
 */
using UnityEngine;

public class LabButton : MonoBehaviour
{
    public GameObject highlight;
    public GameObject target;
    public string message;
    public string hoverOver;
    public tk2dUIItem args;

    private tk2dUIItem uiitem;

    void OnEnable()
    {
        uiitem = GetComponent(typeof(tk2dUIItem)) as tk2dUIItem;
        if (uiitem)
        {
			uiitem.OnClick += OnClick;
			uiitem.OnHoverOver += OnHoverOver;
			uiitem.isHoverEnabled = true;
        }
    }

    void OnDisable()
    {
        if (uiitem)
        {
			uiitem.OnClick -= OnClick;
			uiitem.OnHoverOver -= OnHoverOver;
        }
    }

    void Highlight()
    {
        highlight.SetActive(true);
        if (hoverOver != string.Empty && args)
        {
            target.SendMessage(hoverOver, args);
        }
    }

    void Unhighlight()
    {
        highlight.SetActive(false);
    }

    public void OnClick()
    {
        if (args && target && message != string.Empty) 
            target.SendMessage(message, args);
        else if (target && message != string.Empty)
            target.SendMessage(message);
    }

    public void OnHoverOver()
    {
        SendMessageUpwards("HighlightButton", gameObject);
    }
}
