/*
 * Eases a panel's local position toward openPos or closePos each frame, scaled by
 * GameController.realDeltaTime and slideSpeed. Toggle or the configured shortcut key flips which
 * of the two is the target.
 */
using UnityEngine;

[System.Serializable]
public class SlideBox : MonoBehaviour
{
    public bool open = true;
    public Vector3 openPos;
    public Vector3 closePos;
    public float slideSpeed = 9;

    public KeyCode keyboardShortcut;

    private Vector3 targetPos;

    // Use this for initialization
    public void Start()
    {
        // The target is set from the starting value of open, so the panel eases from wherever it
        // sits toward that pose.
        if (open) targetPos = openPos;
        else targetPos = closePos;
    }

    public void Update()
    {
        transform.localPosition = Vector3.Lerp(transform.localPosition, targetPos, GameController.realDeltaTime * slideSpeed);

        // Leaving keyboardShortcut as KeyCode.None turns the key off.
        if(keyboardShortcut != KeyCode.None && Input.GetKeyDown(keyboardShortcut))
        {
            Toggle();
        }                   
    }

    public void Toggle()
    {
        open = !open;

        if (open) targetPos = openPos;
        else targetPos = closePos;
    }
}
