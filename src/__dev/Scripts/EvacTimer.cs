/*
 * A single countdown HUD. Awake registers it as main and parks it at y = 2.3. SetTimer starts
 * TimerLoop, which slides the HUD back to its scene position while counting down, writes the time
 * to both text meshes, and plays the ship's landing animation at zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;


[System.Serializable]
public class EvacTimer : MonoBehaviour
{

	private Vector3 endPos;
	public tk2dTextMesh text;
	public tk2dTextMesh text2;
	public tk2dSpriteAnimator shipAnim;
	/// <summary>
	/// Holds whichever instance ran Awake last. SetTimer does nothing when there is none.
	/// </summary>
	[NonSerialized]
	public static EvacTimer main;

	public  virtual void Awake ()
	{
		main = this;
		endPos = transform.localPosition;
		Vector3 position = transform.localPosition;
		position.y = 2.3f;
		transform.localPosition = position;
	}

	public static  void SetTimer ( float seconds )
	{
		if ( main ) main.StartCoroutine ( "TimerLoop" , seconds );
	}

	public  virtual IEnumerator TimerLoop ( float seconds )
	{
		while ( seconds > 0 )
		{
			transform.localPosition = Vector3.Lerp ( transform.localPosition , endPos , Time.deltaTime * 5 );
			seconds -= Time.deltaTime;
			string formattedString = TimeSpan.FromSeconds ( seconds ).ToString ();
			// TimeSpan text is "hh:mm:ss.fffffff" when there is a fraction, and characters 3 to 10
			// give "mm:ss.ff". For example, 75.5 s gives "00:01:15.5000000", which becomes
			// "01:15.50". Whole seconds give "hh:mm:ss", so ".00" is appended instead.
			if ( formattedString.Length >= 11 ) formattedString = formattedString.Substring ( 3 , 8 );
			else formattedString = RuntimeServices.op_Addition ( formattedString.Substring ( 3 ) , ".00" );
			text.text = formattedString;
			text2.text = formattedString;
			yield return null;
		}

		shipAnim.Play ( "landing" );
		text.text = "00:00.00";
		text2.text = "00:00.00";
	}

}
