using System;
using UnityEngine;

[System.Serializable]
public class ButtonTrigger : MonoBehaviour
{
	public bool on;

	// the Commander walking onto the button switches it on
	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Commander"))
		{
			on = true;
		}
	}
}
