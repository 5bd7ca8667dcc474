// Stand-in for Photon PUN 2's PhotonNetwork (plain in-process replacement; no Photon cloud here).
// One local client talks to the in-process room server (PhotonServer). Online operations are
// queued and complete at the end of the next frame with the callbacks PUN gives; OfflineMode
// rooms complete inside the call.
using System;
using System.Collections.Generic;
using Photon.Realtime;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using Object = UnityEngine.Object;

namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        public static string GameVersion { get; set; }
        public static bool AutomaticallySyncScene { get; set; }
        public static bool IsMessageQueueRunning { get; set; } = true;
        public static LoadBalancingClient NetworkingClient { get { return Net.client; } }
        public static ServerSettings PhotonServerSettings { get { return Net.settings; } }

        public static Player LocalPlayer { get { return Net.local; } }
        public static string NickName { get { return Net.local.NickName; } set { Net.local.NickName = value; } }
        public static Room CurrentRoom { get { return Net.room; } }
        public static bool InRoom { get { return Net.room != null && !Net.leaving; } }
        public static bool InLobby { get { return Net.inLobby; } }
        public static bool IsMasterClient { get { return Net.offline || (Net.room != null && Net.room.MasterClientId == Net.local.ActorNumber); } }

        public static bool IsConnected
        {
            get { return Net.offline || (Net.client.State != ClientState.PeerCreated && Net.client.State != ClientState.Disconnected); }
        }

        public static bool IsConnectedAndReady
        {
            get
            {
                if (Net.offline) return true;
                ClientState s = Net.client.State;
                return s == ClientState.ConnectedToMasterServer || s == ClientState.JoinedLobby || s == ClientState.Joined;
            }
        }

        public static bool OfflineMode
        {
            get { return Net.offline; }
            set
            {
                if (value == Net.offline) return;
                if (value)
                {
                    if (Net.link || Net.connecting) Net.DropLink();
                    Net.offline = true;
                    Net.everConnected = true;
                    Net.client.State = ClientState.ConnectedToMasterServer;
                    Net.Fire(c => c.OnConnectedToMaster());
                }
                else
                {
                    if (Net.room != null) Net.ClearLocalRoom();
                    Net.offline = false;
                    Net.inLobby = false;
                    Net.client.State = ClientState.Disconnected;
                }
            }
        }

        public static double Time { get { return Net.everConnected ? 1000.0 + UnityEngine.Time.time : 0.0; } }
        public static int GetPing() { return 0; }
        public static int CountOfPlayers { get { return PhotonServer.CountOfPlayers; } }
        public static void SendAllOutgoingCommands() { }

        public static Player[] PlayerList
        {
            get
            {
                if (Net.room == null) return new Player[0];
                var list = new List<Player>(Net.room.Players.Values);
                list.Sort((a, b) => a.ActorNumber.CompareTo(b.ActorNumber));
                return list.ToArray();
            }
        }

        public static Player[] PlayerListOthers { get { return Array.FindAll(PlayerList, p => p != Net.local); } }

        public static void AddCallbackTarget(object target)
        {
            if (target is MonoBehaviourPunCallbacks cb && !Net.targets.Contains(cb)) Net.targets.Add(cb);
        }

        public static void RemoveCallbackTarget(object target)
        {
            if (target is MonoBehaviourPunCallbacks cb) Net.targets.Remove(cb);
        }

        // ---- connection ----

        public static bool ConnectUsingSettings()
        {
            if (Net.offline) { Debug.LogWarning("ConnectUsingSettings() disabled the offline mode. No longer offline."); OfflineMode = false; }
            if (Net.link || Net.connecting) { Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while disconnected. Current state: " + Net.client.State); return false; }
            Net.Connect(ClientState.ConnectingToNameServer, null);
            return true;
        }

        public static bool Reconnect()
        {
            if (Net.offline || Net.link || Net.connecting) { Debug.LogWarning("Reconnect() failed. Current state: " + Net.client.State); return false; }
            Net.Connect(ClientState.ConnectingToMasterServer, null);
            return true;
        }

        public static bool ReconnectAndRejoin()
        {
            if (Net.offline || Net.link || Net.connecting) { Debug.LogWarning("ReconnectAndRejoin() failed. Current state: " + Net.client.State); return false; }
            if (Net.lastRoomName == null) { Debug.LogWarning("ReconnectAndRejoin() failed. There is no room to rejoin."); return false; }
            Net.Connect(ClientState.ConnectingToGameServer, Net.lastRoomName);
            return true;
        }

        public static void Disconnect()
        {
            if (Net.offline)
            {
                if (Net.room != null) Net.ClearLocalRoom();
                Net.offline = false;
                Net.inLobby = false;
                Net.client.State = ClientState.Disconnected;
                Net.session++;
                Net.Later(() => Net.Deliver(() => Net.Fire(c => c.OnDisconnected(DisconnectCause.DisconnectByClientLogic))));
                return;
            }
            if (!Net.link && !Net.connecting && !IsConnected) return;
            bool inRoom = Net.room != null;
            Net.DropLink();
            Net.client.State = ClientState.Disconnected;
            Net.client.DisconnectedCause = DisconnectCause.DisconnectByClientLogic;
            Net.Later(() => Net.Deliver(() => Net.Disconnected(inRoom, DisconnectCause.DisconnectByClientLogic)));
        }

        // ---- lobby and rooms ----

        public static bool JoinLobby()
        {
            if (Net.offline) { Net.inLobby = true; Net.Fire(c => c.OnJoinedLobby()); return true; }
            if (!Net.link || Net.room != null) { Debug.LogError("JoinLobby() failed. Client is not on the master server. State: " + Net.client.State); return false; }
            Net.client.State = ClientState.JoiningLobby;
            Net.Later(() => Net.Deliver(() =>
            {
                Net.inLobby = true;
                Net.client.State = ClientState.JoinedLobby;
                Net.Fire(c => c.OnJoinedLobby());
                PhotonServer.SendFullRoomList();
            }));
            return true;
        }

        public static bool LeaveLobby()
        {
            if (!Net.inLobby) return false;
            Net.inLobby = false;
            PhotonServer.lobbySent.Clear();
            if (Net.link) Net.client.State = ClientState.ConnectedToMasterServer;
            Net.Later(() => Net.Deliver(() => Net.Fire(c => c.OnLeftLobby())));
            return true;
        }

        public static bool CreateRoom(string roomName, RoomOptions roomOptions = null, TypedLobby typedLobby = null, string[] expectedUsers = null)
        {
            if (string.IsNullOrEmpty(roomName)) roomName = Guid.NewGuid().ToString();
            if (Net.offline) return Net.EnterOfflineRoom(roomName, roomOptions);
            if (!Net.CanMatchmake("CreateRoom")) return false;
            Net.client.State = ClientState.Joining;
            Net.Later(() =>
            {
                if (PhotonServer.FindRoom(roomName) != null)
                {
                    Net.Deliver(() => { Net.BackOnMaster(); Net.Fire(c => c.OnCreateRoomFailed(32766, "A game with the specified id already exist.")); });
                    return;
                }
                Room r = PhotonServer.AddRoom(new Room(roomName, roomOptions, false));
                PhotonServer.AddActor(r, Net.local, 0);
                Net.Deliver(() => Net.EnterRoom(r, true));
            });
            return true;
        }

        public static bool JoinRoom(string roomName, string[] expectedUsers = null)
        {
            if (Net.offline) return Net.EnterOfflineRoom(roomName, null);
            if (string.IsNullOrEmpty(roomName)) { Debug.LogError("JoinRoom failed. A roomname is required."); return false; }
            if (!Net.CanMatchmake("JoinRoom")) return false;
            Net.client.State = ClientState.Joining;
            Net.Later(() => Net.ServerJoin(roomName, 0));
            return true;
        }

        public static bool LeaveRoom(bool becomeInactive = true)
        {
            Room r = Net.room;
            if (r == null || Net.leaving) { Debug.LogWarning("PhotonNetwork.CurrentRoom is null. You don't have to call LeaveRoom() when you're not in one. State: " + Net.client.State); return false; }
            if (r.IsOffline)
            {
                Net.ClearLocalRoom();
                Net.client.State = ClientState.ConnectedToMasterServer;
                Net.Fire(c => c.OnLeftRoom());
                return true;
            }
            if (!Net.link) return false;
            Net.leaving = true;
            Net.leaveInactive = becomeInactive;
            Net.client.State = ClientState.Leaving;
            Net.Later(() =>
            {
                PhotonServer.RemoveActor(r, Net.local, becomeInactive);
                if (!becomeInactive) Net.lastRoomName = null;
                Net.Deliver(() =>
                {
                    Net.ClearLocalRoom();
                    Net.client.State = ClientState.ConnectingToMasterServer;
                    Net.Fire(c => c.OnLeftRoom());
                    Net.Later(() => Net.Deliver(() => { Net.client.State = ClientState.ConnectedToMasterServer; Net.Fire(c => c.OnConnectedToMaster()); }));
                });
            });
            return true;
        }

        public static bool CloseConnection(Player kickPlayer)
        {
            if (!IsMasterClient) { Debug.LogError("CloseConnection: Only the masterclient can kick another player."); return false; }
            if (kickPlayer == null) { Debug.LogError("CloseConnection: No such player connected!"); return false; }
            Room r = Net.room;
            if (r == null || kickPlayer == Net.local || r.IsOffline || !r.Players.ContainsValue(kickPlayer)) return false;
            Net.Later(() => Net.Deliver(() => PhotonServer.PlayerLeaves(r, kickPlayer, false)));
            return true;
        }

        // ---- network objects ----

        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            if (Net.room == null)
            {
                Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + Net.client.State);
                return null;
            }
            return Net.Spawn(prefabName, position, rotation, Net.local, data);
        }

        public static void Destroy(GameObject targetGo)
        {
            if (targetGo == null) return;
            PhotonView view = targetGo.GetComponent<PhotonView>();
            if (view == null) { Debug.LogError("Failed to 'network-remove' GameObject because has no PhotonView components: " + targetGo); return; }
            if (Net.room != null && !view.IsMine && !IsMasterClient)
            {
                Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor MasterClient taking over for owner who left: " + view);
                return;
            }
            Net.DestroyNetObject(targetGo);
        }

        public static void Destroy(PhotonView targetView) { if (targetView != null) Destroy(targetView.gameObject); }

        public static void DestroyPlayerObjects(Player targetPlayer)
        {
            if (targetPlayer == null) return;
            if (targetPlayer != Net.local && !IsMasterClient) { Debug.LogError("DestroyPlayerObjects() failed, cause players can only destroy their own GameObjects. A Master Client can destroy anyone's."); return; }
            Net.DestroyObjectsOf(targetPlayer);
        }
    }

    // The local client's state, the frame hook and the callback dispatch behind PhotonNetwork.
    internal static class Net
    {
        internal class NetObject { public GameObject go; public PhotonView[] views; public Player owner; }

        internal static readonly LoadBalancingClient client = new LoadBalancingClient();
        internal static readonly List<MonoBehaviourPunCallbacks> targets = new List<MonoBehaviourPunCallbacks>();
        internal static readonly List<NetObject> objects = new List<NetObject>();
        static readonly List<(int session, Action action)> outgoing = new List<(int, Action)>();
        static readonly List<(int session, Action action)> incoming = new List<(int, Action)>();
        static readonly Dictionary<int, int> lastViewNumber = new Dictionary<int, int>();
        internal static ServerSettings settings = new ServerSettings();
        internal static Player local = NewLocal();
        internal static Room room;
        internal static bool offline, link, connecting, leaving, leaveInactive, inLobby, everConnected;
        internal static int session;
        internal static string lastRoomName;
        internal static int lastActor;
        static bool processing, flushing;
        const int SerializationRate = 10;   // PhotonNetwork.SerializationRate's default
        static float nextSerialize;

#pragma warning disable CA2255
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            Engine.FrameEnd += FrameEnd;
            EngineHost.ResetHooks += PhotonServer.Reset;
        }
#pragma warning restore CA2255

        static Player NewLocal() { return new Player("", -1, true); }

        internal static bool Linked { get { return link; } }

        internal static void ResetAll()
        {
            targets.RemoveAll(t => t == null);
            objects.Clear();
            outgoing.Clear();
            incoming.Clear();
            lastViewNumber.Clear();
            settings = new ServerSettings();
            local = NewLocal();
            room = null;
            offline = link = connecting = leaving = inLobby = everConnected = processing = flushing = false;
            session++;
            lastRoomName = null;
            lastActor = 0;
            nextSerialize = 0f;
            client.State = ClientState.PeerCreated;
            client.DisconnectedCause = DisconnectCause.None;
            PhotonNetwork.IsMessageQueueRunning = true;
            PhotonNetwork.GameVersion = null;
            PhotonNetwork.AutomaticallySyncScene = false;
        }

        // ---- queues: Later = processed by the server at the next frame end; Deliver = reaches the
        // local client now, or when the message queue runs again ----

        internal static void Later(Action action) { outgoing.Add((session, action)); }

        internal static void Deliver(Action action)
        {
            incoming.Add((session, action));
            if (!processing) Flush();
        }

        static void Flush()
        {
            if (flushing) return;
            flushing = true;
            try
            {
                while (incoming.Count > 0 && PhotonNetwork.IsMessageQueueRunning)
                {
                    var next = incoming[0];
                    incoming.RemoveAt(0);
                    if (next.session == session) Run(next.action);
                }
            }
            finally { flushing = false; }
        }

        static void Run(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void FrameEnd()
        {
            processing = true;
            try
            {
                Run(PhotonServer.Housekeeping);
                var ops = outgoing.ToArray();
                outgoing.Clear();
                foreach (var op in ops) if (op.session == session) Run(op.action);
                if (link && inLobby && room == null) Run(PhotonServer.SendRoomListChanges);
                if (PhotonNetwork.IsMessageQueueRunning) Run(SerializeViews);
            }
            finally { processing = false; }
            Flush();
        }

        // PUN's view update: SerializationRate times a second, in an online room with other players,
        // the observed components of each active view the local client controls write one stream,
        // which goes to the others.
        static void SerializeViews()
        {
            if (offline || room == null || leaving || room.PlayerCount + room.inactive.Count < 2 || UnityEngine.Time.time + 1e-4f < nextSerialize) return;
            nextSerialize = UnityEngine.Time.time + 1f / SerializationRate;
            foreach (PhotonView view in Object.FindObjectsOfType<PhotonView>())
            {
                if (!view.enabled || !view.IsMine || view.ObservedComponents.Count == 0) continue;
                var stream = new PhotonStream(true, null);
                Observe(view, stream, local);
                if (stream.Count > 0) PhotonServer.SentStreams.Add(new PhotonServer.SentStream(view, stream.ToArray()));
            }
        }

        // Another client's stream for its view, read by the view's copy here.
        internal static void ReadStream(PhotonView view, object[] data, Player sender)
        {
            if (view == null) { Debug.LogWarning("Received OnSerialization for a PhotonView that is not here. State: " + client.State); return; }
            Observe(view, new PhotonStream(false, data), sender);
        }

        static void Observe(PhotonView view, PhotonStream stream, Player sender)
        {
            var info = new PhotonMessageInfo(sender, (int)(long)(PhotonNetwork.Time * 1000.0), view);
            foreach (Component c in view.ObservedComponents)
                if (c is IPunObservable observable) observable.OnPhotonSerializeView(stream, info);
        }

        internal static void Fire(Action<MonoBehaviourPunCallbacks> callback)
        {
            foreach (MonoBehaviourPunCallbacks target in targets.ToArray())
            {
                if (!targets.Contains(target) || target == null) continue;
                try { callback(target); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // ---- connection ----

        internal static void Connect(ClientState state, string rejoinRoom)
        {
            session++;
            connecting = true;
            client.State = state;
            int actor = lastActor;
            Later(() =>
            {
                connecting = false;
                if (!PhotonServer.ConnectionPossible)
                {
                    DisconnectCause cause = PhotonServer.ConnectFailCause;
                    Deliver(() => { client.State = ClientState.Disconnected; client.DisconnectedCause = cause; Fire(c => c.OnDisconnected(cause)); });
                    return;
                }
                link = true;
                everConnected = true;
                if (rejoinRoom != null) { ServerJoin(rejoinRoom, actor); return; }
                Deliver(() => { client.State = ClientState.ConnectedToMasterServer; Fire(c => c.OnConnectedToMaster()); });
            });
        }

        // Cuts the link to the server; the local actor stays in its room as inactive (PlayerTtl)
        // unless a LeaveRoom(false) was on its way.
        internal static void DropLink()
        {
            Room r = room;
            if (r != null && !r.IsOffline) PhotonServer.RemoveActor(r, local, !leaving || leaveInactive);
            if (r != null && leaving && !leaveInactive) lastRoomName = null;
            if (r != null) { room = null; local.room = null; local.ActorNumber = -1; }
            leaving = false;
            link = connecting = inLobby = false;
            PhotonServer.lobbySent.Clear();
            session++;
        }

        // A client that was in a room gets OnLeftRoom before OnDisconnected.
        internal static void Disconnected(bool wasInRoom, DisconnectCause cause)
        {
            if (wasInRoom) Fire(c => c.OnLeftRoom());
            Fire(c => c.OnDisconnected(cause));
        }

        internal static bool CanMatchmake(string op)
        {
            if (link && room == null && !connecting && client.State != ClientState.Joining) return true;
            Debug.LogError(op + " failed. Client is not on the master server or is already in a room. State: " + client.State);
            return false;
        }

        internal static void BackOnMaster() { client.State = inLobby ? ClientState.JoinedLobby : ClientState.ConnectedToMasterServer; }

        // Server side of joining (actor 0 = new actor; otherwise a rejoin of that inactive actor).
        internal static void ServerJoin(string roomName, int rejoinActor)
        {
            Room r = PhotonServer.FindRoom(roomName);
            short code = 0;
            string msg = null;
            if (r == null) { code = 32758; msg = "Game does not exist"; }
            else if (rejoinActor != 0)
            {
                if (!r.inactive.ContainsKey(rejoinActor) && !r.Players.ContainsKey(rejoinActor)) { code = 32748; msg = "Found no inactive UserId to rejoin."; }
            }
            else if (!r.IsOpen) { code = 32764; msg = "Game closed"; }
            else if (r.MaxPlayers != 0 && r.PlayerCount + r.inactive.Count >= r.MaxPlayers) { code = 32765; msg = "Game full"; }
            if (code != 0)
            {
                bool rejoin = rejoinActor != 0;
                Deliver(() =>
                {
                    if (rejoin) client.State = ClientState.ConnectingToMasterServer; else BackOnMaster();
                    Fire(c => c.OnJoinRoomFailed(code, msg));
                    if (rejoin) Later(() => Deliver(() => { client.State = ClientState.ConnectedToMasterServer; Fire(c => c.OnConnectedToMaster()); }));
                });
                return;
            }
            PhotonServer.AddActor(r, local, rejoinActor);
            Deliver(() => EnterRoom(r, false));
        }

        internal static void EnterRoom(Room r, bool created)
        {
            room = r;
            local.room = r;
            leaving = false;
            inLobby = false;
            PhotonServer.lobbySent.Clear();
            client.State = ClientState.Joined;
            lastRoomName = r.Name;
            lastActor = local.ActorNumber;
            // The join response carries the room's properties: read out before the join callbacks.
            Hashtable properties = new Hashtable();
            Merge(properties, r.CustomProperties);
            properties[(byte)255] = r.MaxPlayers; // GamePropertyKey.MaxPlayers
            Fire(c => c.OnRoomPropertiesUpdate(properties));
            if (created) Fire(c => c.OnCreatedRoom());
            Fire(c => c.OnJoinedRoom());
        }

        internal static void MaxPlayersChanged(Room r, byte maxPlayers)
        {
            r.maxPlayers = maxPlayers;
            if (room == r) Fire(c => c.OnRoomPropertiesUpdate(new Hashtable { { (byte)255, maxPlayers } }));
        }

        internal static bool EnterOfflineRoom(string name, RoomOptions options)
        {
            if (room != null) { Debug.LogError("CreateRoom failed. In OfflineMode you still have to leave a room to enter another."); return false; }
            var r = new Room(name ?? "offline room", options, true);
            local.ActorNumber = 1;
            r.nextActor = 2;
            r.Players[1] = local;
            r.MasterClientId = 1;
            room = r;
            local.room = r;
            client.State = ClientState.Joined;
            Fire(c => c.OnCreatedRoom());
            Fire(c => c.OnJoinedRoom());
            return true;
        }

        // Client side of leaving: forget the room; with AutoCleanUp its network objects go too.
        internal static void ClearLocalRoom()
        {
            Room r = room;
            room = null;
            leaving = false;
            local.room = null;
            local.ActorNumber = -1;
            if (r != null && r.AutoCleanUp)
                foreach (NetObject o in objects.ToArray()) DestroyNetObject(o.go);
        }

        // ---- network objects ----

        internal static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, Player owner, object[] data)
        {
            GameObject prefab = Resources.Load<GameObject>(prefabName);
            if (prefab == null)
            {
                Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
                return null;
            }
            GameObject go = null;
            EngineHost.Build(() =>
            {
                go = Object.Instantiate(prefab, position, rotation);
                PhotonView[] views = go.GetComponentsInChildren<PhotonView>(true);
                foreach (PhotonView v in views)
                {
                    v.ViewID = AllocateViewId(owner.ActorNumber);
                    v.Owner = owner;
                    v.InstantiationData = data;
                }
                objects.Add(new NetObject { go = go, views = views, owner = owner });
            });
            return go;
        }

        static int AllocateViewId(int actor)
        {
            int n;
            lastViewNumber.TryGetValue(actor, out n);
            do n = n % 999 + 1; while (FindView(actor * 1000 + n) != null);
            lastViewNumber[actor] = n;
            return actor * 1000 + n;
        }

        internal static PhotonView FindView(int viewId)
        {
            objects.RemoveAll(o => o.go == null);
            foreach (NetObject o in objects)
                foreach (PhotonView v in o.views) if (v != null && v.ViewID == viewId) return v;
            foreach (PhotonView v in Object.FindObjectsOfType<PhotonView>()) if (v.ViewID == viewId) return v;
            return null;
        }

        internal static void DestroyNetObject(GameObject go)
        {
            objects.RemoveAll(o => o.go == go || o.go == null);
            Object.Destroy(go);
        }

        internal static void DestroyObjectsOf(Player owner, Func<NetObject, bool> filter = null)
        {
            foreach (NetObject o in objects.ToArray())
                if (o.owner == owner && (filter == null || filter(o))) DestroyNetObject(o.go);
        }

        // ---- property helpers ----

        internal static Hashtable StringKeys(Hashtable source)
        {
            var result = new Hashtable();
            if (source != null)
                foreach (var pair in source) if (pair.Key is string) result[pair.Key] = pair.Value;
            return result;
        }

        internal static void Merge(Hashtable target, Hashtable changes)
        {
            foreach (var pair in changes)
                if (pair.Value == null) target.Remove(pair.Key); else target[pair.Key] = pair.Value;
        }

        internal static bool Matches(Hashtable current, Hashtable expected)
        {
            if (expected == null) return true;
            foreach (var pair in expected)
                if (!Equals(current[pair.Key], pair.Value)) return false;
            return true;
        }
    }
}
