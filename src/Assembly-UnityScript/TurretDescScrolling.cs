/*
 * Scrolls a tk2d text mesh leftward at one unit per second, restarting whenever the text length
 * changes or the text has fully passed its measured width.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class TurretDescScrolling : MonoBehaviour
{
	public tk2dTextMesh descriptionText;
	public float desOffset;
	public Vector2 bounds;
	
	private int lastTextLength;
	
	public virtual void Start()
    {
		
	}
	
	public virtual void Update()
    {
		if (lastTextLength != descriptionText.text.Length)
        {
			lastTextLength = descriptionText.text.Length;
			bounds = descriptionText.GetMeshDimensionsForString(descriptionText.text);
			desOffset = 1;
		}
		
		desOffset -= Time.deltaTime;
		
		// The offset restarts at 1, so clamping to 0 holds the text still for the first second
		// before it starts moving.
		var clampedXPosition = Mathf.Clamp(desOffset, -(2000), 0);
		descriptionText.transform.localPosition = new Vector3(clampedXPosition, descriptionText.transform.localPosition.y, descriptionText.transform.localPosition.z);
		
		if (desOffset < -bounds.x)
        {
			desOffset = 1;
        }
	}
}
