/*
 * Shows a category's new marker at most once. Both ShowNew and HideNew set hideForever, so after
 * either one is called ShowNew does nothing. Start waits one frame and then moves the object to
 * the world origin.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class CategoryNew : MonoBehaviour
{
    public GameObject newIcon;

    private bool hideForever;

    public IEnumerator Start()
    {
        yield return null;
        transform.position = Vector3.zero;
    }

    public void OnEnable()
    {
    }

    public void ShowNew()
    {
        if (hideForever) return;

        newIcon.SetActive(true);
        hideForever = true;
    }

    public void HideNew()
    {
        newIcon.SetActive(false);
        hideForever = true;
    }
}
