/*
 * Buried mine that, once Init runs, checks the shared MonsterController.liveMonsters list every
 * frame and detonates when a ground monster comes within trigger range, hurting every non-flying
 * monster inside the splash radius. Awake reads four upgrade flags keyed by id that set damage,
 * radius and two behaviours, so it must run before Init or Explode. A call to Damage also
 * detonates it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable] 
public class Mine : Building
{
	public int id;
	public float triggerRange=2;
	/// <summary>
	/// Squared trigger range, so the per-frame check compares sqrMagnitude without a square root;
	/// the default range 2 gives 4.
	/// </summary>
	private float sqrRange;	
	private Transform myTransform;
	public float splashRadius=3;
	private float currentSplashRadius;	
	public int damage=5;
    private float currentDamage;
	public GameObject explosion;
	public GameObject clusterBombs;
	public AudioClip audioClip;
	public LayerMask flyingMonster;
	protected float upgrade1;
	protected float upgrade2;
	protected float upgrade3;
	protected float upgrade4;
	
	public override void Awake()
	{
		sqrRange = triggerRange * triggerRange;
		
		// Each flag defaults to -1 and only the value 1 switches an upgrade on; keys include id,
		// so mines with different ids keep separate upgrades.
		upgrade1=MyPlayerPrefs.GetInt("turret"+id+"Upgrade1",-1);
		upgrade2=MyPlayerPrefs.GetInt("turret"+id+"Upgrade2",-1);
		upgrade3=MyPlayerPrefs.GetInt("turret"+id+"Upgrade3",-1);
		upgrade4=MyPlayerPrefs.GetInt("turret"+id+"Upgrade4",-1);
				
		// With the defaults, upgrade1 raises damage from 5 to 6 and upgrade2 raises the splash
		// radius from 3 to 4.5.
		if (upgrade1==1)
			currentDamage=damage*1.2f;
		else
			currentDamage=damage;
		
		if (upgrade2==1)
			currentSplashRadius=splashRadius*1.5f;
		else
			currentSplashRadius=splashRadius;
	
		myTransform=transform;
		flyingMonster=LayerMask.NameToLayer("FlyingMonster");
	}
	
	public override void Init()
	{
		StopCoroutine("Blinklight");
		StartCoroutine("Blinklight");
		AudioManager.Play(audioClip, transform.position);
		StartCoroutine(CheckForMonsters());
	}
	
	public virtual IEnumerator CheckForMonsters()
	{
		while (true)
		{
			for (var i=0;i<MonsterController.liveMonsters.Count;i++)
			{
				if (MonsterController.liveMonsters[i].layer==flyingMonster.value)
					continue;
				
				var dist=(myTransform.position-MonsterController.liveMonsters[i].transform.position).sqrMagnitude;
				if (dist < sqrRange)
				{
					// With upgrade4 a burrowed monster also triggers the mine; otherwise burrowed
					// monsters are ignored.
					if (upgrade4==1)
					{
						Explode();
						yield break;
					}
					else if (MonsterController.liveMonsters[i].GetComponent<Monster>().burrowed==false)
					{
						Explode();
						yield break;
					}
				}
			}
			yield return null;
		}
	}
	
	public virtual void Damage()
	{
		Explode();
	}
	
	public virtual void Explode()
	{
		// Iterates from the end so the remaining indices stay valid if damaging a monster removes
		// it from liveMonsters.
		for (var i=MonsterController.liveMonsters.Count-1;i>=0;i--)
		{
			if (MonsterController.liveMonsters[i].layer==flyingMonster.value)
				continue;
			
			var dist = (myTransform.position - MonsterController.liveMonsters[i].transform.position).magnitude;
			if (dist < currentSplashRadius)
			{
				Monster mon = MonsterController.liveMonsters[i].GetComponent<Monster>();
				if(mon) mon.Damage(currentDamage, true);
			}
		}
			
		CacheManager.Instantiate(explosion, myTransform.position, Quaternion.identity);
        // The cluster bomb carries half the mine's current damage and half its splash radius.
        if (upgrade3==1) 
        {
        	BulletData extraBomb = new BulletData();
        	extraBomb.damage=currentDamage*0.5f;
            extraBomb.splashRadius=currentSplashRadius*0.5f;
            ClusterBomb cluster = CacheManager.Instantiate(clusterBombs, myTransform.position, Quaternion.identity).GetComponent<ClusterBomb>();
            cluster.SetData(extraBomb);
        }
        
		// The mine goes back to CacheManager after the explosion and the optional cluster bomb are
		// spawned.
		CacheManager.Cache(gameObject);
	}
	
	public virtual IEnumerator Blinklight()
	{
		while (true)
		{
			buildingSprite.SetSprite("mine_blink_off");
			yield return new WaitForSeconds(0.8f);
			buildingSprite.SetSprite("mine_blink_on");
			yield return new WaitForSeconds(0.8f);
		}
	}
}
