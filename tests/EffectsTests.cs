/*
 * Builds effect and ambient-motion objects by hand and checks their timing and motion frame by
 * frame on the simulated host. Most one-shot effects are prefabs instantiated through
 * CacheManager. Pooling is checked by instantiating the same prefab again after the first object
 * has switched itself off and expecting that same object back. Level() wires a minimal camera and
 * GameController for the damage numbers and is internal, so other test classes can call it.
 */
using System;
using UnityEngine;
using Xunit;
using static Level;
using static TestLevel;

public class EffectsTests
{
    // The level's main camera (looking down) and GameController with the HUD objects it looks up.
    internal static GameController Level()
    {
        // The camera sits 20 above the origin and is rotated 90 degrees about x to look straight
        // down.
        GameObject cam = Child(null, "MainCamera");
        cam.tag = "MainCamera";
        cam.AddComponent(typeof(Camera));
        cam.transform.position = new Vector3(0, 20, 0);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        Child(cam, "HUDCamera/HUD/Anchor (UpperLeft)/Resources/Resources Text").AddComponent(typeof(tk2dTextMesh));
        Child(cam, "Unblured HUDCamera/Anchor (MiddleCenter)/Pause Screen");

        // This is the pooled DamageNumber prefab that GameController hands out, with its text
        // mesh.
        GameObject numbers = Host.Prefab("DamageNumber");
        var number = (DamageNumber)numbers.AddComponent(typeof(DamageNumber));
        number.text = (tk2dTextMesh)numbers.AddComponent(typeof(tk2dTextMesh));

        var go = new GameObject("GameController");
        go.tag = "GameController";
        // The GameController stays inactive until rangeIndicator and damageNumbers are set, so it
        // wakes with both in place.
        go.SetActive(false);
        var gc = (GameController)go.AddComponent(typeof(GameController));
        gc.rangeIndicator = new GameObject("RangeIndicator");
        gc.rangeIndicator.AddComponent(typeof(tk2dSprite));
        gc.damageNumbers = numbers;
        go.SetActive(true);
        return gc;
    }
    [Fact]
    public void DamageNumbersRiseFadeAndReturnToThePool()
    {
        Host.Reset();
        Level();
        // 0.5 damage shows as 50 at scale 0.3. A spending number shows its amount as given, 150,
        // at scale 0.6.
        DamageNumber hit = GameController.ShowDamageNumbers(0.5f, Color.red, new Vector3(3, 0, 3));
        Assert.Equal("50", hit.text.text);
        Assert.Equal(0.3f, hit.text.scale.x, 3);

        // After a second the number has risen past z 7 from its start at 3 and is about half
        // faded.
        Host.Run(1f);
        Assert.True(hit.transform.position.z > 7);
        Assert.InRange(hit.text.color.a, 0.4f, 0.6f);

        // By 2.2 s the number has switched off, so the next request, even a spending number, must
        // reuse the same object.
        Host.Run(1.2f);
        Assert.False(hit.gameObject.activeInHierarchy);
        DamageNumber spent = GameController.ShowSpendingNumbers(150, Color.yellow, Vector3.zero);
        Assert.Same(hit, spent);
        Assert.Equal("150", spent.text.text);
        Assert.Equal(0.6f, spent.text.scale.x, 3);
    }

    [Fact]
    public void OneShotEffectsPlayOnceAndReturnToThePoolUnlessSetToStay()
    {
        Host.Reset();
        // Each prefab below ends in a different way: a ParticleEffect, a PlayOnEnable with life 1,
        // one with an animator, a MonsterSmash, a Ghost, and a DestroyedBuilding with a flash.
        GameObject particle = Host.Prefab("Explosion");
        Add<ParticleEffect>(particle);
        Add<ParticleSystem>(particle);

        GameObject timed = Host.Prefab("Sparks");
        var sparks = Add<PlayOnEnable>(timed);
        sparks.life = 1;
        sparks.particles = new ParticleSystem[] { Add<ParticleSystem>(timed) };

        GameObject animated = Host.Prefab("Puff");
        var puff = Add<PlayOnEnable>(animated);
        puff.particles = new ParticleSystem[0];
        puff.anim = Add<tk2dSpriteAnimator>(animated);

        GameObject smash = Host.Prefab("Smash");
        var sm = Add<MonsterSmash>(smash);
        sm.dust = Add<ParticleSystem>(smash);
        sm.groundCrack = Add<tk2dSprite>(smash);
        sm.shockWave = Add<tk2dSpriteAnimator>(smash);

        GameObject ghost = Host.Prefab("Ghost");
        Add<Ghost>(ghost);
        Add<tk2dSprite>(ghost);
        Add<tk2dSpriteAnimator>(ghost);

        GameObject ruin = Host.Prefab("Ruin");
        var db = Add<DestroyedBuilding>(ruin);
        db.sprite = Add<tk2dSprite>(ruin);
        db.smoke = Add<ParticleSystem>(ruin);
        // The flash child starts at zero scale; the ruin is expected to grow it and then shrink it
        // back to 0.
        db.flash = Host.Prefab("Flash").transform;
        db.flash.parent = ruin.transform;
        db.flash.localScale = Vector3.zero;

        GameObject lasting = Host.Prefab("Fire");
        // Fire has a PlayOnEnable with no life set and Rubble has dontFade, and both must still be
        // active after 4.8 s.
        Add<PlayOnEnable>(lasting).particles = new ParticleSystem[0];

        GameObject rubble = Host.Prefab("Rubble");
        var keep = Add<DestroyedBuilding>(rubble);
        keep.sprite = Add<tk2dSprite>(rubble);
        keep.smoke = Add<ParticleSystem>(rubble);
        keep.dontFade = true;

        GameObject[] once = { particle, timed, animated, smash, ghost, ruin };
        GameObject[] stay = { lasting, rubble };
        // Every effect is made through CacheManager.Instantiate, so spent objects go back to its
        // pool.
        GameObject[] made = Array.ConvertAll(once, p => CacheManager.Instantiate(p, Vector3.zero, Quaternion.identity));
        GameObject[] kept = Array.ConvertAll(stay, p => CacheManager.Instantiate(p, Vector3.zero, Quaternion.identity));
        Assert.True(made[0].GetComponent<ParticleSystem>().isPlaying);

        Host.Run(0.3f);
        // At 0.3 s the ruin's flash has grown and its smoke is emitting; at 4.8 s the smoke is off
        // and the flash is back at 0.
        Assert.True(made[5].transform.Find("Flash").localScale.x > 0);
        Assert.True(made[5].GetComponent<ParticleSystem>().enableEmission);
        Host.Run(4.5f);
        Assert.All(made, go => Assert.False(go.activeInHierarchy));
        Assert.All(kept, go => Assert.True(go.activeInHierarchy));
        Assert.False(made[5].GetComponent<ParticleSystem>().enableEmission);
        Assert.Equal(0f, made[5].transform.Find("Flash").localScale.x);
        // The ghost ends between z 2.8 and 3, having moved up from 0.
        Assert.InRange(made[4].transform.position.z, 2.8f, 3f);

        for (int i = 0; i < once.Length; i++)
        {
            // Instantiating each one-shot prefab again must return the same object, active again.
            Assert.Same(made[i], CacheManager.Instantiate(once[i], Vector3.one, Quaternion.identity));
            Assert.True(made[i].activeInHierarchy);
        }
    }

    [Fact]
    public void AnimationsThatEndSwitchTheirObjectOffAndTheSpaceLaserPlaysAllItsParts()
    {
        Host.Reset();
        var go = new GameObject("Splash");
        Add<DisableOnAnimComplete>(go).anim = Add<tk2dSpriteAnimator>(go);
        // DisableOnAnimComplete must switch the object off within two frames of Play.
        go.SendMessage("Play");
        Host.Step();
        Host.Step();
        Assert.False(go.activeInHierarchy);

        GameObject laser = Host.Prefab("SpaceLaser");
        var sl = Add<SpaceLaserEffect>(laser);
        sl.cluster = Add<ParticleSystem>(laser);
        sl.smoke = Add<ParticleSystem>(laser);
        sl.laser = Add<Animator>(laser);
        sl.laserInner = Add<Animator>(laser);
        sl.shockWave = Add<tk2dSpriteAnimator>(laser);
        // Once instantiated, the laser must have both particle systems playing and a shockwave
        // clip set.
        var fired = (SpaceLaserEffect)CacheManager.Instantiate(laser, Vector3.zero, Quaternion.identity).GetComponent(typeof(SpaceLaserEffect));
        Assert.True(fired.cluster.isPlaying && fired.smoke.isPlaying);
        Assert.NotNull(fired.shockWave.CurrentClip);
    }

    [Fact]
    public void DestructableObjectsBreakIntoTheirParticles()
    {
        Host.Reset();
        GameObject debris = Host.Prefab("Debris");
        var crate = new GameObject("Crate");
        crate.transform.position = new Vector3(4, 0, 2);
        Add<DestructableObject>(crate).particles = debris;

        crate.GetComponent<DestructableObject>().Damage();
        Host.Step();
        // A destroyed UnityEngine.Object compares false, so the crate is gone one frame after
        // Damage, and the debris prefab appears at its position.
        Assert.False(crate);
        Assert.Equal(new Vector3(4, 0, 2), GameObject.Find("Debris").transform.position);
    }

    [Fact]
    public void AmbientMotionRunsByItselfEveryFrame()
    {
        Host.Reset();
        var spin = Add<SpriteSpin>(new GameObject("Spin"));
        // The expected y is 30 * 50 * 0.02 = 30 degrees, checked to whole degrees.
        spin.speed = new Vector3(0, 50, 0);
        var fwd = new GameObject("Rocket");
        fwd.transform.rotation = Quaternion.Euler(0, 90, 0);
        // Turned 90 degrees about y, a forward speed of 2 on z moves the rocket along x: 1 unit in
        // 0.5 s.
        Add<MoveForwards>(fwd).speed = new Vector3(0, 0, 2);
        var fixedRot = new GameObject("Crater");
        fixedRot.transform.parent = fwd.transform;
        // The crater under the turned rocket must keep a world rotation of (90, 0, 0).
        Add<FixedRotation>(fixedRot);
        var bob = Add<VerticalBob>(new GameObject("Bob"));
        var wobble = Add<IconWobble>(new GameObject("Icon"));
        var arrow = new GameObject("Arrow");
        arrow.transform.localPosition = new Vector3(0, 5, 0);
        Add<ArrowBounce>(arrow);
        var pulse = new GameObject("Pulse");
        Add<tk2dSprite>(pulse);
        Add<PulseColour>(pulse);
        var flicker = new GameObject("Light");
        Add<tk2dSprite>(flicker);
        Add<Flicker>(flicker);
        var grow = new GameObject("Ring");
        Add<tk2dSprite>(grow).scale = new Vector3(2, 2, 2);
        // With fadeOut, alpha must equal 1 - scale / 2, so it reaches 0 at the full scale of 2.
        Add<GrowSprite>(grow).fadeOut = true;

        var walker = new GameObject("Walker");
        Add<Rigidbody>(walker).velocity = new Vector3(0, 0, 1);
        var shadow = new GameObject("Body");
        shadow.transform.parent = walker.transform;
        // The shadow's y is expected to be 1000 minus its z, which follows the moving walker.
        Add<SpriteDepth>(shadow);
        var still = new GameObject("House");
        var roof = new GameObject("Roof");
        roof.transform.parent = still.transform;
        roof.transform.position = new Vector3(0, 0, 7);
        // The roof is inactive while its offset is set, so when it wakes its y is 1000 - 7 + 2 =
        // 995.
        roof.SetActive(false);
        Add<SpriteDepth>(roof).offset = 2;
        roof.SetActive(true);

        Host.Run(0.5f);
        float t = Time.time;
        Assert.Equal(30 * 50 * 0.02f, spin.transform.eulerAngles.y, 0);
        Assert.Equal(1f, fwd.transform.position.x, 1);
        Assert.Equal(new Vector3(90, 0, 0), fixedRot.transform.eulerAngles);
        // Bob, wobble, arrow and pulse follow sines of Time.time: bob sin(2t) on z, wobble 0.5
        // sin(4t) on x, arrow 5 + |sin(3t)| on y, and pulse red 0.5 sin(4t) + 0.5.
        Assert.Equal(Mathf.Sin(t * 2), bob.transform.localPosition.z, 3);
        Assert.Equal(Mathf.Sin(t * 4) * 0.5f, wobble.transform.localPosition.x, 3);
        Assert.Equal(5 + Mathf.Abs(Mathf.Sin(t * 3)), arrow.transform.localPosition.y, 3);
        Assert.Equal(Mathf.Sin(t * 4) * 0.5f + 0.5f, pulse.GetComponent<tk2dSprite>().color.r, 3);
        Assert.InRange(flicker.GetComponent<tk2dSprite>().color.a, 0.4f, 0.6f);
        tk2dSprite ring = grow.GetComponent<tk2dSprite>();
        Assert.InRange(ring.scale.x, 0f, 2f);
        Assert.Equal(1 - ring.scale.x / 2, ring.color.a, 3);
        Assert.Equal(1000 - walker.transform.position.z, shadow.transform.position.y, 2);
        Assert.Equal(1000 - 7 + 2, roof.transform.position.y);
    }

    [Fact]
    public void BirdsAndCloudsCrossTheMapAndComeBackAtItsRightEdge()
    {
        Host.Reset();
        var map = new GameObject("TileMap");
        // The 10 x 10 map has tiles of 3.2 units and its origin at -1.6, so tile 9 is centred at
        // 28.8.
        map.transform.position = new Vector3(-1.6f, 0, -1.6f);
        map.transform.rotation = Quaternion.Euler(90, 0, 0);
        map.transform.localScale = new Vector3(3.2f, 3.2f, 1);
        var tiles = Add<tk2dTileMap>(map);
        tiles.width = 10;
        tiles.height = 10;
        tiles.Build();
        Add<GridManager>(new GameObject("GridManager")).terrainTileTypes = new TerrainType[1];

        var flock = new GameObject("Birds");
        var birds = Add<Birds>(flock);
        birds.birds = new tk2dSpriteAnimator[] { Add<tk2dSpriteAnimator>(new GameObject("Bird")) };
        var cloud = new GameObject("Cloud");
        Add<tk2dSprite>(cloud);
        Add<Cloud>(cloud);

        // After one frame both the birds and the cloud start between x 28.8 and 40, then drift
        // left by 0.4 to 2.1 units in a second.
        Host.Step();
        foreach (GameObject go in new[] { flock, cloud })
        {
            float x = go.transform.position.x;
            Assert.InRange(x, 28.8f, 40f);
            Host.Run(1f);
            Assert.InRange(x - go.transform.position.x, 0.4f, 2.1f);
            // Placed left of the map at -10.5, each must reappear on the right side within one
            // frame.
            go.transform.position = new Vector3(-10.5f, 0, 5);
            Host.Step();
            Assert.InRange(go.transform.position.x, 28.8f, 40f);
        }
    }
}
