/*
 * Plays one mega beam shot in timed phases: a two-second charge with a growing glow, a single
 * sphere sweep that hits every collider along the beam once, a second of visible beam, and a fade,
 * after which the object returns to the pool. SetData stores the shot data and starts Play. During
 * the visible second, optional flames and explosions spawn along a point moving down the beam. Hit
 * deals the damage, staggers monsters, destroys destructables and can add a splash explosion.
 */
using System.Collections;
using UnityEngine;

public class MegaLaserBeam : Bullet
{
    /// <summary>
    /// The returned enumerator is empty, so the caller's StartCoroutine finishes at once while Play
    /// runs as a separate coroutine.
    /// </summary>
    public override IEnumerator SetData (BulletData data)
    {
        this.data = data;
        StartCoroutine(Play());
        return new object[0].GetEnumerator();
    }
    
    public Transform glow;
    public GameObject lineRend;
    public ParticleSystem particles1;
    public ParticleSystem particles2;
    public ParticleSystem particles3;
    public ParticleSystem chargingParticles;
    public GameObject hitWave;
    public GameObject flames;
    public GameObject explosions;
    public bool doFlames;
    public bool doExplosions;
    
    public virtual IEnumerator Play ()
    {
        Vector3 dir = transform.forward;
        dir.y = 0;
        // Forward is flattened so the beam and the sweep stay horizontal.
        transform.forward = dir;

        AudioManager.Play(audioClip);

        glow.localScale = Vector3.zero;
        lineRend.SetActive(false);
        particles1.enableEmission = false;
        particles2.enableEmission = false;
        particles3.enableEmission = false;
        chargingParticles.enableEmission = true;
        float startTime = Time.time;
        while(Time.time - startTime < 2)
        {
            // The glow grows 5 per second, reaching about 10 after the two-second charge.
            glow.localScale = glow.localScale + (Vector3.one * Time.deltaTime * 5);
            yield return null;
        }
        // The sweep starts 3 units behind the origin with radius 3 and reaches 50 units, so damage
        // lands once, at the moment of firing, on everything it touches.
        RaycastHit[] hits = Physics.SphereCastAll(transform.position - transform.forward * 3f, 3, transform.forward, 50, layerMask);
        for(int i = 0; i < hits.Length; i++)
        {
            CacheManager.Instantiate(hitWave, hits[i].point, transform.rotation);
            Hit(hits[i].collider);
        }
        particles1.enableEmission = true;
        particles2.enableEmission = true;
        particles3.enableEmission = true;
        chargingParticles.enableEmission = false;
        lineRend.SetActive(true);
        float fireTime = Time.time;
        float width;
        while(Time.time - fireTime < 1)
        {
            // The glow pulses between 14 and 16 while the beam is held.
            glow.localScale = Vector3.one * (15 + Mathf.Sin(Time.time * 50));
            width = 1 + Mathf.Sin(Time.time * 80) * 0.1f;
            Vector3 lineScale = lineRend.transform.localScale;
            lineScale.x = width;
            lineRend.transform.localScale = lineScale;

            if(Time.frameCount % 10 == 0 && Time.timeScale > 0)
            {
                // The spawn point moves 50 units per second, so over the one-second beam it covers
                // the 50-unit sweep length, jittered within 3 units and placed at ground height.
                Vector3 pos = transform.position + transform.forward * 50 * (Time.time - fireTime) + Random.insideUnitSphere * 3;
                pos.y = 0;
                if(doFlames && flames)
                    CacheManager.Instantiate(flames, pos, Quaternion.identity);
                if(doExplosions && explosions)
                    CacheManager.Instantiate(explosions, pos, Quaternion.identity).SendMessage("SetData", data);
            }
            yield return null;
        }
        particles1.enableEmission = false;
        particles2.enableEmission = false;
        particles3.enableEmission = false;
        // The fade runs width from 1 to 0 over about one second, with the glow scaled between 24
        // and 26 times width.
        width = 1;
        while(width > 0)
        {
            glow.localScale = Vector3.one * (25 + Mathf.Sin(Time.time * 50)) * width;
            width -= Time.deltaTime;
            Vector3 lineScale = lineRend.transform.localScale;
            lineScale.x = width;
            lineRend.transform.localScale = lineScale;
            yield return null;
        }
        lineRend.SetActive(false);
        glow.localScale = Vector3.zero;
        // The object stays out of the pool for a further 1.1 seconds after the beam vanishes.
        yield return new WaitForSeconds(1.1f);
        CacheManager.Cache(gameObject);
    }
    
    public override void Hit (Collider col)
    {
        // With a splash radius, an explosions instance at the collider deals a fixed 10 explosive
        // damage and carries over the beam's fire, slow and armour effects.
        if(data.splashRadius > 0)
        {
            GameObject splashObj = CacheManager.Instantiate(explosions, col.transform.position, Quaternion.identity);
            SplashDamage splash = (SplashDamage)splashObj.GetComponent(typeof(SplashDamage));
            if(splash)
            {
                BulletData splashData = new BulletData();
                splashData.damage = 10;
                splashData.splashRadius = data.splashRadius;
                splashData.fireDPS = data.fireDPS;
                splashData.fireDuration = data.fireDuration;
                splashData.slowAmount = data.slowAmount;
                splashData.slowDuration = data.slowDuration;
                splashData.armourPiercing = data.armourPiercing;
                splashData.armourReduction = data.armourReduction;
                splashData.damageType = TurretData.DamageType.Explosive;
                splash.SetData(splashData);
            }
        }
        
        Monster monsterComp = (Monster)col.GetComponent(typeof(Monster));
        if(monsterComp)
        {
            // Monsters take the full beam data and a stagger of 100; other colliders are destroyed
            // only if they have a DestructableObject.
            monsterComp.Damage(data);
            monsterComp.Stagger(100);
        }
        else
        {
            DestructableObject destructable = (DestructableObject)col.GetComponent(typeof(DestructableObject));
            if(destructable)
            {
                destructable.Kill();
            }
        }
    }
}
