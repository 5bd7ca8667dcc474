using System.Linq;
using CnControls;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The local player's actions in "Map Two" as the host builds it: moving, camera, throwing,
// explosions, inventory, melee and doors, fed through the on-screen controls and UI buttons.
public class ActionTests
{
    // The match, with the local player landed at (0, 0, -20), facing +z with the camera behind.
    static CharacterNetworkManager Ready(GameRoom.GameType type = GameRoom.GameType.OpenDeathmatch, System.Action inLobby = null)
    {
        CharacterNetworkManager me = World.Match(type, 0, inLobby);
        me.transform.position = new Vector3(0f, 0f, -20f);
        EngineHost.RunFor(0.5f);
        return me;
    }

    // Another client joins, registers its scoreboard entry and spawns its character at pos, facing +z.
    static CharacterNetworkManager Other(string name, int team, int uid, Vector3 pos)
    {
        Player p = PhotonServer.AddPlayer(name, new Hashtable { { "team", team }, { "UID", uid } });
        PhotonServer.SetRoomProperties(new Hashtable { { "#" + uid, JsonUtility.ToJson(new PlayerKD { n = name, t = team }) } });
        EngineHost.Step();
        object[] data = { 0, 0, 1, team, team >= 0, uid };
        return PhotonServer.Instantiate(p, "Player", pos, Quaternion.identity, data).GetComponent<CharacterNetworkManager>();
    }

    // A throwable of the local client as ThrowItemManager spawns it: velocity and time left.
    static GameObject Item(string name, Vector3 at, Vector3 velocity, float time)
    {
        return PhotonNetwork.Instantiate(name, at, Quaternion.identity, 0, new object[] { velocity, time });
    }

    static int Sent(string method) { return PhotonServer.SentRpcs.Count(r => r.Method == method); }
    static int Count<T>() where T : Object { return Object.FindObjectsOfType<T>().Length; }
    static int Clones(string name) { return Object.FindObjectsOfType<Transform>().Count(t => t.name == name + "(Clone)"); }
    static Animator Body(CharacterNetworkManager c) { return c.ragDollManager.GetComponent<Animator>(); }
    static void Hold(string button, float seconds) { CnInputManager.PressButton(button); EngineHost.RunFor(seconds); }

    // The next air drop, landed, with its three pickups around it (the master drops one at the start
    // and one a minute later); the drop table is left with the one item every pickup then gives.
    static PickupItem[] Pickups(ItemDefiner.ItemTypes only)
    {
        MatchTables.AirDrops.itemsInDrops = Data.Load<AirDropData_SO>("AirDropData").itemsInDrops.FindAll(i => i.itemType == only);
        Assert.True(EngineHost.RunUntil(() => Count<PickupItem>() == 3, 61f));
        return Object.FindObjectsOfType<PickupItem>();
    }

    // The local player steps onto a pickup or the air drop from the middle of the map, and back.
    static void Reach(CharacterNetworkManager me, Component target)
    {
        me.transform.position = Vector3.zero;
        EngineHost.Step(2);
        me.transform.position = target.transform.position;
        EngineHost.Step(2);
        me.transform.position = Vector3.zero;
        EngineHost.Step(2);
    }

    [Fact]
    public void G3_Movement()
    {
        CharacterNetworkManager me = Ready();
        CharacterMovement move = me.characterMovement;
        Vector3 start = me.transform.position;
        CnInputManager.SetAxis("Vertical", 1f);   // the camera looks along +z, and the player with it
        EngineHost.RunFor(1f);
        CnInputManager.SetAxis("Vertical", 0f);
        EngineHost.Step();
        Assert.InRange(me.transform.position.z - start.z, 9f, 11f);
        Assert.Equal(start.x, me.transform.position.x, 3);

        CnInputManager.PressButton("Jump");
        EngineHost.Step(4);
        Assert.True(me.transform.position.y > 0.3f && !move.canMove);
        Assert.Equal(-1, Body(me).GetInteger("inAir"));
        Assert.Equal("Jump", me.GetComponent<AudioSource>().clip.name);
        Assert.True(EngineHost.RunUntil(() => move.canMove, 2f));
        Assert.Equal(2, Body(me).GetInteger("inAir"));
        Assert.Equal("Land", me.GetComponent<AudioSource>().clip.name);
        Assert.Equal(0f, me.transform.position.y, 2);

        // a running jump onto a ledge whose top the feet reach while still rising fast: it lands there
        CnInputManager.SetAxis("Vertical", 1f);
        EngineHost.RunFor(0.2f);
        CnInputManager.PressButton("Jump");
        EngineHost.Step();
        var ledge = new GameObject("Ledge");
        ledge.transform.position = me.transform.position + new Vector3(0f, 0.6f, 8f);
        ledge.AddComponent<BoxCollider>().size = new Vector3(4f, 1.2f, 10f);
        Assert.True(EngineHost.RunUntil(() => move.canMove, 0.6f));
        Assert.InRange(me.transform.position.y, 1.15f, 1.3f);
        CnInputManager.SetAxis("Vertical", 0f);

        me.transform.position = new Vector3(0f, 0f, 28f);   // 2 before the ground's edge
        EngineHost.Step(3);
        CnInputManager.SetAxis("Vertical", 1f);
        Assert.True(EngineHost.RunUntil(() => move.falling, 1f));
        Assert.False(move.canMove);
        Assert.Equal(1, Body(me).GetInteger("inAir"));
        Assert.Equal(new[] { -1, 2, -1, 2, 1 }, PhotonServer.SentRpcs.Where(r => r.Method == "SyncInAirState").Select(r => (int)r.Args[3]));
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G3_Movement_OverTheNetwork()
    {
        CharacterNetworkManager me = Ready();
        CnInputManager.SetAxis("Vertical", 1f);
        EngineHost.RunFor(0.5f);
        Assert.Empty(PhotonServer.SentStreams);   // alone in the room: nothing to send
        CharacterNetworkManager bob = Other("Bob", -1, 11, new Vector3(4f, 0f, -20f));
        EngineHost.RunFor(1f);
        PhotonServer.SentStream[] mine = PhotonServer.SentStreams.Where(s => s.View == me.photonView).ToArray();
        Assert.InRange(mine.Length, 9, 11);
        Assert.Equal(new object[] { new Vector2(0f, 1f), me.transform.eulerAngles.y, me.GetComponent<CharacterAnimationManager>().targetLookRotation }, mine.Last().Data);

        PhotonServer.SendStream(bob.photonView, new Vector2(0f, 1f), 90f, 20f);
        EngineHost.Step();
        Vector3 start = bob.transform.position;
        EngineHost.RunFor(1f);
        Assert.Equal(90f, bob.transform.eulerAngles.y, 2);
        Assert.InRange(bob.transform.position.x - start.x, 9f, 11f);
        Assert.Equal(start.z, bob.transform.position.z, 1);
        Assert.Equal(20f, bob.GetComponent<CharacterAnimationManager>().targetLookRotation);
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G3_Movement_Jetpack()
    {
        CharacterNetworkManager me = Ready();
        JetpackSettings jet = me.characterMovement.jetpackSettings;
        GameObject model = jet.jetpackHandler.transform.GetChild(0).gameObject;
        Assert.True(EngineHost.RunUntil(() => Count<PickupItem>() == 3, 5f));   // landed, its pickups out
        AirDrop drop = World.Find<AirDrop>();
        Reach(me, drop);
        Assert.True(model.activeSelf && jet.HasJetpack);
        Assert.True(drop == null);   // removed for everyone once given

        Hold("jet", 2f);
        Assert.True(me.characterMovement.usingJetpack && me.transform.position.y > 5f);
        Assert.InRange(jet.jetpackHandler.fuelMeterFill.fillAmount, 0.55f, 0.65f);   // 2 s of 5 burnt
        CnInputManager.ReleaseButton("jet");
        EngineHost.Step(2);
        float fuel = jet.jetpackFuel;
        EngineHost.RunFor(0.5f);
        Assert.False(me.characterMovement.usingJetpack);
        Assert.Equal(fuel, jet.jetpackFuel);

        CnInputManager.PressButton("jet");
        Assert.True(EngineHost.RunUntil(() => !jet.HasJetpack, 4f));
        Assert.Equal(false, PhotonNetwork.LocalPlayer.CustomProperties["hasJet"]);
        Assert.False(model.activeSelf);
        Assert.Equal(1, Clones("FakeJetpack"));
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G4_Camera()
    {
        CharacterNetworkManager me = Ready(inLobby: () =>
        {
            SettingsManager settings = World.Find<SettingsManager>();
            settings.sensitivitySlider.value = 14f;   // twice the default
            settings._SaveCurrentSettings();
        });
        Transform cam = MapScene.MainCamera.transform, pivot = cam.parent;
        // a drag on the right two thirds of the screen: 10 px × 4 × 14 / 7 degrees
        EngineHost.SetTouches(new Touch { position = new Vector2(1500f, 500f), deltaPosition = new Vector2(10f, 0f), phase = TouchPhase.Moved });
        EngineHost.Step();
        Assert.Equal(80f, me.transform.eulerAngles.y, 1);
        EngineHost.SetTouches(new Touch { position = new Vector2(300f, 500f), deltaPosition = new Vector2(10f, 0f), phase = TouchPhase.Moved });
        EngineHost.Step();   // the joystick's third does not steer
        Assert.Equal(80f, me.transform.eulerAngles.y, 1);
        CnInputManager.SetAxis("Vertical", 1f);
        EngineHost.RunFor(0.5f);
        Assert.Equal(5f, Vector3.Distance(pivot.position, me.LookAt.position), 2);
        Assert.Equal(80f, pivot.eulerAngles.y, 1);

        Item("FragGrenade", me.transform.position + Vector3.up * 40f, Vector3.zero, 0f);   // beyond 30: no shake
        EngineHost.Step(5);
        Assert.Equal(Vector3.zero, cam.localPosition);
        Item("FragGrenade", me.transform.position + Vector3.up * 20f, Vector3.zero, 0f);
        EngineHost.Step(5);
        Assert.NotEqual(Vector3.zero, cam.localPosition);
        EngineHost.RunFor(2.5f);
        Assert.Equal(Vector3.zero, cam.localPosition);
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G5_Throwing()
    {
        CharacterNetworkManager me = Ready();
        CookingManager cook = me.GetComponent<CookingManager>();
        RenderArc arc = me.GetComponentInChildren<RenderArc>();
        Hold("ThrowItem", 1f);
        Assert.True(arc.GetComponent<LineRenderer>().enabled);
        Assert.Equal(1, cook.weaponModelContainerRight.childCount);   // the frag in hand, drawn on every client
        Assert.Contains(PhotonServer.SentRpcs, r => r.Method == "DrawGrenade" && r.Target == RpcTarget.All);
        Assert.True(MapScene.UI.explosionTimeFill.gameObject.activeInHierarchy);
        Assert.Equal(0.25f, MapScene.UI.explosionTimeFill.fillAmount, 1);   // 1 s of 4 cooked

        CnInputManager.ReleaseButton("ThrowItem");
        EngineHost.Step(2);
        Assert.False(arc.GetComponent<LineRenderer>().enabled);
        Assert.True(Body(me).GetBool("throw"));
        Assert.Equal(1, Sent("SyncThrow"));
        Assert.True(EngineHost.RunUntil(() => Count<ThrowableItem>() == 1, 1f));
        GameObject frag = World.Find<ThrowableItem>().gameObject;
        object[] data = frag.GetComponent<PhotonView>().InstantiationData;
        Assert.Equal(arc.transform.forward * arc.initialVelocity, (Vector3)data[0]);
        Assert.InRange((float)data[1], 2.2f, 2.5f);   // what was left of the 4 s
        Assert.Equal(0, cook.weaponModelContainerRight.childCount);
        EngineHost.Step();
        Assert.True(frag.GetComponent<Rigidbody>().velocity.z > 5f);
        Assert.Equal(-1, me.GetComponent<ItemSelectionManager>().InventoryList[0].amount);   // frags never run out

        CnInputManager.PressButton("ThrowItem");   // within the 4 s interval
        EngineHost.Step();
        Assert.False(arc.ArcEnabled);
        Assert.True(EngineHost.RunUntil(() => frag == null, 3f));
        Assert.Equal(1, Count<ExplosionEffectManager>());
        EngineHost.RunFor(1.5f);
        CnInputManager.PressButton("ThrowItem");
        EngineHost.Step();
        Assert.True(arc.ArcEnabled);
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G5_Throwing_ExplodeInHand()
    {
        CharacterNetworkManager me = Ready();
        ItemSelectionManager items = me.GetComponent<ItemSelectionManager>();
        Transform list = MapScene.UI.InventoryUIList;
        PickupItem[] pickups = Pickups(ItemDefiner.ItemTypes.shield);
        Reach(me, pickups[0]);
        Reach(me, pickups[1]);   // one shield each
        Pointer.Click(list.GetChild(0).gameObject);
        EngineHost.Step();
        // released 0.3 s before its 2 s are up: it goes off in the hand, once, and one is used
        Hold("ThrowItem", 1.7f);
        CnInputManager.ReleaseButton("ThrowItem");
        EngineHost.RunFor(1.5f);
        Assert.Equal(1, Count<ShieldGrenade>());
        Assert.Equal(0, Count<ThrowableItem>());
        Assert.Equal(1, items.InventoryList[1].amount);
        Assert.Equal(1, items.selectedIndex);

        EngineHost.RunFor(3f);
        Pointer.Click(list.GetChild(list.childCount - 1).gameObject);   // the frag
        EngineHost.Step();
        Hold("ThrowItem", 4.3f);
        Assert.True(me.isDead);
        Assert.Equal(1, Clones("AirExplosion"));
        Assert.Contains("You committed suicide", MapScene.Notifications.NotifText.text);
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G5_Throwing_OverTheNetwork()
    {
        CharacterNetworkManager me = Ready();
        CharacterNetworkManager bob = Other("Bob", -1, 11, new Vector3(4f, 0f, -20f));
        Transform hand = bob.GetComponent<CookingManager>().weaponModelContainerRight;
        EngineHost.RunFor(0.5f);
        PhotonServer.SendRpc(bob.photonView.Owner, bob.photonView, "DrawGrenade", (int)ItemDefiner.ItemTypes.Frag);
        EngineHost.Step();
        Assert.Equal(1, hand.childCount);
        PhotonServer.SendRpc(bob.photonView.Owner, bob.photonView, "SyncThrow");
        EngineHost.RunFor(0.7f);
        Assert.True(Body(bob).GetBool("throw"));
        Assert.Equal(0, hand.childCount);

        // Bob's frag flies here, but only Bob's client sets it off and decides whom it kills
        GameObject frag = PhotonServer.Instantiate(bob.photonView.Owner, "FragGrenade", new Vector3(4f, 1.5f, -19f), Quaternion.identity, new object[] { new Vector3(0f, 3f, 8f), 0.2f });
        EngineHost.RunFor(0.5f);
        Assert.True(frag != null && frag.transform.position.z > -16f);
        Assert.Equal(0, Count<ExplosionEffectManager>());
        PhotonServer.Instantiate(bob.photonView.Owner, "GroundExplosion", me.transform.position + Vector3.forward, Quaternion.identity);
        PhotonServer.DestroyObject(frag);
        EngineHost.Step(2);
        Assert.False(me.isDead);
        PhotonServer.SendRpc(bob.photonView.Owner, me.photonView, "SyncedRagdollExplosion", me.transform.position, 700f, me.transform.position + Vector3.forward, 5f, 1f, 11);
        EngineHost.Step(2);
        Assert.True(me.isDead);
        Assert.Contains("Bob killed You", MapScene.Notifications.NotifText.text);
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G6_Explosions_KillInRadiusNotTeammates()
    {
        CharacterNetworkManager me = Ready(GameRoom.GameType.TeamDeathmatch);
        int foes = 1 - me.Team;
        // in the house on Map Two (deck top 0.3, east wall at x = 19)
        CharacterNetworkManager mate = Other("Mate", me.Team, 11, new Vector3(15f, 0.3f, 2f));
        CharacterNetworkManager foe = Other("Foe", foes, 12, new Vector3(15f, 0.3f, -2f));
        CharacterNetworkManager walled = Other("Walled", foes, 13, new Vector3(21f, 0f, 0f));
        CharacterNetworkManager far = Other("Far", foes, 14, new Vector3(17f, 0f, -7.5f));
        EngineHost.RunFor(0.5f);
        Item("FragGrenade", new Vector3(17f, 0.5f, 0f), Vector3.zero, 0.5f);
        EngineHost.RunFor(1f);
        Assert.Equal(1, Clones("GroundExplosion"));
        Assert.True(foe.isDead);
        Assert.False(mate.isDead || walled.isDead || far.isDead || me.isDead);
        Assert.Equal(new[] { foe.photonView.ViewID }, PhotonServer.SentRpcs.Where(r => r.Method == "SyncedRagdollExplosion").Select(r => r.ViewID));
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G6_Explosions_ImpulseLaunchesAndPushesItems()
    {
        CharacterNetworkManager me = Ready();
        Vector3 at = me.transform.position;
        CharacterNetworkManager bob = Other("Bob", -1, 11, at + new Vector3(3f, 0f, 2f));
        GameObject zombie = Object.Instantiate(MatchPrefabs.ZombieMale, at + new Vector3(-3f, 0f, 2f), Quaternion.identity);
        GameObject frag = Item("FragGrenade", at + new Vector3(1f, 0f, 3f), Vector3.zero, 30f);
        EngineHost.RunFor(0.5f);
        Item("ImpulseGrenade", at + new Vector3(0f, 0f, 2f), Vector3.zero, 0.1f);
        EngineHost.RunFor(0.4f);
        Assert.Equal(1, Clones("ImpulseExplosion"));
        Assert.True(me.transform.position.y > 1f && !me.isDead);
        Assert.True(zombie.transform.position.y > 1f);
        Assert.True(frag.GetComponent<Rigidbody>().velocity.magnitude > 1f || frag.transform.position.y > 0.5f);
        Assert.Equal(InfoContainer.MyUID, bob.lastTouched_UID);   // launched on Bob's own client
        Assert.Equal(2, Sent("ImpulseThrowSync"));
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G6_Explosions_MolotovFire()
    {
        CharacterNetworkManager me = Ready();
        GameObject molotov = Item("Molotov", me.transform.position + new Vector3(0f, 2f, 1f), Vector3.zero, 10f);
        Assert.True(EngineHost.RunUntil(() => molotov == null, 1f));   // broke on the ground
        Assert.Equal(7, Count<FireSphere>());
        Assert.Equal(1, Clones("MolotovHitParticles"));
        EngineHost.RunFor(0.5f);
        Assert.True(MapScene.UI.fireMeterUI.activeSelf);
        Assert.InRange(MapScene.UI.fireBarFill.fillAmount, 0.3f, 0.7f);
        Assert.True(EngineHost.RunUntil(() => me.isDead, 1f));
        EngineHost.Step(2);
        Assert.False(MapScene.UI.fireMeterUI.activeSelf);
        Assert.Contains("You committed suicide", MapScene.Notifications.NotifText.text);   // own fire
        Assert.True(EngineHost.RunUntil(() => Count<FireSphere>() == 0, 12f));
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G6_Explosions_ImpactTimerAndShield()
    {
        CharacterNetworkManager me = Ready();
        Vector3 at = me.transform.position + new Vector3(10f, 0f, 0f);
        GameObject missile = Item("Missile", at + Vector3.up * 2f, Vector3.down * 4f, 10f);
        GameObject frag = Item("FragGrenade", at + Vector3.up * 2f + Vector3.forward * 5f, Vector3.down * 4f, 10f);
        EngineHost.RunFor(1f);
        Assert.True(missile == null);   // on impact
        Assert.True(frag != null);   // only on its timer
        Assert.Equal(1, Clones("GroundExplosion"));
        Item("FragGrenade", at + Vector3.up * 3f, Vector3.up * 5f, 0.3f);
        EngineHost.RunFor(0.5f);
        Assert.Equal(1, Clones("AirExplosion"));

        Item("ShieldGrenade", at + Vector3.back * 5f, Vector3.zero, 0.1f);
        EngineHost.RunFor(0.5f);
        ShieldGrenade shield = World.Find<ShieldGrenade>();
        Assert.NotNull(shield);
        EngineHost.RunFor(19f);
        Assert.False(shield.GetComponent<Animator>().GetBool("shrink"));
        EngineHost.RunFor(1f);
        Assert.True(shield.GetComponent<Animator>().GetBool("shrink"));
        Assert.True(EngineHost.RunUntil(() => shield == null, 1.5f));
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G6_Explosions_MissileFromPickupMeetsJetpack()
    {
        CharacterNetworkManager me = Ready();
        Reach(me, Pickups(ItemDefiner.ItemTypes.missile)[0]);
        // beside the missile's path: Bob without a jetpack, then Jet carrying one
        CharacterNetworkManager bob = Other("Bob", -1, 11, new Vector3(1.5f, 0f, 2.5f));
        CharacterNetworkManager jet = Other("Jet", -1, 12, new Vector3(1.5f, 0f, 11f));
        PhotonServer.SetPlayerProperties(jet.photonView.Owner, new Hashtable { { "hasJet", true } });
        EngineHost.RunFor(0.5f);
        Pointer.Click(MapScene.UI.InventoryUIList.GetChild(0).gameObject);   // the missiles
        EngineHost.Step();
        Hold("ThrowItem", 0.2f);
        CnInputManager.ReleaseButton("ThrowItem");
        Assert.True(EngineHost.RunUntil(() => jet.isDead, 3f));
        Assert.False(bob.isDead);
        Assert.Equal(1, Clones("AirExplosion"));   // in the air beside Jet, before it hit anything
        Assert.Null(World.Find<CloseRangeChecker>());
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G7_Inventory()
    {
        CharacterNetworkManager me = Ready();
        ItemSelectionManager items = me.GetComponent<ItemSelectionManager>();
        Transform list = MapScene.UI.InventoryUIList;
        System.Func<string> amounts = () => string.Join(",", list.Cast<Transform>().Select(t => t.GetComponent<InventoryButton>().amount.text));
        Assert.Equal("", amounts());   // the frag alone, unlimited
        PickupItem[] pickups = Pickups(ItemDefiner.ItemTypes.missile);
        Reach(me, pickups[0]);
        Reach(me, pickups[1]);
        Assert.Equal("4,", amounts());   // two each, up to capacity 4
        Reach(me, pickups[2]);
        Assert.Equal("4,", amounts());
        Assert.True(pickups[0] == null && pickups[1] == null && pickups[2] != null);   // refused: it stays
        Pointer.Click(list.GetChild(0).gameObject);
        EngineHost.Step();
        Assert.True(list.GetChild(0).GetComponent<InventoryButton>().selectedImage.activeSelf);
        Assert.False(me.GetComponentInChildren<RenderArc>().useGravity);   // the missile flies straight

        Hold("ThrowItem", 0.2f);
        CnInputManager.ReleaseButton("ThrowItem");
        EngineHost.RunFor(1f);
        Assert.Equal(1, Sent("DrawGrenade"));
        Assert.Equal((int)ItemDefiner.ItemTypes.missile, PhotonServer.SentRpcs.First(r => r.Method == "DrawGrenade").Args[0]);
        Assert.Equal("3,", amounts());
        Reach(me, pickups[2]);
        Assert.Equal("4,", amounts());   // 3 + 2, kept at capacity
        Assert.True(pickups[2] == null);

        // the next drop brings a shield: the newest comes first
        Reach(me, Pickups(ItemDefiner.ItemTypes.shield)[0]);
        Assert.Equal("1,4,", amounts());
        Pointer.Click(list.GetChild(0).gameObject);   // the shield, the last one
        EngineHost.Step();
        Hold("ThrowItem", 0.2f);
        CnInputManager.ReleaseButton("ThrowItem");
        EngineHost.RunFor(1f);
        Assert.Equal("4,", amounts());
        Assert.Equal(0, items.selectedIndex);
        Assert.True(list.GetChild(1).GetComponent<InventoryButton>().selectedImage.activeSelf);
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G8_Melee()
    {
        CharacterNetworkManager me = Ready();
        Vector3 at = me.transform.position;
        CharacterNetworkManager bob = Other("Bob", -1, 11, at + new Vector3(-0.5f, 0f, 0.9f));   // before my left hand
        EngineHost.RunFor(0.5f);
        CnInputManager.PressButton("melee");
        EngineHost.Step(3);
        Assert.Equal(1, me.GetComponent<CookingManager>().weaponModelContainerLeft.childCount);
        Assert.True(Body(me).GetBool("melee"));
        Assert.Equal(1, Sent("SyncMelee"));
        Assert.Equal(1, Clones("BloodParticles"));   // Bob's bleed meter is his client's
        Assert.Equal(InfoContainer.MyUID, bob.lastTouched_UID);
        CnInputManager.PressButton("melee");
        EngineHost.Step();
        Assert.Equal(1, Sent("SyncMelee"));   // locked for 1 s
        EngineHost.RunFor(1f);
        CnInputManager.PressButton("melee");
        EngineHost.Step();
        Assert.Equal(2, Sent("SyncMelee"));

        // Bob, behind me, stabs me once a second
        PhotonServer.SendRpc(bob.photonView.Owner, bob.photonView, "SyncPosition", at + new Vector3(0.5f, 0f, -0.8f));
        EngineHost.RunFor(1f);
        PhotonServer.SendRpc(bob.photonView.Owner, bob.photonView, "SyncMelee");
        EngineHost.Step(2);
        Assert.True(MapScene.UI.bleedMeterUI.activeSelf);
        Assert.Equal(0.5f, MapScene.UI.bleedBarFill.fillAmount, 1);
        for (int i = 0; i < 2; i++)
        {
            EngineHost.RunFor(1f);
            Assert.False(me.isDead);
            PhotonServer.SendRpc(bob.photonView.Owner, bob.photonView, "SyncMelee");
        }
        EngineHost.Step(3);
        Assert.True(me.isDead);
        Assert.Contains("Bob killed You", MapScene.Notifications.NotifText.text);

        // respawned, the animated pose is back and my knife reaches Bob again
        Assert.True(EngineHost.RunUntil(() => !me.isDead, 6f));
        EngineHost.RunFor(1f);
        PhotonServer.SendRpc(bob.photonView.Owner, bob.photonView, "SyncPosition", me.transform.position + me.transform.rotation * new Vector3(-0.5f, 0f, 0.9f));
        EngineHost.Step(2);
        int blood = Clones("BloodParticles");
        CnInputManager.PressButton("melee");
        EngineHost.Step(3);
        Assert.Equal(blood + 1, Clones("BloodParticles"));
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G8_Melee_NotTeammatesNorWhileAiming()
    {
        CharacterNetworkManager me = Ready(GameRoom.GameType.TeamDeathmatch);
        Vector3 at = me.transform.position;
        CharacterNetworkManager mate = Other("Mate", me.Team, 11, at + new Vector3(0.5f, 0f, -0.8f));
        EngineHost.RunFor(0.5f);
        PhotonServer.SendRpc(mate.photonView.Owner, mate.photonView, "SyncMelee");
        EngineHost.Step(3);
        Assert.False(MapScene.UI.bleedMeterUI.activeSelf);
        Assert.Equal(0, Clones("BloodParticles"));

        CnInputManager.PressButton("ThrowItem");
        EngineHost.Step();
        CnInputManager.PressButton("melee");
        EngineHost.Step();
        Assert.Equal(0, Sent("SyncMelee"));
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G12_Doors()
    {
        // door 2 (view 3) was opened before this client joined
        CharacterNetworkManager me = Ready(inLobby: () => PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable { { "d_3", 1 } }));
        Assert.Equal(90f, MapScene.Doors[1].transform.GetChild(0).localEulerAngles.y, 1);
        DoorSyncManager door = MapScene.Doors[0];   // view 2, facing +z
        Transform panel = door.transform.GetChild(0).GetChild(0);
        GameObject button = MapScene.UI.doorActionButton.gameObject;
        float closedZ = panel.position.z;
        Assert.False(button.activeSelf);

        me.transform.position = door.transform.position + new Vector3(0f, 0f, -4f);
        EngineHost.Step(2);
        CnInputManager.SetAxis("Vertical", 0.3f);   // walking slowly into its trigger
        Assert.True(EngineHost.RunUntil(() => button.activeSelf, 3f));
        CnInputManager.SetAxis("Vertical", 0f);
        EngineHost.Step();
        Assert.Equal(closedZ, panel.position.z, 2);
        Pointer.Click(button);
        EngineHost.RunFor(0.5f);
        Assert.True(panel.position.z > closedZ + 0.5f);   // away from the player
        Assert.Equal(-1, PhotonNetwork.CurrentRoom.CustomProperties["d_2"]);
        Assert.Contains(PhotonServer.SentRpcs, r => r.Method == "SyncDoorState" && r.Target == RpcTarget.AllViaServer);

        Player bob = PhotonServer.AddPlayer("Bob");
        PhotonServer.SendRpc(bob, door.photonView, "SyncDoorState", 0);   // Bob closes it
        EngineHost.RunFor(0.5f);
        Assert.Equal(closedZ, panel.position.z, 2);
        CnInputManager.SetAxis("Vertical", -1f);
        Assert.True(EngineHost.RunUntil(() => !button.activeSelf, 2f));
        EngineHost.RunFor(0.3f);

        CnInputManager.SetAxis("Vertical", 1f);   // running into it opens it
        Assert.True(EngineHost.RunUntil(() => button.activeSelf, 2f));
        EngineHost.RunFor(0.3f);
        Assert.True(panel.position.z > closedZ + 0.5f);
        Assert.Equal("", World.Errors());
    }
}
