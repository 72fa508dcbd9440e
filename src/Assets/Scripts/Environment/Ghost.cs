/*
 * Each time the object is enabled, the ghost sprite fades in, holds and then fades out.
 * Throughout, the object eases toward a point three units further along z. At the end, the object
 * is handed to CacheManager.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ghost : MonoBehaviour
{
	private Vector3 target;
	private tk2dSprite sprite;
	
	private tk2dSpriteAnimator anim;
	
	private Color colour;
	private float start;
	
	
	public virtual void Awake()
	{
		sprite = (tk2dSprite) GetComponentInChildren(typeof(tk2dSprite));
		anim = (tk2dSpriteAnimator) GetComponentInChildren(typeof(tk2dSpriteAnimator));
	}
	
	public virtual void OnEnable()
	{		
		target = transform.position + new Vector3(0,0,3);
		
		colour = new Color(1,1,1,0);
		sprite.color = colour;
		
		start = Time.time;
		
		StartCoroutine(UpdateLoop());
	}
	
	public virtual IEnumerator UpdateLoop ()
	{
		
		// Alpha rises by 3 per second, so the fade-in takes about a third of a second.
		while(colour.a < 1)
		{
			colour.a = colour.a + (Time.deltaTime * 3);
			sprite.color = colour;
			// Lerping by deltaTime covers a fraction of the remaining distance each frame, so the
			// ghost slows as it nears the target.
			transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime);
			yield return null;
		}
	
		anim.Play();
		
		// The hold ends three seconds after OnEnable, and that time includes the fade-in.
		while(Time.time - start < 3)
		{
			transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime);
			yield return null;
		}
		
		// Alpha falls by 1 per second, so the fade-out takes about one second.
		while(colour.a > 0)
		{
			colour.a = colour.a - Time.deltaTime;
			sprite.color = colour;
			transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime);
			yield return null;
		}
		
		CacheManager.Cache(gameObject);
		
	}
}
