/*
 * Bounces the object above its starting local height: y is offset by |sin(3t)|, from 0 to 1,
 * repeating about every 1.05 seconds.
 */
using UnityEngine;

[System.Serializable]
public class ArrowBounce : MonoBehaviour
{
	private float startPos;
	
	public virtual void  Start ()
	{
		startPos = transform.localPosition.y;
	}

	public virtual void  Update ()
	{
		transform.localPosition = new Vector3 (
			transform.localPosition.x, 
			startPos + Mathf.Abs(Mathf.Sin(Time.time * 3)), 
			transform.localPosition.z
		);
	}
}
