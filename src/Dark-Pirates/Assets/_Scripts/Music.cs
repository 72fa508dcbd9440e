/*
 * Shortly after start, passes the assigned clip, if any, to AudioManager's crossfade.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Music : MonoBehaviour
{
	public AudioClip music;
	
	public IEnumerator Start()
	{
		yield return new WaitForSeconds(0.1f);
		if(music) AudioManager.MusicCrossFade(music, 0);
	}
}
