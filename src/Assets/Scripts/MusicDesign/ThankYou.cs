/*
 * Waits 64 seconds at normal time scale, or until space, escape or the gamepad menu button is
 * pressed, then calls MyPlayerPrefs.DeleteAll and loads the Splash scene.
 */
using UnityEngine;
using System.Collections;
using InControl;

[System.Serializable]
public class ThankYou : MonoBehaviour
{
    public virtual IEnumerator Start () {

		Time.timeScale = 1;

		yield return new WaitForSeconds(64);
        Reset();
	}
	
	public virtual void Update () {
        if(Input.GetKeyDown("space") || Input.GetKeyDown("escape") || InputManager.ActiveDevice.MenuWasPressed)
            Reset();
    }

    public virtual void Reset() {

        MyPlayerPrefs.DeleteAll();

        Time.timeScale = 1;
        LoadingScreen.LoadLevel("Splash");
    }
}
