/*
 * Tracks the current tab of a tab bar and lets gamepad triggers or bumpers cycle through the tabs.
 * Clicking a tab's uiItem sets currentSet to that item's position in uiItems. In gamepad mode, the
 * right trigger or bumper moves gamepadIndex forward and the left one moves it back, wrapping at
 * both ends, and then calls OnClick on that tab.
 */
using System;
using UnityEngine;
using InControl;

[System.Serializable]
public class TabsBar : MonoBehaviour {

    public LabTurretTabs[] tabs;
    public tk2dUIItem[] uiItems;

    public int currentSet;
    public int gamepadIndex;

    public virtual void OnEnable()
    {
        tabs[0].uiItem.OnDownUIItem += TabButtonDown;
        for (int i = 1; i < tabs.Length; i++)
            tabs[i].uiItem.OnDownUIItem += TabButtonDown;
        currentSet = 0;
    }

    public virtual void OnDisable()
    {
        for (int i = 0; i < tabs.Length; i++)
            tabs[i].uiItem.OnDownUIItem -= TabButtonDown;
    }

    public virtual void TabButtonDown(tk2dUIItem uiItem)
    {
        for (int i = 0; i < tabs.Length; i++)
            if (uiItem == uiItems[i])
                currentSet = i;
    }

    public virtual void Update () {

        // Ignores input while the game is paused with a time scale of zero.
        if (Time.timeScale == 0)
            return;

        if (InputUtility.disableInput)
            return;

        if(InputUtility.gamepadMode)
        {
            if(InputManager.ActiveDevice.RightTrigger.WasPressed || InputManager.ActiveDevice.RightBumper.WasPressed)
            {
                gamepadIndex ++;
                // With 3 tabs, moving right from index 2 goes to 0, and moving left from 0 goes to
                // 2.
                if(gamepadIndex >= tabs.Length)
                    gamepadIndex = 0;
                for(int i=0;i<tabs.Length;i++)
                    if(gamepadIndex == i)
                        tabs[i].OnClick();
            }
            if(InputManager.ActiveDevice.LeftTrigger.WasPressed || InputManager.ActiveDevice.LeftBumper.WasPressed)
            {
                gamepadIndex --;
                if(gamepadIndex < 0)
                    gamepadIndex = tabs.Length-1;
                for(int i=0;i<tabs.Length;i++)
                    if(gamepadIndex == i)
                        tabs[i].OnClick();
            }
        }
	}
}
