/*
 * Holds an inspector reference to a signed-out camera object and has no other members.
 */
using UnityEngine;
using System;

[Serializable]
public class XboxUserManager : MonoBehaviour
{
	
	public		GameObject		signedOutCam;
	
	public XboxUserManager()
	{
	}
	
	public virtual void Main()
	{
	}
}
