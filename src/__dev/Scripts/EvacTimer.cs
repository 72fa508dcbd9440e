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
	[NonSerialized]
	public static EvacTimer main;

	public  virtual void Awake ()
	{
		main = this;
		endPos = ( ( Component )this ).transform.localPosition;
		float _0 = 2.3f;
		Vector3 _1 = ( ( Component )this ).transform.localPosition;
		float _2;
		_1.y = _2 = _0;
		Vector3 _3;
		( ( Component )this ).transform.localPosition = _3 = _1;
	}

	public static  void SetTimer ( float seconds )
	{
		if ( ( bool ) ( ( UnityEngine.Object ) main ) ) main.StartCoroutine ( "TimerLoop" , seconds );
	}

	public  virtual IEnumerator TimerLoop ( float seconds )
	{
		while ( seconds > ( int ) 0 )
		{
			( ( Component )this ).transform.localPosition = Vector3.Lerp ( ( ( Component )this ).transform.localPosition , endPos , Time.deltaTime * 5 );
			seconds -= Time.deltaTime;
			string formattedString = TimeSpan.FromSeconds ( ( double ) seconds ).ToString ();
			if ( ( ( int ) formattedString.Length ) >= ( ( int ) 11 ) ) formattedString = formattedString.Substring ( ( int ) 3 , ( int ) 8 );
			else formattedString = RuntimeServices.op_Addition ( formattedString.Substring ( ( int ) 3 ) , ".00" );
			text.text = formattedString;
			text2.text = formattedString;
			yield return null;
		}

		shipAnim.Play ( "landing" );
		text.text = "00:00.00";
		text2.text = "00:00.00";
	}

}
