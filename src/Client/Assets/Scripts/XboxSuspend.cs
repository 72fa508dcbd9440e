/*
 * Holds an inspector reference to a signed-out camera object and has no other members.
 */
using UnityEngine;
using System;

[Serializable]
public class XboxSuspend : MonoBehaviour
{
	public		GameObject		signedOutCam;
	
	public XboxSuspend()
	{
	}
	
	public virtual void Main()
	{
	}
}
