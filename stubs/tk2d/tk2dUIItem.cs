// Stand-in for tk2dUIItem (2D Toolkit, not available here): there is no pointer; the host's code clicks or hovers
// an item (UnityEngine.Host.Click / Host.Hover) and the item raises its events as tk2d does. A click also sends the
// on-click message that the scene set (method name) to the scene's message target, if it set one.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnDown;
    public event Action OnClick;
    public event Action OnHoverOver;
    public event Action OnHoverOut;
    public event Action<tk2dUIItem> OnDownUIItem;
    public event Action<tk2dUIItem> OnClickUIItem;
    public event Action<tk2dUIItem> OnHoverOverUIItem;
    public event Action<tk2dUIItem> OnHoverOutUIItem;

    public GameObject messageTarget;
    public string onClickMethodName = "";

    bool hovered;

    public bool isHoverEnabled { get; set; }

    // Only an active, enabled item takes input.
    internal bool Click()
    {
        if (!enabled || !gameObject.activeInHierarchy)
        {
            return false;
        }
        OnDown?.Invoke();
        OnDownUIItem?.Invoke(this);
        OnClick?.Invoke();
        OnClickUIItem?.Invoke(this);
        if (messageTarget != null && onClickMethodName != "")
        {
            messageTarget.SendMessage(onClickMethodName);
        }
        return true;
    }

    // Raises OnHoverOver / OnHoverOut when the pointer comes onto / leaves an item whose hover is enabled.
    internal bool Hover(bool over)
    {
        if (!isHoverEnabled || !enabled || !gameObject.activeInHierarchy || over == hovered)
        {
            return false;
        }
        hovered = over;
        if (over)
        {
            OnHoverOver?.Invoke();
            OnHoverOverUIItem?.Invoke(this);
        }
        else
        {
            OnHoverOut?.Invoke();
            OnHoverOutUIItem?.Invoke(this);
        }
        return true;
    }
}
