// The host's part: the prefabs the match code instantiates, built from the game's own components
// with every child, tag, layer and reference the code looks up; blank art. Network prefabs are
// registered by name (Resources) for PhotonNetwork.Instantiate; the rest are plain prefab assets.
using System.Collections.Generic;
using LostPolygon.SwiftShadows;
using Photon.Pun;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class MatchPrefabs
{
    // Network prefabs (their names are what the code passes to PhotonNetwork.Instantiate).
    public static GameObject Player;              // "Player" (InGameTimeManager.playerPrefab)
    public static GameObject FragGrenade, Missile, ImpulseGrenade, ShieldGrenade, Molotov;   // items' itemResource
    public static GameObject GroundExplosion, AirExplosion, ImpulseExplosion, Shield, FireSphere;
    public static GameObject AirDrop, Pickup;     // the air drop table's AirDropResource and PickupItemResource

    // Plain prefabs.
    public static GameObject Ghost, MeleeWeapon, BloodParticles, InventoryButton, FakeJetpack, ArcTarget, MolotovHitParticles;
    public static GameObject ZombieMale, ZombieFemale;
    public static readonly Dictionary<ItemDefiner.ItemTypes, GameObject> ItemModels = new Dictionary<ItemDefiner.ItemTypes, GameObject>();

    public static readonly List<GameObject> NetworkPrefabs = new List<GameObject>();

    // Player prefab layout (before SkinInterpolation detaches the skin on Awake).
    public const float PlayerHeight = 1.8f, PlayerRadius = 0.3f;
    // Heavy enough that the jetpack's thrust (CharacterMovement) climbs, then hovers.
    public const float PlayerMass = 2.5f;

    internal static void Create()
    {
        NetworkPrefabs.Clear();
        ItemModels.Clear();
        EngineHost.Build(() =>
        {
            BloodParticles = Particles("BloodParticles");
            MolotovHitParticles = Particles("MolotovHitParticles");
            ArcTarget = BuildArcTarget();
            MeleeWeapon = BuildMeleeWeapon();
            FakeJetpack = BuildFakeJetpack();
            InventoryButton = BuildInventoryButton();
            Ghost = BuildGhost();

            GroundExplosion = Network(BuildExplosion("GroundExplosion", 6f, 5f, 700f, 1f));
            AirExplosion = Network(BuildExplosion("AirExplosion", 5f, 4f, 500f, 0f));
            ImpulseExplosion = Network(BuildImpulseExplosion());
            Shield = Network(BuildShield());
            FireSphere = Network(BuildFireSphere());

            FragGrenade = Network(BuildItem("FragGrenade", ItemDefiner.ItemTypes.Frag));
            Missile = Network(BuildItem("Missile", ItemDefiner.ItemTypes.missile));
            ImpulseGrenade = Network(BuildItem("ImpulseGrenade", ItemDefiner.ItemTypes.impulse));
            ShieldGrenade = Network(BuildItem("ShieldGrenade", ItemDefiner.ItemTypes.shield));
            Molotov = Network(BuildItem("Molotov", ItemDefiner.ItemTypes.molotov));

            foreach (ItemPropertiesDefiner d in MatchTables.Items.itemPropertiesDefiner)
            {
                ItemModels[d.itemType] = BuildItemModel(d.itemType);
                d.itemModel = ItemModels[d.itemType];
                d.itemResource = ItemResource(d.itemType);
            }

            Pickup = Network(BuildPickup());
            AirDrop = Network(BuildAirDrop());
            MatchTables.AirDrops.PickupItemResource = Pickup;
            MatchTables.AirDrops.AirDropResource = AirDrop;

            Player = Network(BuildPlayer());
            ZombieMale = BuildZombie("ZombieMale", 0);
            ZombieFemale = BuildZombie("ZombieFemale", 1);
        });
        foreach (GameObject p in NetworkPrefabs) Resources.Register(p.name, p);
    }

    static GameObject Network(GameObject prefab)
    {
        NetworkPrefabs.Add(prefab);
        return prefab;
    }

    static GameObject ItemResource(ItemDefiner.ItemTypes type)
    {
        switch (type)
        {
            case ItemDefiner.ItemTypes.Frag: return FragGrenade;
            case ItemDefiner.ItemTypes.missile: return Missile;
            case ItemDefiner.ItemTypes.impulse: return ImpulseGrenade;
            case ItemDefiner.ItemTypes.shield: return ShieldGrenade;
            default: return Molotov;
        }
    }

    static PhotonView View(GameObject go)
    {
        return go.AddComponent<PhotonView>();
    }

    static AudioSource Audio(GameObject go, AudioClip clip)
    {
        AudioSource a = go.AddComponent<AudioSource>();
        a.clip = clip;
        a.spatialBlend = 1f;
        return a;
    }

    // ---------------- small prefabs ----------------

    static GameObject Particles(string name)
    {
        var go = new GameObject(name);
        go.layer = MatchLayers.Effects;
        go.AddComponent<ParticleSystem>().Play();
        return EngineHost.MakePrefab(go);
    }

    static GameObject BuildArcTarget()
    {
        var go = new GameObject("ArcTarget");
        go.layer = MatchLayers.Effects;
        MapKit.Mesh(go, MatchAssets.Unlit("ArcTarget"));
        return EngineHost.MakePrefab(go);
    }

    // The knife CharacterActions swings: a "bleeder" trigger along the hand's forward axis, kept
    // clear of its own player's body (the hand sits 0.5 to the side).
    static GameObject BuildMeleeWeapon()
    {
        var go = new GameObject("MeleeWeapon");
        go.layer = MatchLayers.IgnoreRaycast;
        go.tag = "bleeder";
        MapKit.Mesh(go, MatchAssets.Lit("Knife"));
        MapKit.TriggerBox(go, new Vector3(0f, 0f, 0.6f), new Vector3(0.1f, 0.1f, 0.8f));
        return EngineHost.MakePrefab(go);
    }

    static GameObject BuildFakeJetpack()
    {
        var go = new GameObject("FakeJetpack");
        go.layer = MatchLayers.Effects;
        go.AddComponent<Rigidbody>();
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(0.4f, 0.5f, 0.25f);
        MapKit.Mesh(go, MatchAssets.Lit("Jetpack"));
        go.AddComponent<ExtraAccleration>().force = 5f;
        return EngineHost.MakePrefab(go);
    }

    static GameObject BuildInventoryButton()
    {
        GameObject go = MapKit.UI("InventoryButton", null);
        go.AddComponent<Image>();
        go.AddComponent<Button>();
        InventoryButton b = go.AddComponent<InventoryButton>();
        b.itemsData = MatchTables.Items;
        b.ItemIcon = MapKit.Img(go.transform, "ItemIcon");
        b.amount = MapKit.Label(go.transform, "Amount", "");
        b.selectedImage = MapKit.Img(go.transform, "Selected").gameObject;
        return EngineHost.MakePrefab(go);
    }

    static GameObject BuildGhost()
    {
        var go = new GameObject("Ghost");
        go.layer = MatchLayers.Effects;
        go.AddComponent<GhostModeController>();
        MapKit.Mesh(MapKit.Obj("GhostModel", go.transform), MatchAssets.Unlit("Ghost"));
        return EngineHost.MakePrefab(go);
    }

    // ---------------- explosions and effects ----------------

    static GameObject BuildExplosion(string name, float effectRadius, float explosionRadius, float force, float upwards)
    {
        var go = new GameObject(name);
        go.layer = MatchLayers.Effects;
        View(go);
        ExplosionEffectManager e = go.AddComponent<ExplosionEffectManager>();
        e.ItemLayermask = MatchLayers.Items;
        e.PlayerLayerMask = MatchLayers.Bodies;
        e.explosionRaycastFilter = MatchLayers.ExplosionSight;
        e.effectRadius = effectRadius;
        e.explosionRadius = explosionRadius;
        e.explosionForce = force;
        e.upwardsModifier = upwards;
        e.audioSource = Audio(go, null);
        e.explosionSounds = MatchAssets.Clips(name + "Sound", 3);
        go.AddComponent<ParticleSystem>().Play();
        go.AddComponent<DestroyFromNetwork>().destroyTime = 5f;
        Light flash = MapKit.Obj("Flash", go.transform).AddComponent<Light>();
        flash.intensity = 3f;
        return EngineHost.MakePrefab(go);
    }

    static GameObject BuildImpulseExplosion()
    {
        var go = new GameObject("ImpulseExplosion");
        go.layer = MatchLayers.Effects;
        View(go);
        ImpulseEffectManager e = go.AddComponent<ImpulseEffectManager>();
        e.ItemLayermask = MatchLayers.Items;
        e.PlayerLayerMask = MatchLayers.Bodies;
        e.explosionRaycastFilter = MatchLayers.ExplosionSight;
        e.effectRadius = 6f;
        e.explosionRadius = 6f;
        e.explosionForce = 1500f;
        e.upwardsModifier = 2f;
        e.audioSource = Audio(go, MatchAssets.Clip("ImpulseSound"));
        go.AddComponent<ParticleSystem>().Play();
        go.AddComponent<DestroyFromNetwork>().destroyTime = 5f;
        return EngineHost.MakePrefab(go);
    }

    // The shield dome: a solid box around where the grenade went off (blocks explosions' sight).
    static GameObject BuildShield()
    {
        var go = new GameObject("Shield");
        go.layer = MatchLayers.Default;
        View(go);
        go.AddComponent<Animator>();
        go.AddComponent<ShieldGrenade>();
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = new Vector3(0f, 1.25f, 0f);
        box.size = new Vector3(4f, 2.5f, 4f);
        MapKit.Mesh(go, MatchAssets.Unlit("ShieldDome"));
        return EngineHost.MakePrefab(go);
    }

    static GameObject BuildFireSphere()
    {
        var go = new GameObject("FireSphere");
        go.layer = MatchLayers.Effects;
        View(go);
        FireSphere f = go.AddComponent<FireSphere>();
        Audio(go, MatchAssets.Clip("FireLoop")).loop = true;
        go.AddComponent<Rigidbody>();
        SphereCollider body = go.AddComponent<SphereCollider>();
        body.radius = 0.15f;
        body.center = new Vector3(0f, 0.15f, 0f);
        GameObject particles = MapKit.Obj("FireParticles", go.transform, new Vector3(0f, 0.3f, 0f), MatchLayers.Effects);
        particles.AddComponent<ParticleSystem>().Play();
        f.fireParticleTransform = particles.transform;
        GameObject light = MapKit.Obj("FireLight", go.transform, new Vector3(0f, 1f, 0f), MatchLayers.Effects);
        f.light = light.AddComponent<Light>();
        f.light.intensity = 2f;
        f.light.color = new Color(1f, 0.5f, 0.1f);
        GameObject trigger = MapKit.Obj("FireTrigger", go.transform, Vector3.zero, MatchLayers.IgnoreRaycast);
        trigger.tag = "fire";
        SphereCollider t = trigger.AddComponent<SphereCollider>();
        t.isTrigger = true;
        t.radius = 1.5f;
        t.center = new Vector3(0f, 0.5f, 0f);
        return EngineHost.MakePrefab(go);
    }

    // ---------------- throwable items ----------------

    // A thrown item: its pivot at its bottom (a 0.2 box above it, on the item layer) so the
    // exploders' short ground ray reaches the floor it rests on; a slightly larger trigger child
    // reports impacts. ExplodeOnImpact comes before ThrowableItem, which counts collisions down.
    static GameObject BuildItem(string name, ItemDefiner.ItemTypes type)
    {
        var go = new GameObject(name);
        go.layer = MatchLayers.Item;
        View(go);
        Rigidbody rb = go.AddComponent<Rigidbody>();
        rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        rb.drag = 0.8f;                                             // no friction here: drag stops the roll
        rb.useGravity = type != ItemDefiner.ItemTypes.missile;     // the missile flies straight (noGravity)
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = new Vector3(0f, 0.1f, 0f);
        box.size = new Vector3(0.2f, 0.2f, 0.2f);
        bool impact = type == ItemDefiner.ItemTypes.missile || type == ItemDefiner.ItemTypes.molotov;
        if (impact) go.AddComponent<ExplodeOnImpact>();
        ThrowableItem item = go.AddComponent<ThrowableItem>();
        item.groundLayermask = MatchLayers.Solid;
        item.allowedCollsionCount = 0;
        item.audioSource = Audio(go, MatchAssets.Clip(name + "Tumble"));
        go.AddComponent<ItemExplosionTimer>();
        ItemEventsTriggerer events = go.AddComponent<ItemEventsTriggerer>();
        events.explosionEvents = new UnityEvent();
        go.AddComponent<NetworkPhysicsObject>();

        if (type == ItemDefiner.ItemTypes.molotov)
        {
            MolotoveExploder m = go.AddComponent<MolotoveExploder>();
            m.fireSphereResource = FireSphere;
            m.molotovHitParticles = MolotovHitParticles;
            events.explosionEvents.AddPersistentListener(m, "_Explode");
        }
        else
        {
            NormalExploder n = go.AddComponent<NormalExploder>();
            n.itemType = type;
            n.layerMask = MatchLayers.Solid;
            switch (type)
            {
                case ItemDefiner.ItemTypes.impulse:
                    n.groundExplosionPrefabResource = ImpulseExplosion;
                    n.airExplosionPrefabResource = ImpulseExplosion;
                    break;
                case ItemDefiner.ItemTypes.shield:
                    n.groundExplosionPrefabResource = Shield;
                    n.airExplosionPrefabResource = Shield;
                    break;
                default:
                    n.groundExplosionPrefabResource = GroundExplosion;
                    n.airExplosionPrefabResource = AirExplosion;
                    break;
            }
            events.explosionEvents.AddPersistentListener(n, "_Explode");
        }

        GameObject model = MapKit.Obj("Model", go.transform, new Vector3(0f, 0.1f, 0f), MatchLayers.Item);
        MapKit.Mesh(model, MatchAssets.Lit(name));
        if (type == ItemDefiner.ItemTypes.missile) model.AddComponent<LookAtVelocity>().rb = rb;
        else model.AddComponent<ItemRotator>().parentRigidbody = rb;

        GameObject trigger = MapKit.Obj("ImpactTrigger", go.transform, Vector3.zero, MatchLayers.IgnoreRaycast);
        SphereCollider t = trigger.AddComponent<SphereCollider>();
        t.isTrigger = true;
        t.radius = 0.2f;
        t.center = new Vector3(0f, 0.1f, 0f);

        if (type == ItemDefiner.ItemTypes.missile)
        {
            // goes off beside another player carrying a jetpack (it leaves the missile on Awake)
            GameObject near = MapKit.Obj("CloseRangeChecker", go.transform, Vector3.zero, MatchLayers.TriggerOnly);
            SphereCollider nearTrigger = near.AddComponent<SphereCollider>();
            nearTrigger.isTrigger = true;
            nearTrigger.radius = 2f;
            CloseRangeChecker checker = near.AddComponent<CloseRangeChecker>();
            checker.playerIsCloseEvent = new UnityEvent();
            checker.playerIsCloseEvent.AddPersistentListener(events, "TriggerExplosionEvents");
        }
        else if (type != ItemDefiner.ItemTypes.molotov)
            Blinker(go, type);
        return EngineHost.MakePrefab(go);
    }

    static void Blinker(GameObject go, ItemDefiner.ItemTypes type)
    {
        GlowBlinker g = go.AddComponent<GlowBlinker>();
        g.itemsData = MatchTables.Items;
        g.itemType = type;
        g.glowPs = MapKit.Obj("Glow", go.transform, new Vector3(0f, 0.1f, 0f), MatchLayers.Effects);
        g.glowPs.AddComponent<ParticleSystem>().Play();
        g.timerClip = MatchAssets.Clip("TimerBeep");
        g.timerSound = Audio(go, g.timerClip);
    }

    // The in-hand model DrawGrenade puts in the right hand (no colliders).
    static GameObject BuildItemModel(ItemDefiner.ItemTypes type)
    {
        var go = new GameObject(type + "Model");
        go.layer = MatchLayers.Ragdoll;
        MapKit.Mesh(go, MatchAssets.Lit(type + "Model"));
        ItemPropertiesDefiner d = MatchTables.Items.GetItemProperties(type);
        if (d.cookable) Blinker(go, type);
        return EngineHost.MakePrefab(go);
    }

    // ---------------- the air drop and its pickups ----------------

    // The air drop: a crate (its pivot at its bottom) that falls and rests where it lands, with a
    // trigger a player reaches it by.
    static GameObject BuildAirDrop()
    {
        var go = new GameObject("AirDrop");
        go.layer = MatchLayers.Effects;
        View(go);
        go.AddComponent<Rigidbody>();
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = new Vector3(0f, 0.5f, 0f);
        MapKit.Mesh(go, MatchAssets.Lit("AirDropCrate"));
        go.AddComponent<AirDrop>().airDropData = MatchTables.AirDrops;
        go.AddComponent<DestroyFromNetwork>();
        GameObject reach = MapKit.Obj("ReachTrigger", go.transform, Vector3.zero, MatchLayers.IgnoreRaycast);
        MapKit.TriggerBox(reach, new Vector3(0f, 0.5f, 0f), new Vector3(1.4f, 1f, 1.4f));
        return EngineHost.MakePrefab(go);
    }

    // A pickup: a trigger on the ground with a box model.
    static GameObject BuildPickup()
    {
        var go = new GameObject("Pickup");
        go.layer = MatchLayers.IgnoreRaycast;
        View(go);
        MapKit.TriggerBox(go, new Vector3(0f, 0.5f, 0f), new Vector3(0.8f, 1f, 0.8f));
        go.AddComponent<PickupItem>().airDropData = MatchTables.AirDrops;
        go.AddComponent<DestroyFromNetwork>();
        MapKit.Mesh(MapKit.Obj("Model", go.transform, new Vector3(0f, 0.3f, 0f), MatchLayers.Effects), MatchAssets.Lit("PickupBox"));
        return EngineHost.MakePrefab(go);
    }

    // ---------------- the player ----------------

    static GameObject BuildPlayer()
    {
        var root = new GameObject("Player");
        root.layer = MatchLayers.Player;
        root.tag = "Player";
        PhotonView view = View(root);
        Rigidbody rb = root.AddComponent<Rigidbody>();
        rb.mass = PlayerMass;
        rb.interpolation = RigidbodyInterpolation.Interpolate;
        CapsuleCollider body = root.AddComponent<CapsuleCollider>();
        body.radius = PlayerRadius;
        body.height = PlayerHeight;
        body.center = new Vector3(0f, PlayerHeight / 2f, 0f);

        CharacterNetworkManager cnm = root.AddComponent<CharacterNetworkManager>();
        CharacterMovement movement = root.AddComponent<CharacterMovement>();
        CharacterAnimationManager anim = root.AddComponent<CharacterAnimationManager>();
        CharacterAttributesManager attributes = root.AddComponent<CharacterAttributesManager>();
        CharacterActions actions = root.AddComponent<CharacterActions>();
        HazardManager hazards = root.AddComponent<HazardManager>();
        ThrowItemManager thrower = root.AddComponent<ThrowItemManager>();
        CookingManager cooking = root.AddComponent<CookingManager>();
        ItemSelectionManager selection = root.AddComponent<ItemSelectionManager>();
        AudioSource voice = Audio(root, null);
        view.ObservedComponents.Add(cnm);

        // ---- child 0: the skin (SkinInterpolation detaches it and follows the body) ----
        GameObject skin = MapKit.Obj("Skin", root.transform, Vector3.zero, MatchLayers.Ragdoll);
        SkinInterpolation interpolation = skin.AddComponent<SkinInterpolation>();
        RagDollManager ragdoll = skin.AddComponent<RagDollManager>();
        Animator animator = skin.AddComponent<Animator>();
        FootstepsSounds footsteps = skin.AddComponent<FootstepsSounds>();
        footsteps.footsteps_SO = MatchTables.Footsteps;
        footsteps.footAudioSource = Audio(skin, null);
        footsteps.footstepsClips = new List<AudioClip>();

        // the armature, child 0 of the skin, with the bone paths CharacterAnimationManager finds
        GameObject bip = MapKit.Obj("Bip001", skin.transform);
        GameObject pelvis = MapKit.Obj("Bip001 Pelvis", bip.transform, new Vector3(0f, 0.95f, 0f));
        Rigidbody pelvisRb = pelvis.AddComponent<Rigidbody>();
        pelvisRb.isKinematic = true;
        BoxCollider limbs = pelvis.AddComponent<BoxCollider>();     // the ragdoll's body
        limbs.center = new Vector3(0f, -0.15f, 0f);
        limbs.size = new Vector3(0.5f, 1.6f, 0.4f);
        GameObject spine = MapKit.Obj("Bip001 Spine", pelvis.transform, new Vector3(0f, 0.2f, 0f));
        GameObject neck = MapKit.Obj("Bip001 Neck", spine.transform, new Vector3(0f, 0.4f, 0f));
        MapKit.Obj("Bip001 Head", neck.transform, new Vector3(0f, 0.15f, 0f));
        GameObject rightHand = MapKit.Obj("Bip001 R Hand", spine.transform, new Vector3(0.5f, 0.1f, 0.2f));
        GameObject leftHand = MapKit.Obj("Bip001 L Hand", spine.transform, new Vector3(-0.5f, 0.1f, 0.2f));
        Transform rightContainer = MapKit.Obj("WeaponContainerRight", rightHand.transform).transform;
        Transform leftContainer = MapKit.Obj("WeaponContainerLeft", leftHand.transform).transform;
        JetpackHandler jetpack = BuildJetpack(spine.transform, rb);

        MatchTables.AddCharacterParts(skin.transform);   // children 1-11: heads and bodies
        GameObject blob = MapKit.Obj("BlobShadow", skin.transform);
        SwiftShadow shadow = blob.AddComponent<SwiftShadow>();

        // ---- the other children ----
        GameObject lookAt = MapKit.Obj("LookAt", root.transform, new Vector3(0f, 1.6f, 0f), MatchLayers.Player);

        GameObject hover = MapKit.Obj("HoverCanvas", root.transform, new Vector3(0f, 2.3f, 0f), 5);
        hover.AddComponent<Canvas>();
        TargetBillboard billboard = hover.AddComponent<TargetBillboard>();
        HoverCanvasManager hoverManager = hover.AddComponent<HoverCanvasManager>();
        GameObject holder = MapKit.UI("Holder", hover.transform);
        hoverManager.Holder = holder;
        hoverManager.playerNameText = MapKit.Label(holder.transform, "PlayerName", "");
        hoverManager.speakerImage = MapKit.Img(holder.transform, "Speaker").gameObject;
        hoverManager.speakerImage.SetActive(false);
        GameObject connectionLost = MapKit.Img(hover.transform, "ConnectionLost").gameObject;
        connectionLost.SetActive(false);
        hoverManager.photonView = view;
        hoverManager.characterNetworkManager = cnm;

        GameObject ring = MapKit.Obj("TeammateRing", root.transform, new Vector3(0f, 0.05f, 0f), MatchLayers.Effects);
        MapKit.Mesh(ring, MatchAssets.Unlit("TeammateRing"));

        // the throw arc: its forward is the throw direction, its position where items appear
        // (far enough from the body that a new item's trigger does not touch its thrower)
        GameObject arcGo = MapKit.Obj("ThrowArc", root.transform, new Vector3(0.6f, 1.5f, 0.6f), MatchLayers.Effects);
        arcGo.AddComponent<LineRenderer>().enabled = false;
        RenderArc arc = arcGo.AddComponent<RenderArc>();
        arc.layerMask = MatchLayers.Mask(MatchLayers.Default, MatchLayers.Ground, MatchLayers.Baked, MatchLayers.Player, MatchLayers.Zombie);
        arc.targetPrefab = ArcTarget;
        arc.timeResolution = 0.05f;
        arc.maxTime = 5f;

        GameObject positioner = MapKit.Obj("CamLookAtPositioner", root.transform, new Vector3(0f, 1.2f, 0f), MatchLayers.Player);
        CamLookAtPositioner camPositioner = positioner.AddComponent<CamLookAtPositioner>();
        camPositioner.CamLookAt = lookAt.transform;
        camPositioner.bakedLayermask = MatchLayers.Mask(MatchLayers.Default, MatchLayers.Baked);
        camPositioner.characterNetworkManager = cnm;

        // ---- references ----
        cnm.photonView = view;
        cnm.LookAt = lookAt.transform;
        cnm.ragDollManager = ragdoll;
        cnm.hoverCanvas = billboard;
        cnm.itemsData = MatchTables.Items;
        cnm.ghostPrefab = Ghost;
        cnm.connectionLostIcon = connectionLost;
        cnm.teammateRing = ring;

        movement.jetpackSettings = new JetpackSettings { jetpackHandler = jetpack };
        movement.skinnedMeshRenderer = skin.transform.GetChild(1 + MatchTables.HeadCount).GetComponent<SkinnedMeshRenderer>();
        movement.footstepsSounds = footsteps;

        anim.animator = animator;
        anim.audioSource = voice;
        anim.swooshClip = MatchAssets.Clip("Swoosh");
        anim.jumpClip = MatchAssets.Clip("Jump");
        anim.landClip = MatchAssets.Clip("Land");

        attributes.characterProperties_SO = MatchTables.Characters;
        attributes.skinTransform = skin.transform;

        actions.meleeWeaponPrefab = MeleeWeapon;
        actions.meleeInterval = 1f;

        hazards.BloodParticleSystem = BloodParticles;
        hazards.stabSound = MatchAssets.Clip("Stab");

        thrower.renderArc = arc;
        cooking.renderArc = arc;
        cooking.weaponModelContainerRight = rightContainer;
        cooking.weaponModelContainerLeft = leftContainer;
        selection.itemsData = MatchTables.Items;
        selection.InventoryList = new List<InventoryItem>();

        interpolation.characterNetworkManager = cnm;
        interpolation.characterMovement = movement;
        interpolation.syncSpeed = 10f;
        interpolation.inAirSyncSpeed = 20f;

        ragdoll.deathCamLookAt = lookAt.transform;
        ragdoll.spine = spine.transform;
        ragdoll.blobShadow = shadow;
        ragdoll.characterNetworkManager = cnm;
        ragdoll.characterAnimationManager = anim;

        return EngineHost.MakePrefab(root);
    }

    // Child 0 is the jetpack model JetpackHandler shows and drops; child 1 its fuel gauge.
    static JetpackHandler BuildJetpack(Transform spine, Rigidbody playerRb)
    {
        GameObject go = MapKit.Obj("Jetpack", spine, new Vector3(0f, 0.1f, -0.25f));
        Audio(go, null).loop = true;
        go.AddComponent<Animator>();
        JetpackHandler j = go.AddComponent<JetpackHandler>();
        GameObject model = MapKit.Obj("JetpackModel", go.transform);
        MapKit.Mesh(model, MatchAssets.Lit("Jetpack"));
        GameObject flame = MapKit.Obj("JetFlame", model.transform, new Vector3(0f, -0.3f, 0f));
        j.jetParticleSystem = flame.AddComponent<ParticleSystem>();
        GameObject ui = MapKit.UI("JetpackUI", go.transform);
        ui.AddComponent<Canvas>();
        j.energyIcon = MapKit.Img(ui.transform, "EnergyIcon");
        j.fuelMeterFill = MapKit.Img(ui.transform, "FuelMeterFill");
        j.startBoostSound = MatchAssets.Clip("JetBoost");
        j.jetpackLoop = MatchAssets.Clip("JetLoop");
        j.FakeJetpackDetachPrefab = FakeJetpack;
        j.PlayerRb = playerRb;
        j.fuelGradient = new Gradient
        {
            colorKeys = new[] { new GradientColorKey(Color.green, 0f), new GradientColorKey(Color.yellow, 0.5f), new GradientColorKey(Color.red, 1f) },
        };
        j.stopLoopRate = 1.5f;
        return j;
    }

    // ---------------- zombies ----------------

    // Child 0 is the skin (ZombieRagdoll, Animator), turned -90 degrees so that its forward points
    // where ZombieController's yaw formula aims; child 1 the attack hand ("bleeder" trigger).
    static GameObject BuildZombie(string name, int gender)
    {
        var root = new GameObject(name);
        root.layer = MatchLayers.Zombie;
        Rigidbody rb = root.AddComponent<Rigidbody>();
        CapsuleCollider body = root.AddComponent<CapsuleCollider>();
        body.radius = 0.3f;
        body.height = 1.8f;
        body.center = new Vector3(0f, 0.9f, 0f);
        ZombieController controller = root.AddComponent<ZombieController>();
        root.AddComponent<ZombieAnimator>();
        ZombieAttributesManager attributes = root.AddComponent<ZombieAttributesManager>();
        ZombieHazardManager hazards = root.AddComponent<ZombieHazardManager>();
        AudioSource growl = Audio(root, null);
        IntervalSoundPlayer sounds = root.AddComponent<IntervalSoundPlayer>();
        ZombieSoundsManager attackSounds = root.AddComponent<ZombieSoundsManager>();

        GameObject skin = MapKit.Obj("Skin", root.transform, Vector3.zero, MatchLayers.Ragdoll);
        skin.transform.localRotation = Quaternion.Euler(0f, -90f, 0f);
        Animator animator = skin.AddComponent<Animator>();
        ZombieRagdoll ragdoll = skin.AddComponent<ZombieRagdoll>();
        GameObject bip = MapKit.Obj("Bip001", skin.transform);
        GameObject pelvis = MapKit.Obj("Bip001 Pelvis", bip.transform, new Vector3(0f, 0.95f, 0f));
        Rigidbody pelvisRb = pelvis.AddComponent<Rigidbody>();
        pelvisRb.isKinematic = true;
        BoxCollider limbs = pelvis.AddComponent<BoxCollider>();
        limbs.center = new Vector3(0f, -0.15f, 0f);
        limbs.size = new Vector3(0.5f, 1.6f, 0.4f);
        MatchTables.AddZombieParts(skin.transform);   // children 1-9: heads, bodies, legs
        SwiftShadow shadow = MapKit.Obj("BlobShadow", skin.transform).AddComponent<SwiftShadow>();

        GameObject hand = MapKit.Obj("AttackHand", root.transform, Vector3.zero, MatchLayers.IgnoreRaycast);
        hand.tag = "bleeder";
        BoxCollider handTrigger = MapKit.TriggerBox(hand, new Vector3(0f, 1.2f, 0f), new Vector3(2f, 0.6f, 2f));
        handTrigger.enabled = false;

        GameObject emerge = MapKit.Obj("EmergeParticles", root.transform, Vector3.zero, MatchLayers.Effects);
        emerge.AddComponent<ParticleSystem>().Play();
        emerge.SetActive(false);

        controller.zombieRagdoll = ragdoll;
        controller.attackHand = handTrigger;
        controller.intervalSoundPlayer = sounds;
        controller.skinTransform = skin.transform;
        controller.blockingCheckLayer = MatchLayers.Solid;
        controller.emergePs = emerge;
        controller.moveSpeed = 3f;
        controller.attackRange = 1.2f;

        root.GetComponent<ZombieAnimator>().anim = animator;
        attributes.zombieSkinProperties_SO = MatchTables.ZombieSkins;
        attributes.skinTransform = skin.transform;
        attributes.gender = gender;
        hazards.BloodParticleSystem = BloodParticles;
        hazards.stabSound = MatchAssets.Clip("ZombieStab");
        sounds.audioSource = growl;
        sounds.audioClips = MatchAssets.Clips(name + "Growl", 3);
        sounds.minInterval = 3f;
        sounds.maxInterval = 8f;
        attackSounds.attackAudioClips = MatchAssets.Clips(name + "Attack", 2);
        attackSounds.intervalSoundPlayer = sounds;

        ragdoll.mainRigidBody = rb;
        ragdoll.blobShadow = shadow;
        ragdoll.intervalSoundPlayer = sounds;
        ragdoll.zombieDeathClip = MatchAssets.Clip(name + "Death");
        return EngineHost.MakePrefab(root);
    }
}
