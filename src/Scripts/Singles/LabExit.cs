/*
 * Lab exit zone: entering any trigger collider arms it and shows a prompt bubble, leaving disarms
 * it and hides the bubble, and pressing Action1 while armed loads the Map scene.
 */
using UnityEngine;
using InControl;

public class LabExit : MonoBehaviour
{
    public bool triggerActive;
    public GameObject textBubble;

    void Update()
    {
        if (Time.timeScale == 0) { return; }
        if (InputUtility.disableInput) return;
        InputDevice device = CurrentXboxUser.GetActiveDevice();
       
            if (device.Action1.WasPressed && triggerActive)
            {
                LoadingScreen.LoadLevel("Map");
            }
       

    }

    void OnTriggerEnter(Collider other)
    {
        triggerActive = true;
        textBubble.SetActive(true);
    }

    void OnTriggerExit(Collider other)
    {
        triggerActive = false;
        textBubble.SetActive(false);
    }
}
