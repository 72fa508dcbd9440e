/*
 * The renderer is shown only while InputUtility.gamepadMode is true, and it is checked every frame
 * so switching input mode updates it immediately.
 */
using System;
using UnityEngine;


[System.Serializable]
public class GamepadPrompts : MonoBehaviour
{

	private Renderer rend;

	public  virtual void Awake ()
	{
		rend = ( Renderer )GetComponent ( typeof ( Renderer ) );
		rend.enabled = InputUtility.gamepadMode;
	}

	public  virtual void Update ()
	{
		rend.enabled = InputUtility.gamepadMode;
	}

}
