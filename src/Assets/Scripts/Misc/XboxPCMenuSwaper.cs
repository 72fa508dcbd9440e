/*
 * On Awake, shows the Xbox One menu and hides the PC menu when running on that platform, and does
 * the reverse everywhere else.
 */
using UnityEngine;

[System.Serializable]
public class XboxPCMenuSwaper : MonoBehaviour {
    public GameObject pcMenu;
    public GameObject xboxMenu;

    public virtual void Awake() {
        if (Application.platform == RuntimePlatform.XboxOne) {
            pcMenu.SetActive(false);
            xboxMenu.SetActive(true);
        }
        else {
            pcMenu.SetActive(true);
            xboxMenu.SetActive(false);
        }
    }
}
