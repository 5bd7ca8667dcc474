using System;
using System.Collections.Generic;
using System.Linq;
using CnControls;
using ExitGames.Client.Photon;
using Photon.Pun;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Zombie mode, the tutorial map, quality settings and the scene behaviours, in the real map scenes
// reached through the menu.
public class ZombieTutorialTests
{
    static ZombieController[] Zombies() { return Object.FindObjectsOfType<ZombieController>(); }
    static bool Up(ZombieController z) { return !z.isDead && !z.emergePs.activeSelf; }
    static float Flat(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, 0f, a.z - b.z).magnitude; }

    // Runs until the condition has held for two frames in a row (a zombie's emerge shows a frame
    // after it was revived).
    static bool Steady(Func<bool> condition, float seconds)
    {
        int held = 0;
        return EngineHost.RunUntil(() => (held = condition() ? held + 1 : 0) >= 2, seconds);
    }

    // The first zombie up for two frames in a row.
    static ZombieController Risen(float seconds)
    {
        var held = new Dictionary<ZombieController, int>();
        ZombieController risen = null;
        EngineHost.RunUntil(() =>
        {
            foreach (ZombieController z in Zombies()) held[z] = Up(z) ? held.GetValueOrDefault(z) + 1 : 0;
            return (risen = held.Keys.FirstOrDefault(z => held[z] >= 2)) != null;
        }, seconds);
        return risen;
    }

    static string Notification { get { return MapScene.Notifications.NotifText.text; } }

    // A match alone, whose zombie question is answered YES.
    static CharacterNetworkManager ZombieMatch()
    {
        CharacterNetworkManager me = World.Match();
        Pointer.Click(MapScene.Buttons["OkButton2"].gameObject);
        EngineHost.Step();
        return me;
    }

    // Runs frames while putting the zombies back on their spots each frame, as a wall would hold them.
    static bool Hold(ZombieController[] zombies, Vector3[] spots, Func<bool> until, float seconds)
    {
        return EngineHost.RunUntil(() =>
        {
            for (int i = 0; i < zombies.Length; i++) zombies[i].transform.position = spots[i];
            return until();
        }, seconds);
    }

    [Fact]
    public void G14_ZombieMode()
    {
        CharacterNetworkManager me = World.Match();
        Assert.True(MapScene.OkWindow.gameObject.activeSelf);
        Assert.StartsWith("There are no other players in the game right now.", MapScene.OkWindow.msgText.text);
        Assert.Empty(Zombies());
        Pointer.Click(MapScene.Buttons["OkButton2"].gameObject);
        EngineHost.Step();
        Assert.False(MapScene.OkWindow.gameObject.activeSelf);
        Assert.Contains("Zombies : Phase 1", Notification);
        ZombieController[] zombies = Zombies();
        Assert.Equal(MatchTables.ZombiePhases.zombieModePhases[0].count, zombies.Length);
        Assert.All(zombies, z => Assert.True(z.isDead && z.transform.position.y < -1000f));

        // they rise within 5 units of the player, then chase and attack it
        Assert.True(EngineHost.RunUntil(() => zombies.All(z => !z.isDead), 11f));
        Assert.All(zombies, z => Assert.InRange(Flat(z.transform.position, me.transform.position), 0f, 5.01f));
        Assert.True(EngineHost.RunUntil(() => zombies.Any(z => z.attackHand.enabled), 10f));
        Assert.True(EngineHost.RunUntil(() => MapScene.UI.bleedMeterUI.activeSelf, 5f));
        Assert.True(EngineHost.RunUntil(() => me.isDead, 20f));
        Assert.Equal(0, KD_Tracker.GetPlayerInfoByUID(InfoContainer.MyUID).d);   // deaths aren't counted

        // each zombie wears one head, one body and one legs of its gender's table; N re-dresses them
        Transform skin = zombies[0].skinTransform;
        var looks = new HashSet<string>();
        for (int i = 0; i < 4; i++)
        {
            EngineHost.PressKey(KeyCode.N);
            EngineHost.Step();
            int[] worn = Enumerable.Range(1, 9).Where(c => skin.GetChild(c).gameObject.activeSelf).ToArray();
            Assert.Equal(new[] { 0, 1, 2 }, worn.Select(c => (c - 1) / 3));
            looks.Add(string.Join(",", worn));
        }
        Assert.True(looks.Count > 1);
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G14_ZombieModeDeclinedOrNotAlone()
    {
        World.Match();
        Pointer.Click(MapScene.Buttons["OkButton1"].gameObject);
        EngineHost.RunFor(12f);
        Assert.False(MapScene.OkWindow.gameObject.activeSelf);
        Assert.False(ZombieModeManager.instance.zombieModeEnabled);
        Assert.Empty(Zombies());

        World.Match(inLobby: () => PhotonServer.AddPlayer("Other", new Hashtable { { "team", 1 }, { "UID", 77 } }));
        Assert.False(MapScene.OkWindow.gameObject.activeSelf);
        Assert.Empty(Zombies());
    }

    [Fact]
    public void G14_ZombieKillsByExplosionStabsAndFire()
    {
        CharacterNetworkManager me = ZombieMatch();
        Assert.True(Steady(() => Zombies().All(Up), 16f));
        ZombieController[] zombies = Zombies();
        Vector3 p = me.transform.position;

        // a grenade going off next to one of them, away from the player
        ZombieController blown = zombies[0];
        blown.transform.position = p + new Vector3(12f, 0f, 0f);
        PhotonNetwork.Instantiate("FragGrenade", blown.transform.position + new Vector3(1f, 0.5f, 0f), Quaternion.identity, 0, new object[] { Vector3.zero, 0.1f });
        Assert.True(EngineHost.RunUntil(() => blown.isDead, 1f));
        Assert.False(me.isDead);
        Assert.False(blown.GetComponent<Collider>().enabled);
        Assert.Same(blown.zombieRagdoll.zombieDeathClip, blown.intervalSoundPlayer.audioSource.clip);
        me.transform.position = blown.transform.position;   // within its reach, the corpse does not strike
        EngineHost.RunFor(0.3f);
        Assert.False(blown.attackHand.enabled);

        // three stabs of the player's knife in quick succession
        ZombieController stabbed = zombies[1];
        for (int i = 0; i < 3 && !stabbed.isDead; i++)
        {
            stabbed.transform.position = me.transform.position + me.transform.rotation * new Vector3(-0.5f, 0f, 1.3f);
            CnInputManager.PressButton("melee");
            EngineHost.RunFor(1.05f);
        }
        Assert.True(EngineHost.RunUntil(() => stabbed.isDead, 0.5f));

        // two kills: phase 2 adds zombies up to its count and speeds all of them up
        Assert.Contains("Zombies : Phase 2", Notification);
        Assert.Equal(4, ZombieModeManager.instance.allZombies.Count);
        Assert.All(Zombies(), z => Assert.Equal(4f, z.moveSpeed));

        // a molotov bursting on a risen zombie
        ZombieController burnt = Risen(16f);
        burnt.transform.position = me.transform.position + new Vector3(-12f, 0f, 0f);
        PhotonNetwork.Instantiate("Molotov", burnt.transform.position + Vector3.up, Quaternion.identity, 0, new object[] { Vector3.zero, 5f });
        Assert.True(EngineHost.RunUntil(() => burnt.isDead, 5f));
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G14_ZombieEmergesNearThePlayerWhenBlocked()
    {
        CharacterNetworkManager me = ZombieMatch();
        Assert.True(Steady(() => Zombies().All(Up), 16f));
        // the player inside the house on Map Two, the zombies outside its north wall
        me.transform.position = new Vector3(15f, 0.35f, 0f);
        ZombieController[] zombies = Zombies();
        Vector3[] spots = { new Vector3(13f, 0f, 5.5f), new Vector3(17f, 0f, 5.5f) };
        Assert.True(Hold(zombies, spots, () => zombies.All(z => z.emergePs.activeSelf), 9f));
        Assert.True(EngineHost.RunUntil(() => zombies.All(z => Flat(z.transform.position, me.transform.position) <= 1.01f), 6f));
        Assert.All(zombies, z => Assert.Equal(0.3f, z.transform.position.y, 2));
        Assert.True(EngineHost.RunUntil(() => zombies.All(z => !z.emergePs.activeSelf), 5f));
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G14_ZombieModeEndsWhenAnotherPlayerJoins()
    {
        ZombieMatch();
        Assert.True(Steady(() => Zombies().All(Up), 16f));
        PhotonServer.AddPlayer("Other", new Hashtable { { "team", 1 }, { "UID", 77 } });
        EngineHost.Step();
        Assert.False(ZombieModeManager.instance.zombieModeEnabled);
        Assert.All(Zombies(), z => Assert.True(z.isDead));
        Assert.True(EngineHost.RunUntil(() => Zombies().Length == 0, 11f));
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void M19_ZombiePracticeMatch()
    {
        World.Menu();
        World.Click("_OfflineMode_Button");
        World.Click("_ZombiePractice_Button");
        EngineHost.RunFor(0.5f);
        World.Click("_StartMatch");
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Map Two", 5f));
        Assert.True(EngineHost.RunUntil(() => World.LocalPlayer() != null, 16f));
        EngineHost.Step();
        Assert.False(MapScene.OkWindow.gameObject.activeSelf);
        Assert.True(ZombieModeManager.instance.zombieModeEnabled);
        Assert.Contains("Zombies : Phase 1", Notification);
        Assert.Equal(2, Zombies().Length);
        Assert.Equal("", World.Errors());
    }

    // ---------------- the tutorial ----------------

    static bool Open(int gate) { return TutorialScene.Gates[gate].GetBool("OpenDoor"); }

    static void AssertSpawnsAt(int gate)
    {
        Assert.All(TutorialScene.Manager.spawnPoints, s => Assert.Equal(TutorialScene.GateTriggers[gate].position, s.position));
    }

    [Fact]
    public void M20_TutorialLaunchIntoTheMap()
    {
        World.Menu();
        World.Click("_OfflineMode_Button");
        World.Click("_LaunchTutorial");
        EngineHost.RunFor(0.3f);
        Assert.True(World.Find<MainMenuOverlayManager>().TutorialOverlayScreen.shouldVisible);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Map Tutorial", 3f));
        Assert.Null(World.Find<ZombieModeManager>());
        Assert.True(EngineHost.RunUntil(() => World.LocalPlayer() != null, 16f));
        CharacterNetworkManager me = World.LocalPlayer();
        EngineHost.Step();
        Assert.Same(me.transform, TutorialScene.Manager.playerTarget);
        Assert.Contains(new Vector3(me.transform.position.x, 0f, me.transform.position.z), TutorialScene.Manager.spawnPoints.Select(t => t.position));
        // the tutorial has no end of its own: its clock shows more minutes than any match lasts
        Assert.True(int.Parse(InGameTimeManager.instance.matchTimerText.text.Split(':')[0]) > 100000);
        Assert.False(MapScene.OkWindow.gameObject.activeSelf);

        EngineHost.PressKey(KeyCode.Escape);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 3f));
        EngineHost.Step(5);
        Assert.False(PhotonNetwork.OfflineMode);
        Assert.False(PhotonNetwork.InRoom);
        Assert.True(MenuScene.Main.GetComponent<ScreensHandler>().CreateJoinScreen.activeSelf);
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G17_TutorialMap()
    {
        World.Menu();
        World.Click("_OfflineMode_Button");
        World.Click("_LaunchTutorial");
        Assert.True(EngineHost.RunUntil(() => World.LocalPlayer() != null, 20f));
        EngineHost.Step();
        CharacterNetworkManager me = World.LocalPlayer();
        Assert.DoesNotContain(true, TutorialScene.Manager.steps);

        // walking along the strip opens gates 0, 3 and 4 as their markers are passed
        CnInputManager.SetAxis("Horizontal", 1f);
        Assert.True(EngineHost.RunUntil(() => Open(0), 5f));
        AssertSpawnsAt(0);
        Assert.False(Open(3));
        Assert.True(EngineHost.RunUntil(() => Open(3), 10f));
        AssertSpawnsAt(3);
        Assert.True(EngineHost.RunUntil(() => Open(4), 5f));
        AssertSpawnsAt(4);
        Assert.False(Open(1) || Open(2));

        // off the end of the strip: the player comes back at the last gate passed
        Assert.True(EngineHost.RunUntil(() => me.isDead, 20f));
        CnInputManager.SetAxis("Horizontal", 0f);
        Assert.True(EngineHost.RunUntil(() => !me.isDead, 6f));
        Assert.Equal(TutorialScene.GateTriggers[4].position.x, me.transform.position.x, 0);

        // a grenade going off at a target opens its gate
        for (int gate = 1; gate <= 2; gate++)
        {
            Vector3 target = TutorialScene.Targets[gate - 1].transform.position;
            PhotonNetwork.Instantiate("FragGrenade", target + new Vector3(0f, 0f, -1.5f), Quaternion.identity, 0, new object[] { Vector3.zero, 0.1f });
            Assert.True(EngineHost.RunUntil(() => Open(gate), 1f));
            AssertSpawnsAt(gate);
        }

        // Escape ends the tutorial
        EngineHost.PressKey(KeyCode.Escape);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 3f));
        Assert.Equal("", World.Errors());
    }

    // ---------------- quality ----------------

    static void MatchWithSettings(bool shadows, bool lights, bool objectReflections, bool environmentReflections)
    {
        World.Match(inLobby: () =>
        {
            SettingsManager settings = World.Find<SettingsManager>();
            settings.toggle_DynamicShadows.isOn = shadows;
            settings.toggle_DynamicLights.isOn = lights;
            settings.toggle_ObjectsReflections.isOn = objectReflections;
            settings.toggle_EnvironmentReflections.isOn = environmentReflections;
            World.Click("_SaveCurrentSettings");
        });
    }

    static string Shader(GameObject go) { return go.GetComponent<MeshRenderer>().material.shader.name; }

    [Fact]
    public void G16_Quality()
    {
        // low settings: lit shaders swapped, shadows off, the planar reflection removed (its floor
        // gets the planar variant while objects still reflect)
        MatchWithSettings(false, false, true, false);
        GameObject floor = MapScene.Scenery["PlanarRealtimeReflection"];
        Assert.Equal("Mobile/Diffuse", Shader(MapScene.Ground));
        Assert.Equal("Unlit/Color", Shader(MapScene.Scenery["ScreenPlane"]));
        Assert.All(Object.FindObjectsOfType<Light>(), l => Assert.Equal(LightShadows.None, l.shadows));
        Assert.Null(floor.GetComponent<PlanarRealtimeReflection>());
        Assert.Equal("Mobile/PlanarReflection", Shader(floor));

        // high settings without object reflections: only the shiny props lose their shaders
        MatchWithSettings(true, true, false, true);
        floor = MapScene.Scenery["PlanarRealtimeReflection"];
        GameObject shiny = MapScene.Scenery["ObjectReflectionSetting"];
        Assert.Equal("Standard", Shader(MapScene.Ground));
        Assert.Contains(Object.FindObjectsOfType<Light>(), l => l.shadows == LightShadows.Soft);
        Assert.NotNull(floor.GetComponent<PlanarRealtimeReflection>());
        Assert.Equal("Standard", Shader(floor));
        Assert.Equal("Mobile/Diffuse", Shader(shiny));
        Assert.Equal("Mobile/Diffuse", shiny.GetComponentInChildren<SkinnedMeshRenderer>().material.shader.name);
        Assert.Equal("Unlit/Color", Shader(shiny.transform.Find("ShinyLabel").gameObject));   // not in the replace list
        Assert.Equal("", World.Errors());
    }

    // ---------------- scene behaviours ----------------

    [Fact]
    public void G20_SceneBehaviours_Scenery()
    {
        World.Match();
        var scenery = MapScene.Scenery;
        Transform blades = scenery["AxisRotator"].transform, yaw = scenery["StageLightMotion"].transform.GetChild(0), pitch = yaw.GetChild(0);
        Quaternion blades0 = blades.localRotation, yaw0 = yaw.localRotation, pitch0 = pitch.localRotation;
        RawImage sky = scenery["RawImageScroller"].GetComponent<RawImage>();
        Material water = scenery["MatTexMover"].GetComponent<MeshRenderer>().material;
        float sky0 = sky.uvRect.x, water0 = water.GetTextureOffset("_MainTex").x;
        EngineHost.RunFor(1f);
        Assert.Equal(45f, Quaternion.Angle(blades0, blades.localRotation), 0);
        Assert.True(Quaternion.Angle(yaw0, yaw.localRotation) + Quaternion.Angle(pitch0, pitch.localRotation) > 1f);
        StageLightMotion stage = scenery["StageLightMotion"].GetComponent<StageLightMotion>();
        Assert.Equal(stage.spotColor, pitch.GetChild(0).GetComponent<LostPolygon.SwiftShadows.SwiftShadow>().InitialColor);
        Assert.Equal(stage.spotColor, pitch.GetChild(1).GetComponent<MeshRenderer>().material.color);
        Assert.Equal(0.01f, sky.uvRect.x - sky0, 3);
        Assert.Equal(0.05f, water.GetTextureOffset("_MainTex").x - water0, 3);

        // the screen plane stays 10.3 in front of the camera, sized to its view
        Transform cam = MapScene.MainCamera.transform, plane = scenery["ScreenPlane"].transform;
        Assert.Equal(10.3f, Vector3.Dot(plane.position - cam.position, cam.forward), 2);
        Assert.Equal(Mathf.Tan(30f * Mathf.Deg2Rad) * 20.6f * MapScene.MainCamera.aspect / 10f, plane.localScale.x, 2);

        // the painted launch arc: 11 points out to 10 units for 10 m/s at 45 degrees
        LineRenderer arc = scenery["LaunchArcRenderer"].GetComponent<LineRenderer>();
        Assert.Equal(11, arc.positionCount);
        Assert.Equal(new Vector3(5f, 5f - 9.81f * 25f / 100f, 0f).ToString(), arc.GetPosition(5).ToString());

        // Left Ctrl (re)generates the clouds, R renders the reflection camera once at short range
        Transform clouds = scenery["CloudGenerator"].transform;
        Camera reflection = scenery["Camrend"].GetComponent<Camera>();
        Assert.Equal(0, clouds.childCount);
        Assert.Equal(50000f, reflection.farClipPlane);
        for (int i = 0; i < 2; i++)
        {
            EngineHost.PressKey(KeyCode.LeftControl);
            EngineHost.Step();
            Assert.Equal(4, clouds.childCount);
            Assert.All(clouds.Cast<Transform>(), c => Assert.True(c.childCount >= 1 && Vector3.Distance(c.position, clouds.position) > 79f));
        }
        EngineHost.PressKey(KeyCode.R);
        EngineHost.Step();
        Assert.Equal(20f, reflection.farClipPlane);
        Assert.Equal(1, reflection.renderCount);
        EngineHost.Step();
        Assert.Equal(50000f, reflection.farClipPlane);

        // the birds chirp again within their longest interval
        AudioSource birds = scenery["IntervalSoundPlayer"].GetComponent<AudioSource>();
        birds.Stop();
        Assert.True(EngineHost.RunUntil(() => birds.isPlaying, 5.1f));
        Assert.Contains(birds.clip, scenery["IntervalSoundPlayer"].GetComponent<IntervalSoundPlayer>().audioClips);
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G20_SceneBehaviours_CameraZones()
    {
        CharacterNetworkManager me = World.Match();
        GameObject zone = MapScene.Scenery["BoundsChecker"];
        AudioSource ambience = zone.GetComponent<AudioSource>(), gust = MapScene.Scenery["CustomBoxCollider"].GetComponent<AudioSource>();
        ParticleSystem leaves = zone.GetComponentInChildren<ParticleSystem>();

        // the camera far out: the ambience zone is off, no gust
        me.transform.position = new Vector3(25f, 0f, -25f);
        EngineHost.RunFor(1.1f);
        Assert.False(ambience.enabled || ambience.isPlaying || leaves.isPlaying || gust.isPlaying);

        // the camera in the middle: the box's gust plays at its next poll, the zone comes on at its next check
        me.transform.position = new Vector3(0f, 0f, 3f);
        EngineHost.RunFor(0.25f);
        Assert.True(gust.isPlaying);
        EngineHost.RunFor(1f);
        Assert.True(ambience.enabled && ambience.isPlaying && leaves.isPlaying);

        // under the low beam the camera's look-at point drops below it, and rises again outside
        Assert.Equal(1.6f, me.LookAt.localPosition.y, 2);
        me.transform.position = new Vector3(-10f, 0f, 10f);
        EngineHost.RunFor(1f);
        Assert.InRange(me.LookAt.localPosition.y, 1.2f, 1.25f);
        me.transform.position = new Vector3(-10f, 0f, 5f);
        EngineHost.RunFor(1f);
        Assert.Equal(1.6f, me.LookAt.localPosition.y, 2);
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G20_SceneBehaviours_Items()
    {
        CharacterNetworkManager me = World.Match();
        Vector3 p = new Vector3(me.transform.position.x, 0f, me.transform.position.z);

        // a frag tossed away: its model tumbles in flight, its glow blinks, landing syncs it to others
        GameObject frag = PhotonNetwork.Instantiate("FragGrenade", p + new Vector3(8f, 2f, 0f), Quaternion.identity, 0, new object[] { new Vector3(3f, 2f, 0f), 3f });
        Transform model = frag.transform.Find("Model");
        GameObject glow = frag.GetComponent<GlowBlinker>().glowPs;
        bool glowing = glow.activeSelf;
        Quaternion tumble = model.localRotation;
        EngineHost.RunFor(0.35f);
        Assert.NotEqual(glowing, glow.activeSelf);
        Assert.True(Quaternion.Angle(tumble, model.localRotation) > 0.5f);
        int view = frag.GetComponent<PhotonView>().ViewID;
        Assert.True(EngineHost.RunUntil(() => PhotonServer.SentToOthers.Any(r => r.Method == "SyncPhysics" && r.ViewID == view), 2f));

        // a missile faces its flight, and its explosion is removed from the network after 5 s
        GameObject missile = PhotonNetwork.Instantiate("Missile", p + new Vector3(-10f, 3f, 0f), Quaternion.identity, 0, new object[] { new Vector3(-4f, -4f, 0f), 10f });
        EngineHost.Step();
        Assert.Equal(new Vector3(-1f, -1f, 0f).normalized.ToString(), missile.transform.Find("Model").forward.ToString());
        Assert.True(EngineHost.RunUntil(() => missile == null, 2f));
        GameObject blast = Object.FindObjectsOfType<ExplosionEffectManager>().Single(e => Flat(e.transform.position, p) > 10f).gameObject;
        float born = Time.time;
        Assert.True(EngineHost.RunUntil(() => blast == null, 6f));
        Assert.InRange(Time.time - born, 4.9f, 5.2f);
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G20_SceneBehaviours_Players()
    {
        CharacterNetworkManager me = World.Match();

        // the local skin hangs free of its body and keeps up with it at once
        Transform mySkin = me.GetComponent<CharacterAnimationManager>().skin;
        Assert.Null(mySkin.parent);
        me.transform.position += new Vector3(0.5f, 0f, 0f);
        EngineHost.Step();
        Assert.Equal(me.transform.position, mySkin.position);

        // another player's skin eases after its body at sync speed
        Photon.Realtime.Player other = PhotonServer.AddPlayer("Other", new Hashtable { { "team", 1 }, { "UID", 77 } });
        GameObject body = PhotonServer.Instantiate(other, "Player", new Vector3(20f, 0f, -20f), Quaternion.identity, new object[] { 0, 0, 0, 1, false, 77 });
        EngineHost.Step(3);
        Transform skin = body.GetComponent<CharacterAnimationManager>().skin;
        body.transform.position += new Vector3(0.5f, 0f, 0f);
        EngineHost.Step();
        Assert.Equal(10f / 30f, skin.position.x - 20f, 2);   // syncSpeed 10 for one frame
        EngineHost.Step();
        Assert.Equal(body.transform.position, skin.position);

        // a dropped jetpack falls faster than gravity alone would take it
        PhotonServer.SetPlayerProperties(other, new Hashtable { { "hasJet", true } });
        EngineHost.Step();
        PhotonServer.SetPlayerProperties(other, new Hashtable { { "hasJet", false } });
        EngineHost.Step();
        Rigidbody dropped = Object.FindObjectOfType<ExtraAccleration>().GetComponent<Rigidbody>();
        float v0 = dropped.velocity.y, t0 = Time.time;
        EngineHost.RunFor(0.2f);
        Assert.True((dropped.velocity.y - v0) / (Time.time - t0) < -13f);

        // standing in a door's trigger pops its button up; pressing it down opens the door at once
        Button doorButton = MapScene.Buttons["DoorAction"];
        Animator pop = doorButton.GetComponent<Animator>();
        pop.Play(0);
        me.transform.position = MapScene.Doors[0].transform.position - new Vector3(0f, 0f, 1f);
        EngineHost.Step(2);
        Assert.True(doorButton.gameObject.activeSelf);
        Assert.Equal(Animator.StringToHash("PopUp"), pop.playedStateHash);
        Pointer.Down(doorButton.gameObject);
        EngineHost.RunFor(0.5f);
        Assert.Equal(90f, Quaternion.Angle(Quaternion.identity, MapScene.Doors[0].transform.GetChild(0).localRotation), 0);
        Pointer.Up(doorButton.gameObject);
        doorButton.OnPointerClick(new PointerEventData());   // released on the button: the door stays open
        EngineHost.RunFor(0.5f);
        Assert.Equal(90f, Quaternion.Angle(Quaternion.identity, MapScene.Doors[0].transform.GetChild(0).localRotation), 0);
        Assert.Equal("", World.Errors());
    }
}
