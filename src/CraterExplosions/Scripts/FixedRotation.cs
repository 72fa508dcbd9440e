/*
 * Every frame, after other updates, the object's world rotation is reset to 90 degrees about X, so
 * parent motion never tilts it.
 */
using System;
using UnityEngine;


[System.Serializable]
public class FixedRotation : MonoBehaviour
{

	private Quaternion rot;
	private Transform myTransform;

	public  virtual void Start ()
	{
		myTransform = this.transform;
		rot = Quaternion.Euler ( 90 , 0 , 0 );
	}

	public  virtual void LateUpdate ()
	{
		myTransform.rotation = rot;
	}

}
