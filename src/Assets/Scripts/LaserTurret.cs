/*
 * Runs a continuous beam turret that charges for a second and then holds a flat, ground-level beam
 * on its target. Attack checks the target, clears it when it is invalid, and turns the pivot
 * toward it. ReloadLoop refills barrelAmmo once it has stayed at zero for reloadTime. Update calls
 * Fire every frame the game is not paused, and Fire hands each beam hit to LaserHit, which damages
 * per frame and can bounce a second beam off a heavily armoured monster. Attack writes
 * flatMuzzlePos and flatMuzzleDir, and Fire and LaserHit read them, so the beam uses the aim from
 * the last Attack call.
 */
using System.Collections;
using UnityEngine;

public class LaserTurret : Turret3D
{
    public LineRenderer lineRend1;
    public LineRenderer lineRend2;
    public Transform glow;
    public ParticleSystem hitParticles1;
    public ParticleSystem hitParticles2;
    public LayerMask laserHitLayer;
    private float angle;
    public float laserLength = 30f;
    private float fireTimer;
    private Vector3 flatMuzzlePos;
    private Vector3 flatMuzzleDir;
    public GameObject flame;
    private Monster targetMonster;
    public AudioSource laserSound;
    
    /// <summary>
    /// While timeScale is zero, Fire is skipped and the beam visuals keep their last state, but the
    /// sound is stopped.
    /// </summary>
    public virtual void Update ()
    {
        if (Time.timeScale > 0)
        {
            Fire();
        }
        else
        {
            if(laserSound)
                laserSound.Stop();
        }
    }
    
    /// <summary>
    /// Returns an empty enumerator, so the checks and the turning all run at once when this is
    /// called.
    /// </summary>
    public override IEnumerator Attack ()
    {
        if(target)
        {
            // A target is kept until it is more than range + 1 units away.
            if(Vector3.Distance(transform.position, target.transform.position) > range + 1)
            {
                target = null;
                // Setting barrelAmmo to 0 ends the current burst: Fire goes to its idle branch and
                // ReloadLoop starts counting reload time.
                barrelAmmo = 0;
            }
            else
            {
                targetMonster = (Monster)target.GetComponent(typeof(Monster));
                if(!target.activeInHierarchy)
                {
                    target = null;
                    barrelAmmo = 0;
                }
                else if(targetMonster.burrowed)
                {
                    target = null;
                    barrelAmmo = 0;
                }
                else if(!targetMonster.isAlive)
                {
                    target = null;
                    barrelAmmo = 0;
                }
            }
        }
        if(target)
        {
            // Muzzle position and direction are flattened to y = 0, so aiming and the beam work on
            // the horizontal plane.
            flatMuzzlePos = muzzlePoints[0].position;
            flatMuzzlePos.y = 0;
            flatMuzzleDir = muzzlePoints[0].forward;
            flatMuzzleDir.y = 0;
			
            Vector3 targetPos = new Vector3();
            if(target.GetComponent<Collider>())
                targetPos = target.GetComponent<Collider>().bounds.center;
            else
                targetPos = target.transform.position;
            targetPos.y = 0;
			
            Vector3 forward = flatMuzzleDir;
            // right is the horizontal vector to the turret's right, and the sign of vel·right
            // picks which way to turn.
            Vector3 right = Vector3.Cross(Vector3.up, forward);
            Vector3 vel = targetPos - flatMuzzlePos;
            angle = Vector3.Angle(vel, forward);
			
            float side = Vector3.Dot(vel, right) <= 0 ? -1 : 1;
            float hAngle = side * angle;
            // Turn rate is ten times the angle error, capped at turnSpeed per second: 3° off gives
            // 30°/s, while 20° off with turnSpeed 90 gives 200, clamped to 90.
            turretPivot.Rotate(Vector3.forward * Mathf.Clamp(hAngle * 10, -turnSpeed, turnSpeed) * Time.deltaTime);
        }
		
        // Empty enumerator, so nothing is left to run as a coroutine.
        return new object[0].GetEnumerator();
    }

    /// <summary>
    /// fireTimer counts up from the start of a burst: the first second is a charge phase with
    /// growing glow and sound, and after that the beam is drawn and raycast each frame until
    /// barrelAmmo is cleared.
    /// </summary>
    public virtual void Fire ()
    {
        if (barrelAmmo > 0 && target && health > 0)
        {
            fireTimer += Time.deltaTime;
            // barrelAmmo works as seconds of beam after the one-second charge: with barrelAmmo 5
            // the burst ends once fireTimer passes 6, and the next frame takes the idle branch.
            if(fireTimer > barrelAmmo + 1)
                barrelAmmo = 0;
            if(!targetMonster)
                targetMonster = (Monster)target.GetComponent(typeof(Monster));
            // A target that dies during the charge cancels the burst before any beam is drawn.
            if(!targetMonster.isAlive && fireTimer < 1)
                barrelAmmo = 0;
            if(fireTimer < 1)
            {
                // The glow grows linearly to 4.45 at fireTimer = 1, the same size the firing phase
                // pulses around.
                glow.localScale = new Vector3(fireTimer * 4.45f, fireTimer * 4.45f, fireTimer * 4.45f);
                glow.transform.position = flatMuzzlePos + Vector3.up;
                if(laserSound)
                {
                    if(!laserSound.isPlaying)
                        laserSound.Play();
                    laserSound.pitch = 0.5f;
                    // Volume follows fireTimer, fading in from 0 to 1 over the charge.
                    laserSound.volume = fireTimer;
                }
            }
            else
            {
                if(laserSound)
                {
                    if(!laserSound.isPlaying)
                        laserSound.Play();
                    laserSound.volume = 1;
                    // Pitch rises with firing time: 0.5 up to 1 s, 1.5 at 3 s, and capped at 3
                    // from 6 s.
                    laserSound.pitch = Mathf.Clamp(fireTimer * 0.5f, 0.5f, 3);
                }
                lineRend1.enabled = true;
                // Width flickers between 0.2 and 0.4.
                float width = 0.3f + Mathf.Sin(Time.time * 60) * 0.1f;

                lineRend1.SetWidth(width, width);
                lineRend2.SetWidth(width, width);
                
                // adjust the line renderer to the new position
                lineRend1.transform.position = flatMuzzlePos + Vector3.up;
                // End points below are given as (0, 0, distance), along this forward axis.
                lineRend1.transform.forward = flatMuzzleDir;
                
                glow.localScale = new Vector3(4.45f, 4.45f, 4.45f) * (1 + Mathf.Sin(Time.time * 20) * 0.25f);
                glow.transform.position = flatMuzzlePos + Vector3.up;
				
                RaycastHit hit = new RaycastHit();
                // The downward ray from 10 units above the muzzle catches a collider sitting on
                // the muzzle point, which the forward ray, starting inside it, would not report.
                if( Physics.Raycast(flatMuzzlePos + new Vector3(0, 10, 0), Vector3.down, out hit, 10, laserHitLayer))
                {
                    LaserHit(hit);
                }
                else if( Physics.Raycast(flatMuzzlePos, flatMuzzleDir, out hit, laserLength, laserHitLayer))
                {
                    LaserHit(hit);
                }
                // Shoot in the direction the muzzlePoint is facing till max length
                else
                {
                    // Nothing was hit, so the beam runs its full laserLength with impact particles
                    // at the tip and no bounce.
                    lineRend1.SetPosition(1, new Vector3(0, 0, laserLength));
                    lineRend2.enabled = false;
                    hitParticles1.enableEmission = true;
                    Vector3 particlePos = hitParticles1.transform.localPosition;
                    particlePos.z = laserLength;
                    hitParticles1.transform.localPosition = particlePos;
                    hitParticles2.enableEmission = false;
                }
            }
        }
        else
        {
            lineRend1.enabled = false;
            lineRend2.enabled = false;
            glow.localScale = Vector3.zero;
            hitParticles1.enableEmission = false;
            hitParticles2.enableEmission = false;
            // Resetting fireTimer makes every new burst start with the full charge phase.
            fireTimer = 0;
            if(laserSound)
            {
                // Sound fades out over half a second while pitch drops 6 per second to no lower
                // than 0.5, and playback stops at zero volume.
                laserSound.volume = Mathf.Clamp01(laserSound.volume - Time.deltaTime * 2);
                laserSound.pitch = Mathf.Clamp(laserSound.pitch - Time.deltaTime * 6, 0.5f, 3);
                if(laserSound.volume <= 0)
                    laserSound.Stop();
            }
        }
    }

    /// <summary>
    /// Ends the main beam at the hit, applies damage for this frame, and on monsters whose armour
    /// outweighs the frame's damage draws a reflected second beam.
    /// </summary>
    public virtual void LaserHit(RaycastHit hit)
    {
        lineRend1.SetPosition(1, new Vector3(0, 0, hit.distance));
        Vector3 particlePos1 = hitParticles1.transform.localPosition;
        particlePos1.z = hit.distance;
        hitParticles1.transform.localPosition = particlePos1;
        hitParticles1.enableEmission = true;

        // With upgrade4, a flame spawns at the impact point every 10th frame.
        if(upgrade4 == 1 && Time.frameCount % 10 == 0)
            CacheManager.Instantiate(flame, hitParticles1.transform.position, Quaternion.identity);

        // Damage is scaled by deltaTime so it is applied per second: damage 20 at 60 fps gives
        // about 0.33 per frame.
        BulletData data = new BulletData(hit.collider.gameObject, flatMuzzleDir, damage * Time.deltaTime, fireDPS, fireDuration, slowAmount, slowDuration, armourPiercing, armourReduction, targetsPunchThrough, TurretData.DamageType.Laser);
        Monster monsterComp = (Monster)hit.collider.GetComponent(typeof(Monster));
        if(monsterComp)
        {
            monsterComp.Damage(data);
            // The beam bounces when armour minus piercing exceeds this frame's damage: armour 5,
            // piercing 2 and 0.33 per frame gives 3 > 0.33, so it reflects.
            if(monsterComp.armour - data.armourPiercing > data.damage)
            {
                // The reflection uses only the horizontal part of the surface normal and of the
                // result, so the bounced beam stays flat.
                Vector3 dir = muzzlePoints[0].forward;
                Vector3 normal = hit.normal;
                normal.y = 0;
                Vector3 vel = Vector3.Reflect(dir, normal);
                vel.y = 0;

                // The bounce reaches half the unused length: laserLength 30 and a hit at 10 give
                // 10.
                float remainingDistance = (laserLength - hit.distance) * 0.5f;
                lineRend2.enabled = true;
                lineRend2.transform.position = hit.point;
                lineRend2.transform.forward = vel;
                RaycastHit hit2 = new RaycastHit();
                if( Physics.Raycast(hit.point, vel, out hit2, remainingDistance, laserHitLayer))
                {
                    // A monster struck by the bounce takes the same per-frame data as the first
                    // target.
                    monsterComp = (Monster)hit2.collider.GetComponent(typeof(Monster));
                    if(monsterComp)
                        monsterComp.Damage(data);
                    lineRend2.SetPosition(1, new Vector3(0, 0, hit2.distance));
                    Vector3 particlePos2 = hitParticles2.transform.localPosition;
                    particlePos2.z = hit2.distance;
                    hitParticles2.transform.localPosition = particlePos2;
                    hitParticles2.enableEmission = true;

                    // The bounce impact spawns flames twice as often, every 5th frame.
                    if(upgrade4 == 1 && Time.frameCount % 5 == 0)
                        CacheManager.Instantiate(flame, hitParticles2.transform.position, Quaternion.identity);
                }
                else
                {
                    // A bounce that hits nothing runs its full remaining distance.
                    lineRend2.SetPosition(1, new Vector3(0, 0, remainingDistance));
                    Vector3 particlePos2 = hitParticles2.transform.localPosition;
                    particlePos2.z = remainingDistance;
                    hitParticles2.transform.localPosition = particlePos2;
                    hitParticles2.enableEmission = true;
                }
            }
            else
            {
                lineRend2.enabled = false;
                hitParticles2.enableEmission = false;
            }
        }
        else
        {
            // Do general collider check for destroyable objects (like doors)
            DestructableObject destructable = (DestructableObject)hit.collider.GetComponent(typeof(DestructableObject));
            if(destructable)
            {
                destructable.Kill();
            }
            lineRend2.enabled = false;
        }
    }
    
    /// <summary>
    /// Each frame, while barrelAmmo is 0, this adds to barrelReloadTime and refills barrelAmmo to
    /// clipSize once reloadTime is exceeded; it never decrements ammo itself.
    /// </summary>
    public override IEnumerator ReloadLoop ()
    {
        while(true)
        {
            // Yielding first means one check per frame, starting on the frame after the loop
            // starts.
            yield return null;
            if(barrelAmmo <= 0)
            {
                barrelReloadTime += Time.deltaTime;
                if(barrelReloadTime > reloadTime)
                {
                    barrelAmmo = clipSize;
                    barrelReloadTime = 0;
                }
            }
        }
    }
    
    public override void Sell ()
    {
        // Removing the turret changes the path maps, so each of these four is rebuilt.
        GridManager.RegenerateMap((int)AIPathType.AvoidTurrets);
        GridManager.RegenerateMap((int)AIPathType.NearestTurret);
        GridManager.RegenerateMap((int)AIPathType.NearestBuilding);
        GridManager.RegenerateMap((int)AIPathType.NearestHarvester);
        Camera.main.BroadcastMessage("HideAutoFillPrompt");

        AudioManager.Play(sellSound);
        
        // Refund is 75% of cost scaled by remaining health: cost 200 at full health gives 150,
        // paid as 150 / 25 = 6 crystals, with any remainder truncated.
        float refund = TurretManager.turretData[id].cost * (health / maxHealth) * 0.75f;
        
        PickupController.SpawnCrystals((int)(refund / 25), transform.position);
        
        HideRangeIndicator();
        
        TurretManager.turretTotals[id]--;
        
        // Visuals and fireTimer are reset before pooling, so a reused instance starts idle.
        lineRend1.enabled = false;
        lineRend2.enabled = false;
        glow.localScale = Vector3.zero;
        hitParticles1.enableEmission = false;
        hitParticles2.enableEmission = false;
        fireTimer = 0;
        StopAllCoroutines();
        CacheManager.Cache(gameObject);
    }
    
    /// <summary>
    /// Same teardown as Sell, but spawns the destroyed effect if set, tells slottingMenu, gives no
    /// refund and stops the sound.
    /// </summary>
    public override void Kill ()
    {
        if(destroyed)
            CacheManager.Instantiate(destroyed, transform.position, Quaternion.identity);
        
        GridManager.RegenerateMap((int)AIPathType.AvoidTurrets);
        GridManager.RegenerateMap((int)AIPathType.NearestTurret);
        GridManager.RegenerateMap((int)AIPathType.NearestBuilding);
        GridManager.RegenerateMap((int)AIPathType.NearestHarvester);
        
        slottingMenu.Destroyed();
        
        HideRangeIndicator();
        
        TurretManager.turretTotals[id]--;
        
        lineRend1.enabled = false;
        lineRend2.enabled = false;
        glow.localScale = Vector3.zero;
        hitParticles1.enableEmission = false;
        hitParticles2.enableEmission = false;
        fireTimer = 0;
        if(laserSound)
            laserSound.Stop();
        StopAllCoroutines();
        CacheManager.Cache(gameObject);
    }
}
