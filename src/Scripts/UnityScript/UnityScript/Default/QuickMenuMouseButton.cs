/*
 * Forwards a tk2dUIItem click to target as a SendMessage using the configured method name and int
 * argument. It is subscribed only while enabled.
 */
using System;
using Boo.Lang.Runtime;
[System.Serializable]
public class QuickMenuMouseButton : UnityEngine.MonoBehaviour
{
    private tk2dUIItem uiitem;
    public UnityEngine.GameObject target;
    public string message;
    public int args;
    
    public virtual void Awake()
    {
        uiitem = (tk2dUIItem)GetComponent(typeof(tk2dUIItem));
    }
    
    public virtual void OnEnable()
    {
        uiitem.OnClick += OnClick;
    }
    
    public virtual void OnDisable()
    {
        uiitem.OnClick -= OnClick;
    }
    
    public virtual void OnClick()
    {
        target.SendMessage(message, args);
    }
    
    public virtual void Main()
    {
    }
}
