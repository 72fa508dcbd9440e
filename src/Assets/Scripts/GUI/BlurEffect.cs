/*
 * Eases the blur on while SetBlur(true) holds and off again after SetBlur(false). The component
 * disables itself at Start when no blur is assigned.
 */
using UnityEngine;

[System.Serializable]
public class BlurEffect : MonoBehaviour
{
	public Blur blur;
	
	private bool isBlur;
	
	public virtual void  Start ()
	{
		if (!blur) enabled = false;
	}

	public virtual void  Update ()
	{
		if (isBlur)
		{
			blur.enabled = true;
			//ease in blur
			blur.blurSize = Mathf.Lerp(blur.blurSize, 2.5f, 0.02f);
		} else
		{
			if (!blur.enabled)
				return;
			//ease out blur
			blur.blurSize = (blur.blurSize - (Time.deltaTime * 10));
			
			if (blur.blurSize <= 0)
			{
				blur.blurSize = 0;
				blur.enabled = false;
			}
		}
	}
	
	public virtual void  SetBlur ( bool on  )
	{
		isBlur = on;
	}
}
