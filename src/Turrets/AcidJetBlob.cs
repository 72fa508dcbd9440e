/*
 * An acid blob whose flight lasts a random 0.05 to 0.9 seconds, picked in Init, instead of a
 * range-based time. In every other way it moves, splats and pools itself like AcidGooBlob.
 */
using UnityEngine;

[System.Serializable]
public class AcidJetBlob : AcidGooBlob {
	private float randLife;
	
	public override void  Init (){
		randLife = Random.Range(0.05f, 0.9f);
	}

	public override void  Move (){
	if(data == null) return;
		if(!stopped){
			model.enabled = true;
			model.transform.localPosition = new Vector3(0,1000 - myTransform.position.z,0);
			if( (Time.time - startTime) < randLife){
				Vector3 newPos = myTransform.position + data.vel * Time.deltaTime;
				data.vel.z -= Time.deltaTime;
				myTransform.position = newPos;
			}else{
				base.Splat();
			}
		}else{
			model.enabled = false;
			if( (Time.time - startTime) > splatlife) CacheManager.Cache(gameObject);
		}

	}
}
