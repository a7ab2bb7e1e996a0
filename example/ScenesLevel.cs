// The campaign level "Level_N" (one placeholder level for every N of LevelManager) and the player prefab
// with its ragdoll. Ground top is y = 0; the player faces left (its head side): carrot and goal lie
// left of the spawn, the hazards right of it. A jump tilted 40 degrees right lands 1.785 further, so the
// stalagmites and the spring sit at such landing spots, the spike pit, kill zone, water and a hole
// over the game-over trigger about 0.75 past one (a jump tilted 10 degrees), passed over by full jumps.
using System;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The player prefab under the prefabs holder: Player and PlayerBody on the chest's Rigidbody,
    /// its body parts, leg joints, ground and grab checkers, sounds, effects, models, ears and ragdoll.</summary>
    public static GameObject PlayerPrefab()
    {
        var p = Obj("Player", prefabs.gameObject);
        var rb = p.AddComponent<Rigidbody>();
        // Position z and rotation about x and y are frozen, so the chest moves in the x-y plane
        // and turns only about z. The ragdoll's Rigidbody gets no such constraints.
        rb.mass = 5;
        rb.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
        // Limbs uses p itself as the Chest part, so the chest's box and BodyPart sit on the
        // Rigidbody's object.
        var parts = Limbs(p);
        parts["Head"].AddComponent<ConfigurableJoint>();
        var drown = Obj("DrownChecker", parts["Head"]).AddComponent<SphereCollider>();
        drown.isTrigger = true;
        drown.radius = 0.1f;
        // The ground checker is a 1.2 square centred on the chest. The grab checker spans x -0.75
        // to -0.35, reaching past the head (centred at -0.386) on the side the player faces.
        var ground = Checker(p, "GroundChecker", 0, 0, 1.2f, 1.2f);
        var grab = Checker(p, "GrabChecker", -0.55f, -0.15f, 0.4f, 0.5f);
        // By this point Limbs, the drown sphere and both checkers exist, so every collider of the
        // player is ignored, the checkers' own triggers included. A collider added after this line
        // is not in the list.
        ground.IgnoredColliders = new List<Collider>(p.GetComponentsInChildren<Collider>());
        // The list is a copy, so changing one checker's list leaves the other's alone.
        grab.IgnoredColliders = new List<Collider>(ground.IgnoredColliders);
        var effects = Obj("SoundEffects", p).AddComponent<AudioSource>();
        var (model, earR, earL) = Models(p, parts["Head"]);
        var shadow = Obj("Shadow", p, 0, -0.5f);
        shadow.AddComponent<LockRotation>();
        // The Y scale rises to 1.15 at 0.1 after a jump and is back to 1 at 0.3. The grab emission
        // falls from 30 at 0 stamina points to 5 at 1000.
        var player = Add<Player>(p, "GroundChecker", ground, "model_Body", model, "modelEar_R", earR, "modelEar_L", earL, "AudioSource_SoundEffects", effects,
            "AudioSource_Voice", Obj("Voice", p).AddComponent<AudioSource>(), "shadowProjector", shadow.AddComponent<Projector>(),
            "TimeAfterJumpVsYScale", Curve(0, 1, 0.1f, 1.15f, 0.3f, 1), "DrownTimeVsBubbleEmitRate", Curve(0, 1, 3, 8), "BubblePrefab", Effect("Bubble", 1, true),
            "GrabStaminaPoints_Vs_ParticleEmissionRate", Curve(0, 30, 1000, 5));
        // Each voice list holds one one-second clip named after its field.
        foreach (var voice in new[] { "V_JumpFail", "V_JumpSuccess", "V_Impact", "V_ScreamShort", "V_ScreamLong", "V_ImpaleNonLethal", "V_ImpaleLethal" })
            Set(player, voice, new List<AudioClip> { new AudioClip(voice, 1) });
        // The chest is the Player object itself. Each PlayerPrefab call also builds a new ragdoll
        // prefab.
        var body = Add<PlayerBody>(p, "Chest", p, "Head", parts["Head"].GetComponent<BodyPart>(), "RagdollPrefab", RagdollPrefab(), "GrabChecker", grab,
            "AudioSource_SoundEffects", effects, "NeckIsBreakable", true, "NeckBreakForce", 430f, "GrabJoint_BreakForce", 200f);
        foreach (var n in new[] { "Hips", "ArmUpper_R", "ArmUpper_L", "ArmLower_R", "ArmLower_L" }) Set(body, n, parts[n]);
        // Only thighs and shins get HingeJoints; the arms have none.
        foreach (var n in new[] { "Thigh_L", "Thigh_R", "Shin_L", "Shin_R" }) Set(body, "LegJoint_" + n, parts[n].AddComponent<HingeJoint>());
        // An angular velocity of -10 maps to an ear angle of -60, and 10 maps to 60.
        Add<PlayerEars>(p, "CenterRigidBody", rb, "Ear_R", earR.gameObject, "Ear_L", earL.gameObject, "AngVelVsEarAngle", Curve(-10, -60, 10, 60));
        return p;
    }

    /// <summary>The ragdoll prefab: PlayerRagdoll on the chest's Rigidbody with the same parts.</summary>
    static GameObject RagdollPrefab()
    {
        var r = Obj("Ragdoll", prefabs.gameObject);
        r.AddComponent<AudioSource>();
        // The chest mass is the same as the player's, but the ragdoll has no constraints and no
        // head or leg joints.
        r.AddComponent<Rigidbody>().mass = 5;
        var parts = Limbs(r);
        var (model, earR, earL) = Models(r, parts["Head"]);
        var ragdoll = Add<PlayerRagdoll>(r, "model_Body", model, "modelEar_R", earR, "modelEar_L", earL, "BloodPrefab", Effect("Blood", 1, false),
            "Prefab_DespawnParticles", Effect("DespawnSmoke", 1, true), "Despawn_ScaleVsTime", Curve(0, 1, 0.5f, 0));
        // Every key, Chest included, is set on the field of that name, so PlayerRagdoll's fields
        // follow the part names.
        foreach (var part in parts) Set(ragdoll, part.Key, part.Value);
        return r;
    }

    /// <summary>The body parts on a chest object (the Player's or the ragdoll's root): each a BodyPart on a box.</summary>
    static Dictionary<string, GameObject> Limbs(GameObject chest)
    {
        var parts = new Dictionary<string, GameObject> { ["Chest"] = chest };
        void Part(string name, string type, float x, float y, float z, float w, float h)
        {
            // Chest is already in the dictionary and reuses the root. Every other part is a new
            // child, stored under its name.
            var go = name == "Chest" ? chest : parts[name] = Obj(name, chest, x, y, z);
            go.AddComponent<BoxCollider>().size = new Vector3(w, h, 0.4f);
            // Enum.Parse throws if the type name is not a BodyPartType member. Only Chest and Head
            // are critical.
            Add<BodyPart>(go, "PartType", Enum.Parse<BodyPartType>(type), "IsCritical", type == "Chest" || type == "Head");
        }
        Part("Chest", "Chest", 0, 0, 0, 0.4f, 0.4f);
        // The head lies left, on the facing side, and the hips lie right.
        Part("Head", "Head", -0.386f, 0, 0, 0.3f, 0.3f);
        Part("Hips", "Hips", 0.2f, 0, 0, 0.2f, 0.3f);
        // Right limbs sit at z -0.1, nearer the camera at z -6; left limbs sit at 0.1.
        foreach (var (side, s, z) in new[] { ("R", "Right", -0.1f), ("L", "Left", 0.1f) })
        {
            Part("ArmUpper_" + side, "ArmUpper" + s, -0.2f, -0.2f, z, 0.1f, 0.15f);
            Part("ArmLower_" + side, "ArmLower" + s, -0.2f, -0.35f, z, 0.1f, 0.2f);
            Part("Thigh_" + side, "Thigh" + s, 0.15f, -0.2f, z, 0.1f, 0.15f);
            Part("Shin_" + side, "Shin" + s, 0.15f, -0.35f, z, 0.1f, 0.2f);
        }
        // The head is the only part given its own Rigidbody. The chest's Rigidbody must be added
        // by the caller.
        parts["Head"].AddComponent<Rigidbody>().mass = 0.8f;
        return parts;
    }

    /// <summary>The body model (its third material takes the player colour) and the two ears on the head.</summary>
    static (SkinnedMeshRenderer, MeshRenderer, MeshRenderer) Models(GameObject owner, GameObject head)
    {
        var model = Obj("Model", owner).AddComponent<SkinnedMeshRenderer>();
        // The body model has three materials; the third takes the player colour.
        model.materials = new[] { new Material(), new Material(), new Material() };
        MeshRenderer Ear(string name) { var ear = Obj(name, head).AddComponent<MeshRenderer>(); ear.materials = new[] { new Material() }; return ear; }
        return (model, Ear("Ear_R"), Ear("Ear_L"));
    }

    /// <summary>A trigger box with a CollisionChecker under the player.</summary>
    static CollisionChecker Checker(GameObject p, string name, float x, float y, float w, float h)
    {
        var go = Obj(name, p, x, y);
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        // Checker boxes are 0.6 deep, while the body parts are 0.4.
        box.size = new Vector3(w, h, 0.6f);
        return go.AddComponent<CollisionChecker>();
    }

    /// <summary>An effect prefab that removes itself: after its particles' duration, or a timer.</summary>
    static GameObject Effect(string name, float seconds, bool particles)
    {
        var go = Obj(name, prefabs.gameObject);
        // A particle effect removes itself when its system completes. A timer effect is created
        // with its timer already activated.
        if (particles) { go.AddComponent<ParticleSystem>().duration = seconds; go.AddComponent<DestroyOnParticleSystemComplete>(); }
        else Add<DestroyAfterTime>(go, "DestroyAfterSeconds", seconds, "Activated", true);
        return go;
    }

    /// <summary>A static box, or a trigger box, centred at x, y.</summary>
    static GameObject Box(string name, float x, float y, float w, float h, bool trigger = false, GameObject parent = null)
    {
        var go = Obj(name, parent, x, y);
        var box = go.AddComponent<BoxCollider>();
        // Level boxes are 2 deep.
        box.size = new Vector3(w, h, 2);
        box.isTrigger = trigger;
        return go;
    }

    static GameObject Body(GameObject go, float mass)
    {
        go.AddComponent<Rigidbody>().mass = mass;
        // Every Body also gets a ResettableTransform.
        go.AddComponent<ResettableTransform>();
        return go;
    }

    /// <summary>The main camera with PlayerCamera, and the screen fader.</summary>
    static GameObject PlayerView()
    {
        Obj("ScreenFader").AddComponent<Image>().gameObject.AddComponent<ScreenFader>();
        var camera = Obj("PlayerCamera", null, 0, 1, -6);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        Add<PlayerCamera>(camera, "DistanceToDesiredPositionVsSmoothTime", Curve(0, 0.3f, 5, 0.1f), "PlayerDistanceHorizontalVsCameraZPosition", Curve(0, 8, 20, 30));
        return camera;
    }

    static void Level(int index)
    {
        var prefab = PlayerPrefab();
        Obj("PlayerManager").AddComponent<PlayerManager>();
        KeptMusicManager();
        // index is the CampaignLevels key. Its WorldIndex is cast straight to Music with no check,
        // so Music values must line up with the world indices.
        Add<SetMusicTrackOnStart>(Obj("WorldMusic"), "Track", (Music)LevelManager.CampaignLevels[index].WorldIndex);
        // Backdrop is a child of the camera, with its position forced to z 30.
        Add<ForcePosition>(Obj("Backdrop", PlayerView()), "Position", new Vector3(0, 0, 30));
        // Both spawners share one player prefab. The second spawner stands 1.5 left of the first
        // and sets PlayerIndex 2.
        Add<PlayerSpawner>(Obj("PlayerSpawner_1"), "PlayerPrefab", prefab);
        Add<PlayerSpawner>(Obj("PlayerSpawner_2", null, -1.5f), "PlayerIndex", 2, "PlayerPrefab", prefab);

        // Each segment's top is at y 0; the first, for example, is centred at -5.045 and is 13.91
        // wide. The gaps are each 1.4 wide: the spike pit (1.91 to 3.31, centre 2.61), the pool
        // (9.05 to 10.45, centre 9.75) and the hole over the game-over trigger (10.835 to 12.235).
        foreach (var (from, to) in new[] { (-12f, 1.91f), (3.31f, 9.05f), (10.45f, 10.835f), (12.235f, 40f) })
            Box("Ground", (from + to) / 2, -0.5f, to - from, 1);
        // The pit floor's top is y -1.5, where the spikes box (y -1.5 to -0.3) rests. The pool
        // floor's top is -1.2, and the water fills -1.2 to -0.1.
        Box("PitFloor", 2.61f, -2, 1.4f, 1);
        Box("PoolFloor", 9.75f, -1.7f, 1.4f, 1);
        // The crate and the carrot are centred at half their height, so they rest on the ground at
        // y 0.
        var crate = Body(Box("Crate", 0.7f, 0.25f, 0.5f, 0.5f), 1);
        crate.GetComponent<Rigidbody>().drag = 3;
        Add<AddForceOnKicked>(crate, "KickForce", 10f);
        var carrot = Body(Box("Carrot", -0.8f, 0.1f, 0.2f, 0.2f), 0.05f);
        Add<Carrot>(carrot, "Model", Obj("CarrotModel", carrot));
        var token = Box("HiddenToken", 1, 1.1f, 0.5f, 0.5f, true);
        token.AddComponent<AudioSource>();
        Add<HiddenToken>(token, "CarrotModel", Obj("TokenModel", token), "ScaleVsTimeSinceFound", Curve(0, 1, 1.5f, 0), "RotRateVsTimeSinceFound", Curve(0, 90, 1.5f, 720));
        // The goal's bottom edge is at y 0.1, just above the ground.
        var goal = Box("LevelGoal", -3.5f, 0.6f, 1, 1, true);
        goal.AddComponent<StudioEventEmitter>().Params = MenuParams("Parameter 1", "End", "Volume");
        var wormhole = Obj("Wormhole", goal);
        Add<LevelGoal>(goal, "Model", wormhole, "PlayerLerpEndTarget", wormhole.transform, "RagdollSuckInTimeVsRagdollScale", Curve(0, 1, 1, 0), "EndTimeVsWormholeScale", Curve(0, 1, 1, 0));

        var spikes = Box("Spikes", 2.61f, -0.9f, 1.4f, 1.2f, true);
        spikes.AddComponent<AudioSource>();
        // The side collider is placed -0.65 from the spikes' centre at 2.61, so it spans x 1.91 to
        // 2.01, flush with the pit's left edge.
        Add<Spikes>(spikes, "SideCollider", Box("SideCollider", -0.65f, 0, 0.1f, 1.2f, false, spikes), "ImpactSpeedVsBleedCount", Curve(0, 5, 10, 30));
        var stalagmite = Box("Stalagmite", 5.33f, 3, 0.8f, 2, true);
        // The centre offset of -2 moves the trigger from the stalagmite at y 3 down to y 0 to 2,
        // the space beneath it.
        stalagmite.GetComponent<BoxCollider>().center = new Vector3(0, -2, 0);
        var tip = Body(Box("StalagmiteTip", 0, 0, 0.2f, 0.6f, false, stalagmite), 1);
        tip.GetComponent<Rigidbody>().isKinematic = true;
        Box("TipTrigger", 0, -0.2f, 0.15f, 0.3f, true, tip);
        // Arguments are evaluated left to right, so the Stalagmite component exists before
        // GetComponent<Stalagmite>() looks for it.
        Set(stalagmite.AddComponent<Stalagmite>(), "Tip", Add<StalagmiteTip>(tip, "stalagmite", stalagmite.GetComponent<Stalagmite>()));
        var tipNew = Body(Obj("StalagmiteTipNew", null, 7.115f, 3), 1);
        tipNew.GetComponent<Rigidbody>().isKinematic = true;
        tipNew.AddComponent<MeshCollider>().size = new Vector3(0.1f, 1.6f, 1);
        // TipPoint at -0.8 is the lower end of the 1.6-tall collider. The z rotation goes 0, then
        // 8 at 0.25, then back to 0 at 0.5.
        Add<StalagmiteTipNew>(tipNew, "TipTransform", Obj("TipPoint", tipNew, 0, -0.8f).transform, "TipRadius", 0.2f, "PrefallTimeVsZRot", Curve(0, 0, 0.25f, 8, 0.5f, 0));
        Box("Water", 9.75f, -0.65f, 1.4f, 1.1f, true).AddComponent<SwimmingArea>();
        var spring = Box("SpringTrap", 14.255f, 0.1f, 0.8f, 0.2f);
        spring.transform.rotation = Quaternion.Euler(-80, 90, 0);
        spring.AddComponent<AudioSource>();
        // The platform rises to 0.4 at 0.1 and is back at 0 by 1.
        Add<SpringTrap>(spring, "PlatformHeightVsTime", Curve(0, 0, 0.1f, 0.4f, 1, 0));
        // The kill zone spans y 0 to 0.4, on top of the ground.
        Box("KillZone", 4.3f, 0.2f, 0.4f, 0.4f, true).AddComponent<LevelBlockKillZone>();
        // The trigger spans x -20 to 40 at y -9 to -7, below every floor, so anything falling
        // through a gap reaches it.
        Box("GameOverTrigger", 10, -8, 60, 2, true).AddComponent<GameOverTrigger>();
        Ambience();
        Obj("GameManager").AddComponent<CampaignGameManager>();
    }

    /// <summary>The level's ambient motion, effect helpers and minecart track.</summary>
    static void Ambience()
    {
        Add<FloatBetweenPoints>(Obj("FloatingIsland", null, -6, 3), "HeightVsTime", Curve(0, 0, 0.5f, 0.5f, 1, 0), "Duration", 2f);
        Add<LightIntensityVsTime>(Obj("Lantern", null, -1, 2).AddComponent<Light>().gameObject, "IntensityVsTime", Curve(0, 0.5f, 1, 1, 2, 0.5f));
        var cloudPath = Obj("CloudPath", null, 0, 10, 25);
        // The cloud bounds sit 30 left and 50 right of the path at (0, 10, 25). The spawned list
        // starts empty.
        Add<CloudSpawner>(cloudPath, "CloudPrefabs", new List<GameObject> { Obj("LevelCloud", prefabs.gameObject) }, "StartBounds", Box("CloudStart", -30, 0, 4, 6, true, cloudPath).GetComponent<BoxCollider>(),
            "EndBounds", Box("CloudEnd", 50, 0, 4, 6, true, cloudPath).GetComponent<BoxCollider>(), "SpawnedClouds", new List<GameObject>());
        Add<MoveVsTime>(Obj("Cloud", null, -10, 6, 5), "TimeVsOffsetX", Curve(0, 0, 10, 5), "TimeVsOffsetY", Curve(0, 0, 1, 0), "TimeVsOffsetZ", Curve(0, 0, 1, 0));
        Add<ForceRotation>(Obj("Sun").AddComponent<Light>().gameObject, "Rotation", new Vector3(50, -30, 0), "TransformType", TransformType.World, "UpdateType", UpdateType.LateUpdate);
        var branch = Box("Branch", -8, 2, 1, 0.2f);
        var rock = Body(Box("Rock", -8, 4, 0.4f, 0.4f), 2);
        rock.AddComponent<AudioSource>();
        var thud = Obj("Thud", prefabs.gameObject);
        thud.AddComponent<AudioSource>().clip = new AudioClip("Thud", 0.5f);
        thud.AddComponent<DestroyOnAudioSourceFinishedPlaying>();
        Add<ImpactEmitter>(rock, "Emitter", thud, "EmissionPerImpact", 3);
        Add<SoundOnCollision>(rock, "CollisionSpeedVsVolume", Curve(0, 0, 10, 1));
        // The rock starts 2 above the branch at x -8 and ignores collisions with it.
        Add<IgnoreCollisionWith>(rock, "IgnoreColWith", branch.GetComponent<Collider>());
        Add<SoundEffectEmitter>(Obj("Waterfall", null, 10, 1), "SoundEffectClip", new AudioClip("Waterfall", 3));
        var tree = Box("Tree", -7, 1, 0.3f, 2);
        Add<Tree>(tree, "TreeTrunk", tree.GetComponent<Collider>(), "TreeBushes", new List<Collider> { Box("Bush", 0, 1, 1, 1, false, tree).GetComponent<Collider>(), Box("Bush", 0.3f, 1.2f, 1, 1, false, tree).GetComponent<Collider>() });
        // The track is placed at x 30, with heights 0 at 0, 1 at 2 and 0 at 4 in track-local x.
        // The host's track command reads this track.
        Add<MinecartCurveTrack>(Obj("MinecartTrack", null, 30, 0), "Track_XvsY", Curve(0, 0, 2, 1, 4, 0));
    }
}
