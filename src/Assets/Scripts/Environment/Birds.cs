/*
 * Drifts a flock of birds leftwards and recycles it at the right edge of the tile map. Respawn
 * waits until GridManager.main and its tileMap exist, then places the flock past the last column
 * on a random row. It also gives each bird a new clip at 19 to 21 fps and picks a speed of 1 to 2
 * units per second.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Birds : MonoBehaviour
{
	private float leftBound;
	
	private Transform myTransform;
	private float speed = 1;
	
	public tk2dSpriteAnimator[] birds;
	
	public virtual void  Start ()
	{
		myTransform = transform;
		StartCoroutine(Respawn ());
	}

	public virtual void  Update ()
	{
			
		// leftBound is never set here, so it stays 0 and a respawn starts once x drops below -10.
		if (myTransform.position.x < (leftBound - 10))
			StartCoroutine(Respawn ());
			
		myTransform.position = new Vector3 (
			myTransform.position.x - (speed * Time.deltaTime),
			myTransform.position.y,
			myTransform.position.z
			);
			
	}
	
	public virtual IEnumerator  Respawn ()
	{
		while(!GridManager.main)
			yield return null;
			
		while(!GridManager.main.tileMap)
			yield return null;
			
		tk2dTileMap tileMap = GridManager.main.tileMap;
			
		int i = tileMap.width - 1;
		// The integer Random.Range excludes its upper bound, so rows stay three in from each edge;
		// e.g. height 20 gives rows 3 to 16.
		int j = Random.Range(3, tileMap.height - 3);
		
		//mangle the position to look cool
		Vector3 target = tileMap.GetTilePosition(i, j) + Random.insideUnitSphere + (Vector3.right * Random.Range(1.0f, 10.0f));
		// The y coordinate is flattened to 0 after the random jitter is added.
		target.y = 0;
		
		for (i = 0; i < birds.Length; i++)
		{
			//slightly randomise the animation speed
			tk2dSpriteAnimationClip currentPlayingClip = birds[i].CurrentClip;
			// A new clip built from the current one carries the randomised fps.
			tk2dSpriteAnimationClip myClip = new tk2dSpriteAnimationClip(currentPlayingClip);
			myClip.fps = Random.Range(19, 21f);
			birds[i].Play(myClip);
		}
		
		speed = Random.Range(1, 2f);
		
		myTransform.position = target;
	
	}
}
