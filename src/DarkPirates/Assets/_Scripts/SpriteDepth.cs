/*
 * Sets the world y position to 1000 minus z, plus offset. With z at 5 and offset 0, y becomes 995.
 * This runs every frame when the parent has a Rigidbody, and once per enable otherwise.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SpriteDepth : MonoBehaviour
{
	private Transform myTransform;
	public float offset;
	private bool hasRigidbody;
	
	public void Awake()
	{
		myTransform = transform;
		// This assumes the object has a parent.
		if(transform.parent.GetComponent(typeof(Rigidbody)) != null)hasRigidbody = true;
	}
	
	public void OnEnable()
	{
		if(hasRigidbody)
		{
			// Clearing any running loop first leaves only one UpdateLoop active.
			StopAllCoroutines();
			StartCoroutine("UpdateLoop");
		}
		else UpdateDepth();
	}
	
	public void OnDisable()
	{
		StopAllCoroutines();
	}
	
	public IEnumerator UpdateLoop()
	{
		while(true)
		{
			UpdateDepth();
			yield return null;
		}
	}
	
	public void UpdateDepth()
	{
		Vector3 position = myTransform.position;
		position.y = 1000 - myTransform.position.z + offset;
		myTransform.position = position;
	}
}
