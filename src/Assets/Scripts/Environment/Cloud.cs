/*
 * Drifts a cloud sprite leftwards and recycles it at the right edge of the tile map. Each Respawn
 * may mirror the sprite horizontally and vertically, each with an even chance, then waits until
 * GridManager.main and its tileMap exist. It places the cloud on a random row past the last column
 * and picks a speed of 0.5 to 1.5 units per second.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Cloud : MonoBehaviour
{
	private float leftBound;
	
	private Transform myTransform;
	private tk2dSprite sprite;
	private float speed = 1;
	
	public virtual void  Start ()
	{
		sprite = (tk2dSprite) GetComponent(typeof(tk2dSprite));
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
		// Each flip negates the current scale, so flips add up across respawns instead of
		// resetting.
		if (Random.value > 0.5f)
			sprite.scale = new Vector3 (
				sprite.scale.x * -1,
				sprite.scale.y,
				sprite.scale.z
				);
			
		if (Random.value > 0.5f)
			sprite.scale = new Vector3 (
				sprite.scale.x,
				sprite.scale.y * -1,
				sprite.scale.z
				);
		
		while(!GridManager.main)
			yield return null;
			
		while(!GridManager.main.tileMap)
			yield return null;
			
		tk2dTileMap tileMap = GridManager.main.tileMap;
			
		int i = tileMap.width - 1;
		// Rows run from 3 to height-4 because the integer upper bound is excluded.
		int j = Random.Range(3, tileMap.height - 3);
		
		//mangle the position to look cool
		Vector3 target = tileMap.GetTilePosition(i, j) + Random.insideUnitSphere + (Vector3.right * Random.Range(1.0f, 10.0f));
		// The y coordinate is flattened to 0 after the random jitter is added.
		target.y = 0;
		
		speed = Random.Range(0.5f, 1.5f);
		
		myTransform.position = target;
	
	}
}
