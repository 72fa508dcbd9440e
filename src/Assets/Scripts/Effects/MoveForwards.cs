/*
 * Slides the object every frame along its own local axes, at speed units per second.
 */
using UnityEngine;

[System.Serializable]
public class MoveForwards : MonoBehaviour 
{
	public Vector3 speed = new Vector3(0,0,1);
	
	public virtual void Update ()
	{
		transform.Translate(speed * Time.deltaTime, Space.Self);		
	}
}
