/*
 * A pooled effect that starts Play on enable. Each child cluster flies outward at speed 10 in a
 * random horizontal direction for 0.2–0.3 seconds, then spawns an explosion that is handed the
 * stored BulletData. After 0.5 seconds the whole object returns to the cache, which ends the
 * longest arc.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class QuadCannonCluster : MonoBehaviour
{
	public Transform[] clusters;
	
	public GameObject explosion;
	
	BulletData data;
	
	public void OnEnable()
	{
		StartCoroutine("Play");
	}
	
	public void SetData(BulletData data)
	{
		this.data = data;
	}
	
	public IEnumerator Play()
	{
		for(int i=0; i<clusters.Length; i++)
			StartCoroutine(ClusterArc(i));
		yield return new WaitForSeconds(.5f);
		
		CacheManager.Cache(gameObject);
	}
	
	public IEnumerator ClusterArc(int i)
	{
		float timer = Time.time + Random.Range(0.2f, .3f);
		Vector3 vel = Random.onUnitSphere * 10;
		vel.y = 0;
		
		clusters[i].localPosition = Vector3.zero;
		clusters[i].gameObject.SetActive(true);
		
		while(Time.time-timer < 0)
		{
			yield return null;
			// Movement happens after the yield, so each step uses the frame's actual deltaTime.
			clusters[i].position = clusters[i].position + vel * Time.deltaTime;
		}
		
		GameObject boom = CacheManager.Instantiate(explosion, clusters[i].position, Quaternion.identity);
		// The data field is never cleared, so a reused instance passes on whatever SetData last
		// stored.
		if(data!=null)
			boom.SendMessage("SetData", data);
		clusters[i].gameObject.SetActive(false);
	}
}
