/*
 * Walk-in trigger that turns entering, leaving and pressing Action1 inside its collider into
 * main-camera messages named by hoverIn, hoverOut and click; input is ignored while paused or
 * disabled.
 */
using UnityEngine;
using InControl;
public class LabWalkTrigger : MonoBehaviour
{
    public string hoverIn;
    public string hoverOut;
    public string click;
    public bool triggerActive;

    void Update()
    {
        if (Time.timeScale == 0) { return; }
        if (InputUtility.disableInput) return;
        InputDevice device = CurrentXboxUser.GetActiveDevice();
       

            if (device.Action1.WasPressed && triggerActive)
            {
                Camera.main.SendMessage(click);
            }
       

    }

    void OnTriggerEnter(Collider other)
    {
        triggerActive = true;
        Camera.main.SendMessage(hoverIn);
    }

    void OnTriggerExit(Collider other)
    {
        triggerActive = false;
        Camera.main.SendMessage(hoverOut);
    }
}
