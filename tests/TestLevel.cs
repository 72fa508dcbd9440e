// The builders that only the tests use, beside the example's Level (whose pieces they are made of): the other
// turret kinds, their shots, the build menus, the special buildings, crystal nodes and generators; and the plain
// objects that many tests make.
using System;
using UnityEngine;
using static Level;

/// <summary>
/// The test-only builders share Level's helpers through the static import, so Part, Get, Add, Mask
/// and Particles below are Level's.
/// </summary>
public static class TestLevel
{
    // "Turrets/<Name>" of the other turret kinds (class T): Level's turret, with what the kind adds. A Turret3D's
    // pivot turns about its own z, which points up; a DirectionalTurret's pivot is turned while placing it.
    public static T Turret<T>(string name, int muzzles, GameObject shot) where T : Turret
    {
        // Level builds the common turret; each block below adds only the fields its own kind
        // reads.
        T turret = Level.Turret<T>(name, muzzles, shot);
        GameObject go = turret.gameObject;
        // The pivot sits under the sprite of the turret Level made; the Turret3D and
        // DirectionalTurret blocks both use it.
        Transform pivot = turret.spriteTransform.Find("Pivot");
        // These are separate ifs, not else-ifs, so a kind deriving from more than one of these
        // classes gets every matching block.
        if (turret is Turret3D turning)
        {
            turning.turretPivot = pivot;
            turning.turnSpeed = 90; // degrees a second
            turning.minRange = 3; // it holds its fire at a monster nearer than that
            // A rotation of -90 about x turns the pivot's local z from forward to up, so turning
            // about z sweeps the pivot round in the ground plane.
            pivot.localRotation = Quaternion.Euler(-90, 0, 0);
            // These set world values, not local ones: the muzzle faces +z and sits 1.5 units ahead
            // of the world origin.
            turret.muzzlePoints[0].rotation = Quaternion.identity;
            turret.muzzlePoints[0].position = Vector3.forward * 1.5f;
        }
        if (turret is DirectionalTurret directional)
        {
            directional.pivot = pivot;
            directional.rotationPrompts = Part(go, "Rotation Prompts");
            directional.rotateArrows = new[] { Get<tk2dSprite>(Part(directional.rotationPrompts, "Left", typeof(tk2dSprite))),
                Get<tk2dSprite>(Part(directional.rotationPrompts, "Right", typeof(tk2dSprite))) };
            // There are no models or renderers to swap, so these are empty arrays rather than
            // null.
            directional.models = new GameObject[0];
            directional.rends = new Renderer[0];
        }
        if (turret is LaserTurret laser)
        {
            laser.lineRend1 = Get<LineRenderer>(Part(go, "Beam", typeof(LineRenderer)));
            laser.lineRend2 = Get<LineRenderer>(Part(go, "Reflected Beam", typeof(LineRenderer)));
            laser.glow = Part(go, "Glow", typeof(Renderer)).transform;
            laser.hitParticles1 = Particles(laser.lineRend1.gameObject, "Hit");
            laser.hitParticles2 = Particles(laser.lineRend2.gameObject, "Hit");
            // The beam stops on a monster or on terrain.
            laser.laserHitLayer = Mask("Monsters", "Terrain");
            laser.flame = Flames();
            laser.laserSound = Add<AudioSource>(go);
        }
        if (turret is AcidSprayTurret spray)
        {
            spray.topJet = Particles(go, "Top Jet");
            spray.bottomJet = Particles(go, "Bottom Jet");
            spray.leftJet = Particles(go, "Left Jet");
            spray.rightJet = Particles(go, "Right Jet");
        }
        return turret;
    }

    // A turret's shot (class T): flies over the ground until it finds a monster or terrain below it, and bursts into
    // hit (an Explosion, may be null). The Mega Laser's beam charges, then fires along the ground.
    public static T Shot<T>(string name, GameObject hit) where T : Bullet
    {
        GameObject go = Host.Prefab(name);
        T shot = Add<T>(go);
        shot.layerMask = Mask("Monsters", "Terrain");
        shot.model = Get<Renderer>(Part(go, "Model", typeof(Renderer)));
        // The same explosion serves for a monster hit and any other hit; with a null hit neither
        // bursts.
        shot.monsterHit = shot.bulletHit = hit;
        if (shot is PulseLaser pulse)
        {
            pulse.hitEffect = Particles(go, "Hit");
        }
        if (shot is AcidGooBlob blob)
        {
            // The blob is a trigger, so it passes into what it hits rather than bouncing off.
            Add<SphereCollider>(go).isTrigger = true;
            blob.fireEffect = Particles(go, "Trail");
            blob.splatEffect = Particles(go, "Splat");
        }
        if (shot is AcidSpray spray)
        {
            spray.sprite = Add<tk2dSprite>(go);
        }
        if (shot is MegaLaserBeam beam)
        {
            beam.glow = Part(go, "Glow", typeof(Renderer)).transform;
            beam.lineRend = Part(go, "Beam", typeof(Renderer));
            beam.particles1 = Particles(go, "Particles 1");
            beam.particles2 = Particles(go, "Particles 2");
            beam.particles3 = Particles(go, "Particles 3");
            beam.chargingParticles = Particles(go, "Charging");
            beam.hitWave = Effect("Hit Wave", 1);
            beam.flames = Flames();
            beam.explosions = Explosion("Beam Explosion");
        }
        return shot;
    }

    // An explosion that hurts every monster within the shot's splash radius (SplashDamage); a Blob Gun's also leaves
    // goo behind (BlobGunGoo).
    public static GameObject Explosion(string name, bool goo = false)
    {
        GameObject go = Host.Prefab(name);
        SplashDamage splash = Add<SplashDamage>(go);
        splash.particles = Add<ParticleSystem>(go);
        // The splash only finds colliders on the Destructable layer.
        splash.hitMask = Mask("Destructable");
        if (goo)
        {
            BlobGunGoo blob = Add<BlobGunGoo>(go);
            // The goo reuses the splash's particle system instead of having one of its own.
            blob.particle = splash.particles;
            blob.coll = Add<SphereCollider>(go);
            // The goo's collider starts disabled.
            blob.coll.enabled = false;
        }
        return go;
    }

    // Fire left on the ground (a trigger), burning the monsters in it.
    public static GameObject Flames()
    {
        GameObject go = Host.Prefab("Ground Fire");
        Add<SphereCollider>(go).isTrigger = true;
        Flames flames = Add<Flames>(go);
        flames.particle = Add<ParticleSystem>(go);
        flames.hitLayer = Mask("Monsters");
        return go;
    }

    // A bomb of T (QuadCannonCluster: a Quad Cannon shell's cluster; ClusterBomb: a Mine's) throwing n bomblets that
    // each burst into the explosion.
    public static GameObject Cluster<T>(int n, GameObject explosion) where T : MonoBehaviour
    {
        // The prefab is named after the type, so a test can find a live bomb with
        // GameObject.Find("QuadCannonCluster").
        GameObject go = Host.Prefab(typeof(T).Name);
        var bomblets = new Transform[n];
        // With n of 0 the bomb gets an empty bomblet array.
        for (int i = 0; i < n; i++)
        {
            bomblets[i] = Part(go, "Bomblet " + i, typeof(Renderer)).transform;
            // Each bomblet starts hidden.
            bomblets[i].gameObject.SetActive(false);
        }
        T bomb = Add<T>(go);
        // Only these two types get the bomblets and explosion; any other T is returned with them
        // unassigned.
        if (bomb is QuadCannonCluster cluster)
        {
            cluster.clusters = bomblets;
            cluster.explosion = explosion;
        }
        if (bomb is ClusterBomb mine)
        {
            mine.clusters = bomblets;
            mine.explosion = explosion;
        }
        return go;
    }

    // The mouse build bar on the HUD (lower left): five category tabs (BuildMenuController) and the first tab's panel
    // (a BuildMenuGroup, hidden until its tab shows it) with a button for each turret id and the name and cost texts.
    public static BuildMenuGroup BuildBar(params int[] ids)
    {
        // This needs the main camera with its HUDCamera/HUD child already built, because a failed
        // Find gives null and .gameObject then throws.
        GameObject anchor = Part(UnityEngine.Camera.main.transform.Find("HUDCamera/HUD").gameObject, "Anchor (LowerLeft)");
        // The anchor stays inactive while it is wired. Unity does not wake components under an
        // inactive object, so they wake at the end with every field already set.
        anchor.SetActive(false);
        GameObject go = Part(anchor, "Build Menu Controller", typeof(tk2dUIToggleButtonGroup));
        BuildMenuController bar = Add<BuildMenuController>(go);
        // There are always five tabs, whatever ids are passed.
        tk2dUIItem[] tabs = new tk2dUIItem[5];
        for (int i = 0; i < tabs.Length; i++)
        {
            tabs[i] = Get<tk2dUIItem>(Part(go, "Tab " + i, typeof(tk2dUIItem)));
            tabs[i].isHoverEnabled = true;
        }
        bar.menuItem1 = tabs[0];
        bar.menuItem2 = tabs[1];
        bar.menuItem3 = tabs[2];
        bar.menuItem4 = tabs[3];
        bar.menuItem5 = tabs[4];
        GameObject panel = Part(go, "Panel 0");
        // The panel is switched off on its own account, so it stays hidden after the anchor is
        // activated again.
        panel.SetActive(false);
        BuildMenuGroup group = Add<BuildMenuGroup>(panel);
        group.nameText = Get<tk2dTextMesh>(Part(panel, "Name", typeof(tk2dTextMesh)));
        group.costText = Get<tk2dTextMesh>(Part(panel, "Cost", typeof(tk2dTextMesh)));
        foreach (int id in ids)
        {
            // Each button is named by its id; a repeated id gives two buttons with the same name.
            GameObject button = Part(panel, "Turret " + id, typeof(tk2dSprite), typeof(tk2dUIItem));
            Get<tk2dUIItem>(button).isHoverEnabled = true;
            BuildMenuItem item = Add<BuildMenuItem>(button);
            item.id = id;
            item.selector = Part(button, "Selector");
            item.shortcutKey = Get<tk2dTextMesh>(Part(button, "Key", typeof(tk2dTextMesh)));
        }
        anchor.SetActive(true);
        return group;
    }

    // The pad's radial quick menu (blurring the main camera behind it): a ring of category icons (a mouse click on one
    // picks it), each with its group of turret buttons on the lower ring (hidden until it is picked); categories[c]
    // holds the turret ids of category c.
    public static QuickMenuBase QuickMenu(params int[][] categories)
    {
        // Only five names exist, so more than five categories runs past this array and throws.
        string[] names = { "Cannon", "Utilities", "Laser", "Acid", "Rockets" };
        Add<BlurEffect>(UnityEngine.Camera.main.gameObject);
        // The menu is built inactive and is switched on only after every field is set.
        GameObject go = Inactive("Quick Menu", Vector3.zero);
        QuickMenuBase menu = Add<QuickMenuBase>(go);
        menu.quickMenuCam = Part(go, "Quick Menu Camera");
        menu.darken = Get<Renderer>(Part(go, "Darken", typeof(Renderer)));
        GameObject ring = menu.quickMenuMainRing = Part(go, "Main Ring");
        menu.mainRingSelector = Part(ring, "Selector");
        menu.mainText = Get<tk2dTextMesh>(Part(ring, "Name", typeof(tk2dTextMesh)));
        Add<DynamicTextSize>(menu.mainText.gameObject).maxWidth = 10;
        menu.costText = Get<tk2dTextMesh>(Part(ring, "Cost", typeof(tk2dTextMesh)));
        menu.crystalIcon = Get<Renderer>(Part(ring, "Crystal", typeof(Renderer)));
        menu.money = Get<tk2dTextMesh>(Part(ring, "Money", typeof(tk2dTextMesh)));
        GameObject lower = menu.quickMenuLowerRing = Part(go, "Lower Ring", typeof(tk2dSprite), typeof(Renderer));
        QuickMenuLower lowerRing = Add<QuickMenuLower>(lower);
        menu.categoryIcons = new GameObject[categories.Length];
        menu.categoryIconsOn = new GameObject[categories.Length];
        menu.turretCategories = new QuickMenuTurretGroup[categories.Length];
        lowerRing.turretGroups = new GameObject[categories.Length];
        for (int c = 0; c < categories.Length; c++)
        {
            GameObject icon = menu.categoryIcons[c] = Part(ring, names[c], typeof(tk2dUIItem));
            // The icons are spaced evenly round the ring, clockwise from the top. With five
            // categories, c = 1 gives 72 degrees, which places the icon at (4.76, 1.55).
            double angle = c * 2 * Math.PI / categories.Length;
            icon.transform.localPosition = new Vector3((float)Math.Sin(angle), (float)Math.Cos(angle), 0) * 5;
            QuickMenuMouseButton click = Add<QuickMenuMouseButton>(icon);
            click.target = go;
            click.message = "SelectCategory";
            // The click passes the category's index to SelectCategory.
            click.args = c;
            menu.categoryIconsOn[c] = Part(icon, "On");
            GameObject group = lowerRing.turretGroups[c] = Part(lower, "Group " + c);
            // Each category's turret group stays hidden until that category is picked.
            group.SetActive(false);
            QuickMenuTurretGroup turrets = menu.turretCategories[c] = Add<QuickMenuTurretGroup>(group);
            turrets.turretGraphics = new tk2dSprite[categories[c].Length];
            for (int t = 0; t < categories[c].Length; t++)
            {
                GameObject button = Part(group, "Turret " + categories[c][t], typeof(tk2dSprite), typeof(tk2dUIItem));
                turrets.turretGraphics[t] = Get<tk2dSprite>(button);
                QuickMenuItem item = Add<QuickMenuItem>(button);
                item.id = categories[c][t];
                // groupID is the button's place within its category, not the turret id.
                item.groupID = t;
                item.quickMenu = menu;
                item.selector = Part(button, "Selector");
                item.shortcutKey = Get<tk2dTextMesh>(Part(button, "Key", typeof(tk2dTextMesh), typeof(Renderer)));
            }
        }
        go.SetActive(true);
        return menu;
    }

    // "Turrets/Harvester" (turret id 16): digs the nearest crystal node (Crystals layer) into crystal chunks, which are
    // crystal pickups; sold from its sell menu.
    public static GameObject Harvester()
    {
        Harvester harvester = Constructed<Harvester>("Harvester", "Construction Smoke");
        GameObject go = harvester.gameObject;
        harvester.anim = Get<tk2dSpriteAnimator>(harvester.spriteTransform.gameObject);
        harvester.plusIcon = Get<tk2dSprite>(Part(go, "Plus Icon", typeof(tk2dSprite), typeof(Renderer)));
        harvester.smoke = Particles(go, "Smoke");
        harvester.smoke2 = Particles(go, "Smoke 2");
        harvester.sparks = Particles(go, "Sparks");
        harvester.flashes = Particles(go, "Flashes");
        harvester.crystalChunk = Crystal();
        harvester.crystalLayer = Mask("Crystals");
        // The prefab is registered under the prefab path the turret table gives for this kind.
        Host.RegisterPrefab("Turrets/Harvester", go);
        return go;
    }

    // "Turrets/Beacon" (turret id 15): a decoy the kaiju go for; upgraded, its bolts of lightning strike them.
    public static GameObject Beacon()
    {
        Beacon beacon = Constructed<Beacon>("Beacon", "Construction Dust");
        beacon.fireSound = Sound("beacon_zap");
        // Three bolts, all hidden until they strike.
        beacon.bolts = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            beacon.bolts[i] = Part(beacon.gameObject, "Bolt " + i, typeof(Renderer));
            beacon.bolts[i].SetActive(false);
        }
        Host.RegisterPrefab("Turrets/Beacon", beacon.gameObject);
        return beacon.gameObject;
    }

    // "Turrets/Barricade" (turret id 17, which its inspector holds): a wall the kaiju stop at; the dust on it shows
    // it mending itself.
    public static GameObject Barricade()
    {
        Barricade barricade = Building<Barricade>("Barricade", new Vector3(3, 1, 1.5f));
        barricade.id = 17;
        Add<ParticleSystem>(barricade.gameObject);
        Host.RegisterPrefab("Turrets/Barricade", barricade.gameObject);
        return barricade.gameObject;
    }

    // "Turrets/Mine" (turret id 18, which its inspector holds): lies flat (a trigger, the kaiju walk onto it) and blows
    // up, or throws cluster bombs when upgraded.
    public static GameObject Mine()
    {
        Mine mine = Building<Mine>("Mine", new Vector3(1.5f, 1, 1.5f));
        // The box is a trigger, so monsters walk onto the mine rather than being blocked by it.
        Get<BoxCollider>(mine.gameObject).isTrigger = true;
        mine.id = 18;
        mine.explosion = Effect("Mine Explosion", 1);
        mine.audioClip = Sound("mine_armed");
        // Three bomblets, each bursting into the cluster explosion.
        mine.clusterBombs = Cluster<ClusterBomb>(3, Explosion("Cluster Explosion"));
        Host.RegisterPrefab("Turrets/Mine", mine.gameObject);
        return mine.gameObject;
    }

    // "Turrets/OrbitalStrike" (turret id 19): a main laser from orbit, then three more that fall around it.
    public static GameObject OrbitalStrike()
    {
        GameObject go = Host.Prefab("Orbital Strike");
        OrbitalStrike strike = Add<OrbitalStrike>(go);
        strike.mainLaser = Part(go, "Main Laser", typeof(ParticleSystem));
        // Only the main laser starts hidden; the three sub-lasers are left active.
        strike.mainLaser.SetActive(false);
        strike.subLasers = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            strike.subLasers[i] = Part(go, "Laser " + i, typeof(ParticleSystem));
        }
        strike.sfx = Sound("orbital_strike");
        Host.RegisterPrefab("Turrets/OrbitalStrike", go);
        return go;
    }

    // A crystal node of the map (tag LargeCrystal, Crystals layer) holding value crystals: its sprite shrinks as it is
    // harvested; its build range shows while a Harvester is being placed.
    public static Crystal CrystalNode(Vector3 position, float value)
    {
        // The node is built inactive and activated once its fields are set.
        GameObject go = Inactive("Crystal Node", position);
        go.tag = "LargeCrystal";
        go.layer = Layer("Crystals");
        // The sphere with radius 1.5 is what the Crystals mask finds.
        Add<SphereCollider>(go).radius = 1.5f;
        Crystal crystal = Add<Crystal>(go);
        crystal.crystalValue = value;
        // The sprite thresholds are listed in ascending order of crystalValue: 0, 20, 40.
        crystal.spriteValue = new[]
        {
            new CrystalValueSprite { crystalValue = 0, sprite = "crystal_small" },
            new CrystalValueSprite { crystalValue = 20, sprite = "crystal_medium" },
            new CrystalValueSprite { crystalValue = 40, sprite = "crystal_large" }
        };
        crystal.sprite = Get<tk2dSprite>(Part(go, "Sprite", typeof(tk2dSprite), typeof(Renderer)));
        crystal.buildingLayer = Mask("Buildings");
        crystal.buildRangeIndicator = Get<Renderer>(Part(go, "Build Range", typeof(tk2dSprite), typeof(Renderer)));
        go.SetActive(true);
        return crystal;
    }

    // A generator of the city (tag Building) whose lights flicker.
    public static Generator Generator(Vector3 position)
    {
        // The generator is built inactive and activated once its fields are set.
        GameObject go = Inactive("Generator", position);
        go.tag = "Building";
        go.layer = Layer("Buildings");
        Add<BoxCollider>(go).size = new Vector3(3, 1, 3);
        Generator generator = Add<Generator>(go);
        generator.spriteTransform = Part(go, "Sprite", typeof(tk2dSprite), typeof(Renderer)).transform;
        generator.lights = Get<tk2dSprite>(Part(go, "Lights", typeof(tk2dSprite), typeof(Renderer)));
        go.SetActive(true);
        return generator;
    }

    // A building prefab of the turret table (tag Player, Buildings layer, its base as box): sprite, health bar, rubble.
    static T Building<T>(string name, Vector3 size) where T : Building
    {
        GameObject go = Host.Prefab(name);
        go.tag = "Player";
        go.layer = Layer("Buildings");
        BoxCollider box = Add<BoxCollider>(go);
        box.size = size;
        // With a height of 1 and its centre at y 0.5, the box spans y 0 to 1, so it rests on the
        // object's origin. A Barricade's 3 x 1 x 1.5 box covers x from -1.5 to 1.5.
        box.center = new Vector3(0, 0.5f, 0);
        T building = Add<T>(go);
        building.spriteTransform = Part(go, "Sprite", typeof(tk2dSprite), typeof(tk2dSpriteAnimator), typeof(Renderer)).transform;
        building.healthBar = Bar(go, "Health Bar");
        // The rubble is a separate prefab named after the building plus " Rubble".
        building.destroyed = Host.Prefab(name + " Rubble");
        DestroyedBuilding rubble = Add<DestroyedBuilding>(building.destroyed);
        rubble.sprite = Add<tk2dSprite>(building.destroyed);
        rubble.smoke = Add<ParticleSystem>(building.destroyed);
        return building;
    }

    // A sellable building built on the spot: the drop crate, the build bar and its dust, the smoke when done, the sell menu.
    static T Constructed<T>(string name, string dust) where T : SellableBuilding
    {
        // Every constructed building has a 3 x 1 x 3 base.
        T building = Building<T>(name, new Vector3(3, 1, 3));
        building.buildBar = Bar(building.gameObject, "Build Bar");
        building.constructionEffect = Particles(building.gameObject, dust);
        building.dropCratePrefab = DropCrate();
        building.buildCompleteSmoke = Effect("Build Complete Smoke", 1);
        building.sellSound = Sound("sell");
        building.sellMenu = Part(building.gameObject, "Sell Menu");
        // The sell menu starts hidden.
        building.sellMenu.SetActive(false);
        return building;
    }

    // Nested objects by path under parent (or a root); the last one.
    public static GameObject Child(GameObject parent, string path)
    {
        // Every segment becomes a new object under the one before it, so "A/B" makes A with B
        // inside it and returns B.
        foreach (string name in path.Split('/'))
        {
            var go = new GameObject(name);
            // Unity's bool test also treats a destroyed parent as none, so the first object then
            // becomes a root.
            if (parent)
            {
                go.transform.parent = parent.transform;
            }
            parent = go;
        }
        return parent;
    }

    /// <summary>
    /// A plain object, inactive when active is false, and a root when parent is null.
    /// </summary>
    public static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        return go;
    }

    /// <summary>
    /// An inactive root object.
    /// </summary>
    public static GameObject Off(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The cast gives null when c has no tk2dUIItem.
    /// </summary>
    public static tk2dUIItem Button(Component c)
    {
        return (tk2dUIItem)c.GetComponent(typeof(tk2dUIItem));
    }
}
