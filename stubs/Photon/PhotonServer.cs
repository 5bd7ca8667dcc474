// Stand-in for Photon's cloud: the in-process room server behind PhotonNetwork. NOT part of PUN:
// PhotonServer is the small public API that the host and the tests use to play the other clients
// and the server itself.
//  - Remote actions (AddPlayer, RemovePlayer, RejoinPlayer, SetPlayerProperties,
//    SetRoomProperties, SetMaxPlayers, SendRpc, DestroyObject, ForceDisconnect) reach the local client at once,
//    with the callbacks a real server would cause; while PhotonNetwork.IsMessageQueueRunning is
//    false they are held and delivered at the first frame end after it is true again.
//  - SendStream (what another client's own view wrote in its OnPhotonSerializeView) is read into
//    that view's copy here at the next frame end; SentStreams keeps what the local client's views wrote.
//  - Instantiate (a remote client's network object) is created at once and returned.
//  - Room changes outside the local client's room (OpenRoom, CloseRoom, HideRoom, RemoveRoom,
//    players added there) reach a client in the lobby as OnRoomListUpdate at the next frame end.
//  - The local client's own operations complete at the end of the next frame (see PhotonNetwork).
// A room is removed once it has no active or inactive players and EmptyRoomTtl has passed.
using System;
using System.Collections.Generic;
using Photon.Realtime;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Photon.Pun
{
    public static class PhotonServer
    {
        public class SentRpc
        {
            public readonly PhotonView View;
            public readonly int ViewID;
            public readonly string Method;
            public readonly RpcTarget Target;
            public readonly object[] Args;

            public SentRpc(PhotonView view, string method, RpcTarget target, object[] args)
            {
                View = view;
                ViewID = view.ViewID;
                Method = method;
                Target = target;
                Args = args;
            }

            public override string ToString() { return Method + "(" + string.Join(", ", Args) + ") → " + Target + " on view " + ViewID; }
        }

        public class SentStream
        {
            public readonly PhotonView View;
            public readonly int ViewID;
            public readonly object[] Data;

            public SentStream(PhotonView view, object[] data)
            {
                View = view;
                ViewID = view.ViewID;
                Data = data;
            }

            public override string ToString() { return "stream (" + string.Join(", ", Data) + ") of view " + ViewID; }
        }

        internal static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
        internal static readonly Dictionary<string, string> lobbySent = new Dictionary<string, string>();

        // Every RPC the local client sent while online (any target).
        public static readonly List<SentRpc> SentRpcs = new List<SentRpc>();
        // Those sent to Others/OthersBuffered: they never ran on the local client.
        public static List<SentRpc> SentToOthers { get { return SentRpcs.FindAll(r => r.Target == RpcTarget.Others || r.Target == RpcTarget.OthersBuffered); } }
        // Every stream the local client's own observed views wrote (SerializationRate times a second
        // while it is in an online room with other players).
        public static readonly List<SentStream> SentStreams = new List<SentStream>();

        // false: connecting fails at the next frame end with OnDisconnected(ConnectFailCause).
        public static bool ConnectionPossible = true;
        public static DisconnectCause ConnectFailCause = DisconnectCause.ExceptionOnConnect;

        // Players on the server: the local client plus every simulated player in a room.
        public static int CountOfPlayers
        {
            get
            {
                int n = Net.link || Net.offline ? 1 : 0;
                foreach (Room r in rooms.Values)
                    foreach (Player p in r.Players.Values) if (!p.IsLocal) n++;
                return n;
            }
        }

        public static Room FindRoom(string name)
        {
            Room r;
            return name != null && rooms.TryGetValue(name, out r) ? r : null;
        }

        // Forgets every room, player, object and setting; the local client starts disconnected.
        // Runs by itself when the host resets the engine (EngineHost.Reset).
        public static void Reset()
        {
            rooms.Clear();
            lobbySent.Clear();
            SentRpcs.Clear();
            SentStreams.Clear();
            ConnectionPossible = true;
            ConnectFailCause = DisconnectCause.ExceptionOnConnect;
            Net.ResetAll();
        }

        public static void SetConnectionPossible(bool possible, DisconnectCause failCause = DisconnectCause.ExceptionOnConnect)
        {
            ConnectionPossible = possible;
            ConnectFailCause = failCause;
        }

        // ---- rooms ----

        // A room another client created, with playerCount simulated players ("Player1", ...;
        // the first is its master). With playerCount 0 it goes after EmptyRoomTtl.
        public static Room OpenRoom(string name, int maxPlayers = 6, Hashtable customProperties = null, string[] propertiesForLobby = null,
            bool isOpen = true, bool isVisible = true, int playerCount = 1)
        {
            if (FindRoom(name) != null) { Debug.LogError("PhotonServer.OpenRoom: a room named " + name + " already exists."); return null; }
            var options = new RoomOptions { MaxPlayers = (byte)maxPlayers, CustomRoomProperties = customProperties, IsOpen = isOpen, IsVisible = isVisible };
            if (propertiesForLobby != null) options.CustomRoomPropertiesForLobby = propertiesForLobby;
            Room r = AddRoom(new Room(name, options, false));
            for (int i = 0; i < playerCount; i++) AddActor(r, new Player("Player" + r.nextActor, 0, false), 0);
            return r;
        }

        public static void CloseRoom(string name) { Room r = FindRoom(name); if (r != null) r.IsOpen = false; }
        public static void HideRoom(string name) { Room r = FindRoom(name); if (r != null) r.IsVisible = false; }

        // Removes a room at once; a local client inside it is disconnected (DisconnectByServerLogic).
        public static void RemoveRoom(string name)
        {
            Room r = FindRoom(name);
            if (r == null) return;
            if (Net.room == r) ForceDisconnect(DisconnectCause.DisconnectByServerLogic);
            rooms.Remove(name);
            foreach (Player p in r.Players.Values) if (!p.IsLocal) p.room = null;
        }

        public static void SetRoomProperties(Hashtable properties) { SetRoomProperties(Net.room, properties); }

        // As another client of that room: applied, then OnRoomPropertiesUpdate if the local client is in it.
        public static void SetRoomProperties(Room room, Hashtable properties)
        {
            if (room == null) { Debug.LogError("PhotonServer.SetRoomProperties: no room."); return; }
            Hashtable changes = Net.StringKeys(properties);
            if (room != Net.room) { Net.Merge(room.CustomProperties, changes); return; }
            Net.Deliver(() =>
            {
                Net.Merge(room.CustomProperties, changes);
                if (Net.room == room) Net.Fire(c => c.OnRoomPropertiesUpdate(changes));
            });
        }

        // As the master of that room: the new max players, then OnRoomPropertiesUpdate if the local client is in it.
        public static void SetMaxPlayers(Room room, int maxPlayers)
        {
            if (room == null) { Debug.LogError("PhotonServer.SetMaxPlayers: no room."); return; }
            if (room != Net.room) { Net.MaxPlayersChanged(room, (byte)maxPlayers); return; }
            Net.Deliver(() => Net.MaxPlayersChanged(room, (byte)maxPlayers));
        }

        // ---- players ----

        // A simulated player joins the local client's current room.
        public static Player AddPlayer(string nickName, Hashtable properties = null)
        {
            if (Net.room == null || Net.room.IsOffline) { Debug.LogError("PhotonServer.AddPlayer: the local client is not in an online room."); return null; }
            return AddPlayer(Net.room, nickName, properties);
        }

        public static Player AddPlayer(Room room, string nickName, Hashtable properties = null)
        {
            if (room == null || room.IsOffline) { Debug.LogError("PhotonServer.AddPlayer: no such online room."); return null; }
            if (room.MaxPlayers != 0 && room.PlayerCount + room.inactive.Count >= room.MaxPlayers) { Debug.LogWarning("PhotonServer.AddPlayer: room " + room.Name + " is full."); return null; }
            var p = new Player(nickName, room.nextActor++, false);
            if (properties != null) Net.Merge(p.CustomProperties, Net.StringKeys(properties));
            if (room != Net.room) { AddActor(room, p, p.ActorNumber); return p; }
            Net.Deliver(() =>
            {
                AddActor(room, p, p.ActorNumber);
                if (Net.room == room) Net.Fire(c => c.OnPlayerEnteredRoom(p));
            });
            return p;
        }

        // A simulated player leaves its room (becomeInactive: it may come back with RejoinPlayer
        // while the room's PlayerTtl lasts). Leaving for good takes its objects along when the room
        // cleans up on leave or a view says destroyIfNoOwner.
        public static void RemovePlayer(Player player, bool becomeInactive = false)
        {
            if (player == null || player.IsLocal || player.room == null) return;
            Room r = player.room;
            if (r != Net.room) { RemoveActor(r, player, becomeInactive); return; }
            Net.Deliver(() => PlayerLeaves(r, player, becomeInactive));
        }

        public static void RejoinPlayer(Player player)
        {
            if (player == null || player.IsLocal) return;
            foreach (Room r in rooms.Values)
            {
                if (!r.inactive.ContainsKey(player.ActorNumber) || r.inactive[player.ActorNumber].player != player) continue;
                Room room = r;
                if (room != Net.room) { AddActor(room, player, player.ActorNumber); return; }
                Net.Deliver(() =>
                {
                    AddActor(room, player, player.ActorNumber);
                    if (Net.room == room) Net.Fire(c => c.OnPlayerEnteredRoom(player));
                });
                return;
            }
        }

        // As that player: applied, then OnPlayerPropertiesUpdate if the local client shares its room.
        public static void SetPlayerProperties(Player player, Hashtable properties)
        {
            if (player == null) return;
            Hashtable changes = Net.StringKeys(properties);
            Room r = player.IsLocal ? Net.room : player.room;
            if (r == null || r != Net.room || r.IsOffline) { Net.Merge(player.CustomProperties, changes); return; }
            Net.Deliver(() =>
            {
                Net.Merge(player.CustomProperties, changes);
                if (Net.room == r) Net.Fire(c => c.OnPlayerPropertiesUpdate(player, changes));
            });
        }

        // ---- network objects and RPCs of other clients ----

        public static GameObject Instantiate(Player owner, string prefabName, Vector3 position, Quaternion rotation, object[] data = null)
        {
            if (owner == null) { Debug.LogError("PhotonServer.Instantiate: no owner."); return null; }
            return Net.Spawn(prefabName, position, rotation, owner, data);
        }

        public static void DestroyObject(GameObject go) { if (go != null) Net.Deliver(() => Net.DestroyNetObject(go)); }

        public static void SendRpc(Player sender, int viewId, string methodName, params object[] args)
        {
            PhotonView view = Net.FindView(viewId);
            if (view == null) { Debug.LogError("PhotonServer.SendRpc: no view " + viewId); return; }
            SendRpc(sender, view, methodName, args);
        }

        public static void SendRpc(Player sender, PhotonView view, string methodName, params object[] args)
        {
            object[] copy = args == null ? new object[0] : (object[])args.Clone();
            Net.Deliver(() => Rpc.Execute(view, methodName, copy, sender));
        }

        // As the owner of that view on its own client: the stream its observed components wrote.
        public static void SendStream(PhotonView view, params object[] data)
        {
            if (view == null || view.Owner == null || view.Owner.IsLocal) { Debug.LogError("PhotonServer.SendStream: not another client's view."); return; }
            object[] copy = data == null ? new object[0] : (object[])data.Clone();
            Player sender = view.Owner;
            Net.Later(() => Net.Deliver(() => Net.ReadStream(view, copy, sender)));
        }

        // ---- the local client's connection ----

        // The server drops the local client (its actor stays inactive for the room's PlayerTtl).
        public static void ForceDisconnect(DisconnectCause cause)
        {
            if (Net.offline || (!Net.link && !Net.connecting)) return;
            bool inRoom = Net.room != null;
            Net.DropLink();
            Net.client.State = ClientState.Disconnected;
            Net.client.DisconnectedCause = cause;
            Net.Deliver(() => Net.Disconnected(inRoom, cause));
        }

        // ---- internals ----

        internal static Room AddRoom(Room r) { rooms[r.Name] = r; return r; }

        // actor 0: a new actor number; otherwise that one (a rejoin or a reserved number).
        internal static void AddActor(Room r, Player p, int actor)
        {
            if (actor == 0) actor = r.nextActor++;
            r.inactive.Remove(actor);
            if (actor >= r.nextActor) r.nextActor = actor + 1;
            p.ActorNumber = actor;
            p.IsInactive = false;
            if (!p.IsLocal) p.room = r;
            r.Players[actor] = p;
            if (!r.Players.ContainsKey(r.MasterClientId)) r.MasterClientId = actor;
        }

        // Returns the new master when the leaver was the master and someone is left.
        internal static Player RemoveActor(Room r, Player p, bool inactive)
        {
            if (!r.Players.Remove(p.ActorNumber)) return null;
            if (inactive && r.PlayerTtl != 0)
            {
                r.inactive[p.ActorNumber] = (p, r.PlayerTtl < 0 ? float.MaxValue : Time.time + r.PlayerTtl / 1000f);
                p.IsInactive = true;
            }
            if (!p.IsLocal) p.room = null;
            if (r.Players.Count == 0) r.emptySince = Time.time;
            if (r.MasterClientId != p.ActorNumber) return null;
            int next = 0;
            foreach (int a in r.Players.Keys) if (next == 0 || a < next) next = a;
            r.MasterClientId = next;
            return next == 0 ? null : r.Players[next];
        }

        // A simulated player leaves the local client's room: objects, then the callbacks.
        internal static void PlayerLeaves(Room r, Player p, bool inactive)
        {
            if (!r.Players.ContainsKey(p.ActorNumber) || r.Players[p.ActorNumber] != p) return;
            Player newMaster = RemoveActor(r, p, inactive);
            if (Net.room != r) return;
            if (!p.IsInactive) CleanupObjectsOf(r, p);
            Net.Fire(c => c.OnPlayerLeftRoom(p));
            if (newMaster != null) Net.Fire(c => c.OnMasterClientSwitched(newMaster));
        }

        static void CleanupObjectsOf(Room r, Player p)
        {
            Net.DestroyObjectsOf(p, o => r.AutoCleanUp || Array.Exists(o.views, v => v != null && v.destroyIfNoOwner));
        }

        // Each frame end: inactive actors time out, empty rooms go after EmptyRoomTtl.
        internal static void Housekeeping()
        {
            float now = Time.time;
            foreach (Room r in new List<Room>(rooms.Values))
            {
                foreach (var entry in new List<KeyValuePair<int, (Player player, float expires)>>(r.inactive))
                {
                    if (entry.Value.expires > now) continue;
                    r.inactive.Remove(entry.Key);
                    entry.Value.player.IsInactive = false;
                    if (r.Players.Count == 0) r.emptySince = now;
                    if (Net.room == r) CleanupObjectsOf(r, entry.Value.player);
                }
                if (r.Players.Count == 0 && r.inactive.Count == 0 && now + 1e-4f >= r.emptySince + r.EmptyRoomTtl / 1000f) rooms.Remove(r.Name);
            }
        }

        static bool Listed(Room r) { return r.IsVisible && r.PlayerCount + r.inactive.Count > 0; }

        // The whole list, right after OnJoinedLobby.
        internal static void SendFullRoomList()
        {
            lobbySent.Clear();
            var list = new List<RoomInfo>();
            foreach (Room r in rooms.Values)
            {
                if (!Listed(r)) continue;
                var info = new RoomInfo(r, false);
                list.Add(info);
                lobbySent[r.Name] = info.ToString();
            }
            Net.Fire(c => c.OnRoomListUpdate(list));
        }

        // Rooms that changed since the last update; rooms gone, hidden or emptied come RemovedFromList.
        internal static void SendRoomListChanges()
        {
            var list = new List<RoomInfo>();
            foreach (Room r in rooms.Values)
            {
                if (!Listed(r)) continue;
                var info = new RoomInfo(r, false);
                string sent;
                if (lobbySent.TryGetValue(r.Name, out sent) && sent == info.ToString()) continue;
                list.Add(info);
                lobbySent[r.Name] = info.ToString();
            }
            foreach (string name in new List<string>(lobbySent.Keys))
            {
                Room r = FindRoom(name);
                if (r != null && Listed(r)) continue;
                list.Add(r != null ? new RoomInfo(r, true) : new RoomInfo(name) { RemovedFromList = true });
                lobbySent.Remove(name);
            }
            if (list.Count > 0) Net.Deliver(() => { if (Net.inLobby && Net.room == null) Net.Fire(c => c.OnRoomListUpdate(list)); });
        }
    }
}
