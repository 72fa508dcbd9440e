/*
 * Each frame, maps a sine of scaled time into the 0 to 1 range and uses it for all four colour
 * channels. At speed 4, one pulse takes about 1.57 seconds.
 */
using UnityEngine;

[System.Serializable]
public class PulseColour : MonoBehaviour
{
	private tk2dSprite sprite;
	public float speed = 4;
	private float timer;
	
	public void Start()
	{
		sprite = GetComponent<tk2dSprite>();
	}
	
	public void Update()
	{
		timer += Time.deltaTime * speed;
		float colour = (Mathf.Sin(timer) * 0.5f) + 0.5f;
		sprite.color = new Color(colour, colour, colour, colour);
	}
}
