// The host's part: builds the match scenes "Map Two", "Map Three" and "Map Four" (and, through
// TutorialScene, "Map Tutorial") from the game's own components: the game manager, overlays,
// notifications, UI with its panels and inventory list, chat, spawn points, doors, quality, voice
// chat, the camera on its pivot, ground and scenery. Only what the code looks up; blank art.
using System.Collections.Generic;
using System.Reflection;
using Photon.Pun;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class MapScene
{
    public static readonly string[] MapNames = { "Map Two", "Map Three", "Map Four" };

    // ---- what tests reach (refilled by every scene build) ----
    public static GameObject GameManager;           // InGameTimeManager, ScoreboardManager, ZombieModeManager and AirDropManager (not in the tutorial), InGameConnection, KD_Tracker, TeamManager
    public static GameObject Canvas;                // InGameOverlayManager and UIManager
    public static UIManager UI;
    public static Camera MainCamera;                // CameraController, CameraShake; its parent is the pivot
    public static OkWindow OkWindow;
    public static ChatManager Chat;
    public static InputField ChatInput;
    public static NotificationManager Notifications;
    public static SpawnPointsManager SpawnPoints;
    public static RoomDoorsSynchroniser DoorsRoot;
    public static readonly List<DoorSyncManager> Doors = new List<DoorSyncManager>();
    public static readonly List<Collider> DoorTriggers = new List<Collider>();   // tagged "door"
    public static GameObject Ground;                // layer 8; its top is at y = 0
    public static GameObject KillZone;              // "KillCollider" trigger far below the map
    public static InGameQuality Quality;
    public static InGameVoiceChatManager VoiceChat;
    // Buttons by the handler they are wired to: "_ToggleVoiceSettings", "_ToggleScoreboard_Button",
    // "_Ok_Button"; plus "DoorAction", "OkButton1", "OkButton2" (listeners added by the code).
    public static readonly Dictionary<string, Button> Buttons = new Dictionary<string, Button>();
    // Scenery running the game's scene behaviours, by the behaviour's class name (AxisRotator,
    // StageLightMotion, CloudGenerator, MatTexMover, RawImageScroller, BoundsChecker, Camrend,
    // ScreenPlane, IntervalSoundPlayer, CustomBoxCollider, LaunchArcRenderer, ObjectReflectionSetting,
    // PlanarRealtimeReflection, ButtonAnimationManager, ButtonMouseDown).
    public static readonly Dictionary<string, GameObject> Scenery = new Dictionary<string, GameObject>();

    public const int ChatViewId = 1;                // scene PhotonViews: chat 1, doors 2, 3, ...

    // Registers every match scene and network prefab; call after every EngineHost.Reset.
    public static void Register()
    {
        MatchAssets.Create();
        MatchLayers.SetCollisions();
        MatchTables.Create();
        MatchPrefabs.Create();
        EngineHost.RegisterScene(MapNames[0], () => BuildMatch(Layouts[0]));
        EngineHost.RegisterScene(MapNames[1], () => BuildMatch(Layouts[1]));
        EngineHost.RegisterScene(MapNames[2], () => BuildMatch(Layouts[2]));
        EngineHost.RegisterScene(TutorialScene.SceneName, TutorialScene.Build);
    }

    // ---------------- layouts ----------------

    internal class Layout
    {
        public string name;
        public Vector3 groundSize;
        public Vector3[] blueSpawns, redSpawns;
        public Vector3[] doors;          // door positions (each faces +z)
        public Vector3 housePosition;
        public bool tutorial;
    }

    static readonly Layout[] Layouts =
    {
        new Layout
        {
            name = "Map Two", groundSize = new Vector3(60f, 4f, 60f),
            blueSpawns = new[] { new Vector3(-10f, 0f, -20f), new Vector3(0f, 0f, -20f), new Vector3(10f, 0f, -20f) },
            redSpawns = new[] { new Vector3(-10f, 0f, 20f), new Vector3(0f, 0f, 20f), new Vector3(10f, 0f, 20f) },
            doors = new[] { new Vector3(15f, 0f, -5f), new Vector3(-15f, 0f, 5f) },
            housePosition = new Vector3(15f, 0f, 0f),
        },
        new Layout
        {
            name = "Map Three", groundSize = new Vector3(80f, 4f, 40f),
            blueSpawns = new[] { new Vector3(-30f, 0f, -10f), new Vector3(-30f, 0f, 0f), new Vector3(-30f, 0f, 10f) },
            redSpawns = new[] { new Vector3(30f, 0f, -10f), new Vector3(30f, 0f, 0f), new Vector3(30f, 0f, 10f) },
            doors = new[] { new Vector3(0f, 0f, -6f), new Vector3(0f, 0f, 6f), new Vector3(-12f, 0f, 0f) },
            housePosition = new Vector3(0f, 0f, 0f),
        },
        new Layout
        {
            name = "Map Four", groundSize = new Vector3(50f, 4f, 50f),
            blueSpawns = new[] { new Vector3(-18f, 0f, -18f), new Vector3(-18f, 0f, -8f), new Vector3(-8f, 0f, -18f) },
            redSpawns = new[] { new Vector3(18f, 0f, 18f), new Vector3(18f, 0f, 8f), new Vector3(8f, 0f, 18f) },
            doors = new[] { new Vector3(0f, 0f, -4f) },
            housePosition = new Vector3(0f, 0f, 0f),
        },
    };

    // ---------------- the match scene ----------------

    internal static GameObject BuildMatch(Layout layout)
    {
        Doors.Clear();
        DoorTriggers.Clear();
        Buttons.Clear();
        Scenery.Clear();

        // 1. the canvas first: InGameConnection's Awake may already need the overlays.
        BuildCanvas(out InGameOverlayManager overlays, out Text timerMessage, out Text matchTimer, out Image loadingImage);

        // 2. quality before the scenery whose ObjectReflectionSetting reads InGameQuality.instance.
        var qualityGo = new GameObject("InGameQuality");
        Quality = qualityGo.AddComponent<InGameQuality>();
        Quality.settingsData = MatchTables.Settings;

        // 3. the game manager
        GameManager = new GameObject("GameManager");
        InGameTimeManager time = GameManager.AddComponent<InGameTimeManager>();
        ScoreboardManager scoreboard = GameManager.AddComponent<ScoreboardManager>();
        if (!layout.tutorial)
        {
            ZombieModeManager zombies = GameManager.AddComponent<ZombieModeManager>();
            zombies.zombie_M_Prefab = MatchPrefabs.ZombieMale;
            zombies.zombie_F_Prefab = MatchPrefabs.ZombieFemale;
            zombies.zombiePhaseData = MatchTables.ZombiePhases;
            zombies.okWindow = OkWindow;
            zombies.allZombies = new List<GameObject>();
            GameManager.AddComponent<AirDropManager>().airDropData = MatchTables.AirDrops;
        }
        InGameConnection connection = GameManager.AddComponent<InGameConnection>();
        connection.menuScene = "MainMenu";
        connection.okWindow = layout.tutorial ? null : OkWindow;   // no window: Escape ends the tutorial
        GameManager.AddComponent<KD_Tracker>();
        GameManager.AddComponent<TeamManager>();

        time.GameTypeData = MatchTables.GameTypes;
        time.messageText = timerMessage;
        time.matchTimerText = matchTimer;
        time.levelsData = MatchTables.Levels;
        time.loadingScreenImage = loadingImage;
        time.Ghost = MatchPrefabs.Ghost;
        typeof(InGameTimeManager).GetField("playerPrefab", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(time, MatchPrefabs.Player);
        scoreboard.GameTypeData = MatchTables.GameTypes;
        BuildScoreboards(scoreboard);

        var voiceGo = new GameObject("InGameVoiceChatManager");
        VoiceChat = voiceGo.AddComponent<InGameVoiceChatManager>();
        VoiceChat.uIManager = UI;
        Buttons["_ToggleVoiceSettings"].onClick.AddPersistentListener(VoiceChat, "_ToggleVoiceSettings");
        Buttons["_ToggleScoreboard_Button"].onClick.AddPersistentListener(scoreboard, "_ToggleScoreboard_Button");

        // 4. camera on its pivot
        var pivot = new GameObject("CameraPivot");
        pivot.transform.position = new Vector3(0f, 12f, -20f);
        pivot.transform.LookAt(Vector3.zero);
        GameObject camGo = MapKit.Obj("Main Camera", pivot.transform);
        camGo.tag = "MainCamera";
        MainCamera = camGo.AddComponent<Camera>();
        camGo.AddComponent<CameraController>();
        camGo.AddComponent<CameraShake>();

        // 5. the world
        var light = new GameObject("Directional Light");
        light.transform.rotation = Quaternion.Euler(50f, -30f, 0f);
        light.AddComponent<Light>().shadows = LightShadows.Soft;

        BuildGround(layout);
        BuildSpawnPoints(layout);
        if (layout.doors.Length > 0) BuildDoors(layout);
        BuildScenery(layout);
        return GameManager;
    }

    // ---------------- UI ----------------

    static void BuildCanvas(out InGameOverlayManager overlays, out Text timerMessage, out Text matchTimer, out Image loadingImage)
    {
        Canvas = MapKit.UI("Canvas", null);
        Canvas.AddComponent<Canvas>();
        overlays = Canvas.AddComponent<InGameOverlayManager>();
        UI = Canvas.AddComponent<UIManager>();
        Transform c = Canvas.transform;

        // a scrolling sky behind everything
        GameObject sky = MapKit.UI("SkyBackground", c);
        sky.AddComponent<RawImage>().texture = new Texture2D { name = "Sky" };
        sky.AddComponent<RawImageScroller>().x = true;
        sky.GetComponent<RawImageScroller>().moveSpeed = 0.01f;
        Scenery["RawImageScroller"] = sky;

        // ---- controls and gameplay panels ----
        GameObject controls = MapKit.UI("ControlsPanel", c);
        foreach (string n in new[] { "Joystick", "JumpButton", "ThrowItemButton", "MeleeButton", "JetButton" }) MapKit.Img(controls.transform, n);
        GameObject panel = MapKit.UI("UiPanel", c);
        GameObject ghostControls = MapKit.UI("GhostControlsPanel", c);
        MapKit.Img(ghostControls.transform, "GhostJoystick");
        ghostControls.SetActive(false);

        UI.ControlsPanel = controls;
        UI.UiPanel = panel;
        UI.GhostControlsPanel = ghostControls;
        UI.itemsData = MatchTables.Items;
        UI.InventoryUIList = MapKit.UI("InventoryList", panel.transform).transform;
        UI.SelectedImage = MapKit.Img(panel.transform, "SelectedImage").transform;
        UI.inventoryButtonsPrefab = MatchPrefabs.InventoryButton;
        GameObject explosionTimer = MapKit.Img(panel.transform, "ExplosionTimer").gameObject;
        UI.explosionTimeFill = MapKit.Img(explosionTimer.transform, "ExplosionTimeFill");
        explosionTimer.SetActive(false);
        UI.fireMeterUI = MapKit.Img(panel.transform, "FireMeter").gameObject;
        UI.fireBarFill = MapKit.Img(UI.fireMeterUI.transform, "FireBarFill");
        UI.fireMeterUI.SetActive(false);
        UI.bleedMeterUI = MapKit.Img(panel.transform, "BleedMeter").gameObject;
        UI.bleedBarFill = MapKit.Img(UI.bleedMeterUI.transform, "BleedBarFill");
        UI.bleedMeterUI.SetActive(false);

        Button voice = MapKit.MakeButton(panel.transform, "VoiceChatButton", null, null);
        Buttons["_ToggleVoiceSettings"] = voice;
        UI.voiceChatButtonImg = voice.GetComponent<Image>();
        UI.voiceChatButtonSprites = new[] { MatchAssets.Sprite("SpeakerOn"), MatchAssets.Sprite("SpeakerOff") };
        Buttons["_ToggleScoreboard_Button"] = MapKit.MakeButton(panel.transform, "ScoreboardButton", null, null);

        // the door button: listeners come from CharacterNetworkManager; it pops up and acts on press
        Button door = MapKit.MakeButton(c, "DoorActionButton", null, null);
        door.gameObject.AddComponent<Animator>();
        ButtonAnimationManager popUp = door.gameObject.AddComponent<ButtonAnimationManager>();
        popUp.animToPlay = 0;
        popUp.delay = 0.5f;
        popUp.buttonAudio = MatchAssets.Clip("ButtonPop");
        door.gameObject.AddComponent<ButtonMouseDown>();
        UI.doorActionButton = door;
        Buttons["DoorAction"] = door;
        Scenery["ButtonAnimationManager"] = door.gameObject;
        Scenery["ButtonMouseDown"] = door.gameObject;

        // chat
        GameObject chatGo = MapKit.UI("Chat", panel.transform);
        chatGo.AddComponent<PhotonView>().ViewID = ChatViewId;
        Chat = chatGo.AddComponent<ChatManager>();
        Chat.chatText = MapKit.Label(chatGo.transform, "ChatText", "");
        GameObject inputGo = MapKit.UI("ChatInput", chatGo.transform);
        inputGo.AddComponent<Image>();
        ChatInput = inputGo.AddComponent<InputField>();
        MapKit.Label(inputGo.transform, "Text", "");
        MapKit.Label(inputGo.transform, "Placeholder", "Say something...");
        ChatInput.onEndEdit.AddPersistentListener(Chat, "_OnEndEditChat");
        Chat.inputField = ChatInput;

        // ---- texts of the match ----
        matchTimer = MapKit.Label(c, "MatchTimerText", "00 : 00");

        // ---- overlays ----
        GameObject overlayHolder = MapKit.UI("Overlays", c);
        overlays.loadingOverlayScreen = MapKit.Overlay(overlayHolder.transform, "LoadingOverlay", "Loading", true, true, out _);
        overlays.connectingOverlayScreen = MapKit.Overlay(overlayHolder.transform, "ConnectingOverlay", "Connecting", true, true, out _);
        overlays.disconnectedOverlayScreen = MapKit.Overlay(overlayHolder.transform, "DisconnectedOverlay", "Loading", true, true, out _);
        // InGameTimeManager writes the countdown into this overlay's text itself
        overlays.begainTimerOverlayScreen = MapKit.Overlay(overlayHolder.transform, "BeginTimerOverlay", "", false, false, out timerMessage);
        overlays.AssignedTeamOverlayScreen = MapKit.Overlay(overlayHolder.transform, "AssignedTeamOverlay", "", false, true, out _);
        overlays.NotificationOverlayScreen = MapKit.Overlay(overlayHolder.transform, "NotificationOverlay", "", false, false, out Text notifText);
        overlays.ScoreboardOverlayScreen = MapKit.Overlay(overlayHolder.transform, "ScoreboardOverlay", "", false, false, out _);
        foreach (OverlayScreen o in new[] { overlays.begainTimerOverlayScreen, overlays.AssignedTeamOverlayScreen }) o.fadeSpeed = 1f;

        GameObject notifGo = MapKit.UI("NotificationManager", c);
        Notifications = notifGo.AddComponent<NotificationManager>();
        Notifications.NotifText = notifText;
        Notifications.inGameOverlayManager = overlays;

        loadingImage = MapKit.Img(c, "LoadingScreenImage");

        // ---- the OK window (questions of InGameConnection and ZombieModeManager) ----
        GameObject win = MapKit.UI("OkWindow", c);
        win.AddComponent<Image>();
        OkWindow = win.AddComponent<OkWindow>();
        OkWindow.msgText = MapKit.Label(win.transform, "Message", "");
        OkWindow.okButton = MapKit.MakeButton(win.transform, "OkButton", OkWindow, "_Ok_Button");
        Buttons["_Ok_Button"] = OkWindow.okButton;
        OkWindow.button_1 = MapKit.ChoiceButton(win.transform, "Button1");
        OkWindow.button_2 = MapKit.ChoiceButton(win.transform, "Button2");
        Buttons["OkButton1"] = OkWindow.button_1;
        Buttons["OkButton2"] = OkWindow.button_2;
        win.SetActive(false);
    }

    static void BuildScoreboards(ScoreboardManager scoreboard)
    {
        GameObject container = InGameOverlayManager_Scoreboard();
        scoreboard.DM_ScoreBoard = Board(container.transform, "DM_ScoreBoard", DeathmatchEntry());
        scoreboard.SU_ScoreBoard = Board(container.transform, "SU_ScoreBoard", SurvivalEntry());
    }

    static GameObject InGameOverlayManager_Scoreboard()
    {
        return Canvas.GetComponent<InGameOverlayManager>().ScoreboardOverlayScreen.mainContainerObject;
    }

    static ScoreBoard Board(Transform parent, string name, GameObject entryPrefab)
    {
        GameObject main = MapKit.UI(name, parent);
        main.AddComponent<Image>();
        var board = new ScoreBoard
        {
            mainContainerObject = main,
            listItemPrefab = entryPrefab,
            ScoreBoardHeading = MapKit.Label(main.transform, "Heading", ""),
        };
        GameObject teams = MapKit.UI("TeamNames", main.transform);
        board.TeamNamesHolder = teams;
        board.TeamNameAnimator = teams.AddComponent<Animator>();
        MapKit.Label(teams.transform, "BlueName", "Blue");
        MapKit.Label(teams.transform, "RedName", "Red");
        board.score_t0 = MapKit.Label(teams.transform, "BlueScore", "0");
        board.score_t1 = MapKit.Label(teams.transform, "RedScore", "0");
        board.tieIcon = MapKit.Img(teams.transform, "TieIcon").gameObject;
        board.listHolder = MapKit.UI("List", main.transform).transform;
        return board;
    }

    // Deathmatch row: background image; children 0-3 name, kills, deaths, score.
    static GameObject DeathmatchEntry()
    {
        GameObject go = MapKit.UI("DM_Entry", null);
        go.AddComponent<Image>();
        MapKit.Label(go.transform, "Name", "");
        MapKit.Label(go.transform, "Kills", "0");
        MapKit.Label(go.transform, "Deaths", "0");
        MapKit.Label(go.transform, "Score", "0");
        return EngineHost.MakePrefab(go);
    }

    // Survival row: background image; children 0 name, 1 lives, 2 the dead marker (hidden).
    static GameObject SurvivalEntry()
    {
        GameObject go = MapKit.UI("SU_Entry", null);
        go.AddComponent<Image>();
        MapKit.Label(go.transform, "Name", "");
        MapKit.Label(go.transform, "Lives", "0");
        MapKit.Img(go.transform, "DeadMarker").gameObject.SetActive(false);
        return EngineHost.MakePrefab(go);
    }

    // ---------------- world ----------------

    static void BuildGround(Layout layout)
    {
        var world = new GameObject("World");
        Ground = MapKit.Block("Ground", world.transform, new Vector3(layout.groundCenterX(), -layout.groundSize.y / 2f, 0f), layout.groundSize, MatchLayers.Ground, MatchAssets.Lit("Grass"));
        Ground.AddComponent<WalkSurfaceTypeDefiner>().surfaceType = WalkSurfaceTypeDefiner.SurfaceType.grass;

        // a raised wooden deck (its top 0.3 above the ground) and a house of walls around the layout's house spot
        Vector3 h = layout.housePosition;
        GameObject deck = MapKit.Block("WoodDeck", world.transform, h + new Vector3(0f, -0.45f, 0f), new Vector3(8f, 1.5f, 8f), MatchLayers.Ground, MatchAssets.Lit("Wood"));
        deck.AddComponent<WalkSurfaceTypeDefiner>().surfaceType = WalkSurfaceTypeDefiner.SurfaceType.wood;
        if (!layout.tutorial)
        {
            MapKit.Block("WallNorth", world.transform, h + new Vector3(0f, 1.5f, 4f), new Vector3(8f, 3f, 0.3f), MatchLayers.Baked, MatchAssets.Lit("Wall"));
            MapKit.Block("WallEast", world.transform, h + new Vector3(4f, 1.5f, 0f), new Vector3(0.3f, 3f, 8f), MatchLayers.Baked, MatchAssets.Lit("Wall"));
            MapKit.Block("WallWest", world.transform, h + new Vector3(-4f, 1.5f, 0f), new Vector3(0.3f, 3f, 8f), MatchLayers.Baked, MatchAssets.Lit("Wall"));
            GameObject concrete = MapKit.Block("ConcreteYard", world.transform, new Vector3(-h.x, -0.5f, -h.z + 10f), new Vector3(8f, 1f, 6f), MatchLayers.Ground, MatchAssets.Lit("Concrete"));
            concrete.AddComponent<WalkSurfaceTypeDefiner>().surfaceType = WalkSurfaceTypeDefiner.SurfaceType.concrete;
        }

        // the floor inside the house reflects (InGameQuality removes it without environment reflections)
        GameObject mirror = MapKit.Obj("ReflectiveFloor", world.transform, h + new Vector3(0f, 0.31f, 0f), MatchLayers.Ground);
        mirror.transform.localScale = new Vector3(7f, 0.01f, 7f);
        MapKit.Mesh(mirror, MatchAssets.Lit("Mirror"));
        mirror.AddComponent<PlanarRealtimeReflection>();
        Scenery["PlanarRealtimeReflection"] = mirror;

        // falling off the map
        KillZone = MapKit.Obj("KillZone", null, new Vector3(0f, -40f, 0f), MatchLayers.IgnoreRaycast);
        KillZone.tag = "KillCollider";
        MapKit.TriggerBox(KillZone, Vector3.zero, new Vector3(1000f, 10f, 1000f));
    }

    static void BuildSpawnPoints(Layout layout)
    {
        var root = new GameObject("SpawnPoints");
        SpawnPoints = root.AddComponent<SpawnPointsManager>();
        SpawnPoints.BlueSpawnsHolder = SpawnHolder(root.transform, "BlueSpawns", layout.blueSpawns, "SpawnBlue");
        SpawnPoints.RedSpawnsHolder = SpawnHolder(root.transform, "RedSpawns", layout.redSpawns, "SpawnRed");
    }

    static Transform SpawnHolder(Transform parent, string name, Vector3[] points, string material)
    {
        GameObject holder = MapKit.Obj(name, parent);
        for (int i = 0; i < points.Length; i++)
        {
            GameObject p = MapKit.Obj(name + "_" + i, holder.transform, points[i]);
            MapKit.Mesh(p, MatchAssets.Unlit(material));   // SpawnPointsManager hides these
        }
        return holder.transform;
    }

    // Door: DoorSyncManager with its PhotonView and sound; child 0 the hinge that turns (the panel
    // under it); child 1 holds the "door" trigger (its parent's parent is the door).
    static void BuildDoors(Layout layout)
    {
        var root = new GameObject("Doors");
        DoorsRoot = root.AddComponent<RoomDoorsSynchroniser>();
        for (int i = 0; i < layout.doors.Length; i++)
        {
            GameObject door = MapKit.Obj("Door_" + (i + 1), root.transform, layout.doors[i]);
            door.AddComponent<PhotonView>().ViewID = ChatViewId + 1 + i;
            door.AddComponent<AudioSource>().spatialBlend = 1f;
            DoorSyncManager d = door.AddComponent<DoorSyncManager>();
            d.doorOpenSounds = MatchAssets.Clips("DoorOpen", 2);
            d.doorCloseSounds = MatchAssets.Clips("DoorClose", 2);
            GameObject hinge = MapKit.Obj("Hinge", door.transform, new Vector3(-0.6f, 0f, 0f));
            MapKit.Block("Panel", hinge.transform, new Vector3(0.6f, 1.1f, 0f), new Vector3(1.2f, 2.2f, 0.1f), MatchLayers.Default, MatchAssets.Lit("DoorWood"));
            GameObject zone = MapKit.Obj("TriggerZone", door.transform);
            GameObject trigger = MapKit.Obj("DoorTrigger", zone.transform, Vector3.zero, MatchLayers.IgnoreRaycast);
            trigger.tag = "door";
            DoorTriggers.Add(MapKit.TriggerBox(trigger, new Vector3(0f, 1f, 0f), new Vector3(3f, 2f, 3f)));
            Doors.Add(d);
        }
    }

    // Scenery that runs the game's scene behaviours.
    static void BuildScenery(Layout layout)
    {
        var root = new GameObject("Scenery");
        float edge = layout.groundSize.z / 2f - 3f;

        GameObject windmill = MapKit.Obj("WindmillBlades", root.transform, new Vector3(-20f, 8f, edge), MatchLayers.Baked);
        MapKit.Mesh(windmill, MatchAssets.Lit("WindmillBlades"));
        windmill.AddComponent<AxisRotator>().RotationSpeed = new Vector3(0f, 0f, 45f);
        Scenery["AxisRotator"] = windmill;

        // StageLightMotion: child 0 turns around y, its child 0 around x; under that, child 0 the
        // blob shadow and child 1 the light's cone renderer.
        GameObject stage = MapKit.Obj("StageLight", root.transform, new Vector3(0f, 6f, -edge));
        StageLightMotion motion = stage.AddComponent<StageLightMotion>();
        motion.spotColor = new Color(1f, 0.3f, 0.8f);
        GameObject yaw = MapKit.Obj("Yaw", stage.transform);
        GameObject pitch = MapKit.Obj("Pitch", yaw.transform);
        MapKit.Obj("SpotShadow", pitch.transform).AddComponent<LostPolygon.SwiftShadows.SwiftShadow>();
        GameObject cone = MapKit.Obj("SpotCone", pitch.transform);
        MapKit.Mesh(cone, MatchAssets.Unlit("SpotCone"));
        cone.AddComponent<Light>().intensity = 2f;
        Scenery["StageLightMotion"] = stage;

        GameObject clouds = MapKit.Obj("Clouds", root.transform, new Vector3(0f, 0f, 0f));
        CloudGenerator cg = clouds.AddComponent<CloudGenerator>();
        cg.sphere = CloudSphere();
        cg.numberOfClouds = 4;
        cg.cloudSphereRadius = 80f;
        cg.heightFluc = 2f;
        cg.cloudSettings = new CloudSettings
        {
            minSpheres = 2, maxSpheres = 5, minDrop = 0.1f, maxDrop = 0.3f, forwardRadomness = 1f,
            sizeOverDistance = AnimationCurve.Linear(0f, 0.4f, 1f, 1f), closeness = 1f, maxSize = 4f,
        };
        Scenery["CloudGenerator"] = clouds;

        GameObject water = MapKit.Obj("Water", root.transform, new Vector3(0f, -3f, edge + 10f), MatchLayers.Default);
        water.transform.localScale = new Vector3(200f, 1f, 20f);
        MapKit.Mesh(water, MatchAssets.Lit("Water"));
        MatTexMover mover = water.AddComponent<MatTexMover>();
        mover.x = true;
        mover.moveSpeed = 0.05f;
        Scenery["MatTexMover"] = water;

        // an ambience zone around the middle: on while the camera is inside its bounds
        GameObject zone = MapKit.Obj("AmbienceZone", root.transform, new Vector3(0f, 5f, 0f));
        zone.transform.localScale = new Vector3(30f, 20f, 30f);
        MeshRenderer zoneRenderer = MapKit.Mesh(zone, MatchAssets.Unlit("AmbienceZone"));
        zoneRenderer.enabled = false;
        AudioSource ambience = zone.AddComponent<AudioSource>();
        ambience.clip = MatchAssets.Clip("Ambience");
        ambience.loop = true;
        GameObject leaves = MapKit.Obj("FallingLeaves", zone.transform);
        BoundsChecker bounds = zone.AddComponent<BoundsChecker>();
        bounds.components = new Behaviour[] { ambience };
        bounds.particleSystems = new[] { leaves.AddComponent<ParticleSystem>() };
        bounds.OnInside = new UnityEvent();
        bounds.OnOutside = new UnityEvent();
        bounds.OnInside.AddPersistentListener(ambience, "Play");
        bounds.OnOutside.AddPersistentListener(ambience, "Stop");
        bounds.checkInterval = 1f;
        Scenery["BoundsChecker"] = zone;

        // a reflection camera (not the main one) that Camrend keeps far-sighted, and R re-renders
        GameObject reflectionCam = MapKit.Obj("ReflectionCamera", root.transform, new Vector3(0f, 2f, 0f));
        Camera rc = reflectionCam.AddComponent<Camera>();
        reflectionCam.AddComponent<Camrend>().cam = rc;
        Scenery["Camrend"] = reflectionCam;

        // a low beam to walk under: CamLookAtPositioner keeps the camera's look-at point below it
        MapKit.Block("LowBeam", root.transform, new Vector3(-10f, 2.4f, 10f), new Vector3(3f, 0.3f, 3f), MatchLayers.Baked, MatchAssets.Lit("Wood"));

        GameObject screenPlane = MapKit.Obj("ScreenPlane", root.transform);
        MapKit.Mesh(screenPlane, MatchAssets.Unlit("ScreenFx"));
        screenPlane.AddComponent<ScreenPlane>();
        Scenery["ScreenPlane"] = screenPlane;

        GameObject birds = MapKit.Obj("Birds", root.transform, new Vector3(10f, 10f, 10f));
        birds.AddComponent<AudioSource>();
        IntervalSoundPlayer chirps = birds.AddComponent<IntervalSoundPlayer>();
        chirps.audioClips = MatchAssets.Clips("Bird", 3);
        chirps.minInterval = 2f;
        chirps.maxInterval = 5f;
        Scenery["IntervalSoundPlayer"] = birds;

        GameObject box = MapKit.Obj("CameraBox", root.transform, new Vector3(-5f, 0f, -5f));
        box.transform.localScale = new Vector3(10f, 20f, 10f);
        CustomBoxCollider custom = box.AddComponent<CustomBoxCollider>();
        custom.objectToCheck = MainCamera.transform;
        custom.eventToCall = new UnityEvent();
        AudioSource gust = box.AddComponent<AudioSource>();   // a gust heard while the camera is in the box
        gust.clip = MatchAssets.Clip("Gust");
        custom.eventToCall.AddPersistentListener(gust, "Play");
        Scenery["CustomBoxCollider"] = box;

        // a painted launch arc over the yard
        GameObject arc = MapKit.Obj("LaunchArc", root.transform, new Vector3(-10f, 0.1f, -10f), MatchLayers.Effects);
        arc.AddComponent<LineRenderer>();
        LaunchArcRenderer launch = arc.AddComponent<LaunchArcRenderer>();
        launch.velocity = 10f;
        launch.angle = 45f;
        launch.maxDistance = 10f;
        Scenery["LaunchArcRenderer"] = arc;

        // shiny props whose shaders follow the object-reflection setting
        GameObject shiny = MapKit.Obj("ShinyProps", root.transform, new Vector3(-6f, 0f, -8f), MatchLayers.Baked);
        MapKit.Mesh(shiny, MatchAssets.Lit("ShinyBarrel"));
        MapKit.Obj("ShinyFlag", shiny.transform).AddComponent<SkinnedMeshRenderer>().material = MatchAssets.Lit("ShinyFlag");
        MapKit.Mesh(MapKit.Obj("ShinyLabel", shiny.transform), MatchAssets.Unlit("ShinyLabel"));
        shiny.AddComponent<ObjectReflectionSetting>();
        Scenery["ObjectReflectionSetting"] = shiny;
    }

    static GameObject CloudSphere()
    {
        var go = new GameObject("CloudSphere");
        MapKit.Mesh(go, MatchAssets.Unlit("Cloud"));
        return EngineHost.MakePrefab(go);
    }

    static float groundCenterX(this Layout layout) { return layout.tutorial ? layout.groundSize.x / 2f - 10f : 0f; }
}
