/*
 * Sets the sprite's alpha to a new random value between min and max every frame, keeping its
 * colour, so it flickers.
 */
using UnityEngine;

[System.Serializable]
public class Flicker : MonoBehaviour
{
	public float min = 0.4f;
	public float max = 0.6f;
	
	private tk2dSprite sprite;
	
	public virtual void  Start ()
	{
		sprite = (tk2dSprite) GetComponent(typeof(tk2dSprite));
	}

	public virtual void  Update ()
	{
		float alpha = Random.Range(min, max);
		Color colour = sprite.color;
		colour.a = alpha;
		sprite.color = colour;
		
	}
}
