/*
 * Launches every cluster transform from the bomb's origin along a random arc, then spawns an
 * explosion at each landing point. Each explosion gets the BulletData from SetData, if any was
 * set. Play caches the bomb after 2.5 seconds, longer than the at most 1.5 seconds each arc takes.
 */
using System;
using System.Collections;
using UnityEngine;


[Serializable]
public class ClusterBomb : MonoBehaviour
{
	public Transform[] clusters;
	public GameObject explosion;
	
	private BulletData data;

	public virtual void OnEnable ()
	{
		StartCoroutine("Play");
	}

	public virtual void SetData ( BulletData data )
	{
		this.data = data;
	}

	public virtual IEnumerator Play ()
	{
		for (int i = 0; i < clusters.Length; i++) {
			StartCoroutine(ClusterArc(i));
		}
		yield return new WaitForSeconds(2.5f);
		CacheManager.Cache( gameObject );
	}

	public virtual IEnumerator ClusterArc ( int i )
	{
		float endTime = Time.time + UnityEngine.Random.Range(0.5f,1f);
		var vel = new Vector3(UnityEngine.Random.Range(-5f,5f),0,UnityEngine.Random.Range(7f,5f));
		clusters[i].localPosition = Vector3.zero;
		clusters[i].gameObject.SetActive(true);
		
		while (Time.time - endTime < 0) {
			yield return null;
			clusters[i].position += vel * Time.deltaTime;
			// vel.z falls by 20 per second, curving each cluster back along z.
			vel.z -= Time.deltaTime * 20;
		}
		yield return new WaitForSeconds(0.5f);
		var obj = CacheManager.Instantiate(explosion, clusters[i].position, Quaternion.identity);
		if (data!=null) obj.SendMessage("SetData", data);
		clusters[i].gameObject.SetActive(false);
	}
}
