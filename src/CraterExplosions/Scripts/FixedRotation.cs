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
		rot = Quaternion.Euler ( ( float ) ( ( int ) 90 ) , ( float ) ( ( int ) 0 ) , ( float ) ( ( int ) 0 ) );
	}

	public  virtual void LateUpdate ()
	{
		myTransform.rotation = rot;
	}

}
