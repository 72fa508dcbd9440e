/*
 * Play starts the sprite animation and deactivates the object when it completes, replacing any
 * earlier completion handler on the animator.
 */
using UnityEngine;

[System.Serializable]
public class DisableOnAnimComplete : MonoBehaviour
{
	public tk2dSpriteAnimator anim;
		
	public virtual void  Play ()
	{
		anim.Play ();
		anim.AnimationCompleted = delegate (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip) {
			AnimCompleteDelegate ();
		};
		
	}

	public virtual void  AnimCompleteDelegate ()
	{
		gameObject.SetActive(false);
	}
		
	
}
