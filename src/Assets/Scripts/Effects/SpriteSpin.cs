/*
 * Rotates the object each frame by speed times 0.02, an amount per frame rather than per second.
 */
using UnityEngine;

[System.Serializable]
public class SpriteSpin : MonoBehaviour
{
	public Vector3 speed;

	public virtual void Update()
	{
		transform.Rotate(speed * 0.02f);
	}
	
}
