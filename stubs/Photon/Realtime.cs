// Stand-in for Photon Realtime (Player, RoomInfo, Room, RoomOptions, TypedLobby, WebFlags,
// ClientState, DisconnectCause, LoadBalancingClient, AppSettings): plain in-process replacement;
// no Photon cloud here. Rooms live on the in-process server in Photon.Pun.PhotonServer.
using System;
using System.Collections.Generic;
using Photon.Pun;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Photon.Realtime
{
    public class Player
    {
        internal Room room;
        internal readonly bool isLocal;

        internal Player(string nickName, int actorNumber, bool isLocal)
        {
            NickName = nickName;
            ActorNumber = actorNumber;
            this.isLocal = isLocal;
            CustomProperties = new Hashtable();
        }

        public int ActorNumber { get; internal set; }
        public string NickName { get; set; }
        public Hashtable CustomProperties { get; set; }
        public bool IsLocal { get { return isLocal; } }
        public bool IsInactive { get; internal set; }
        public bool IsMasterClient { get { return room != null && room.MasterClientId == ActorNumber; } }

        // Not in a room: stored at once, no callback. Offline room: applied and called back at once.
        // Online: sent to the server; applied and OnPlayerPropertiesUpdate on the next frame end.
        public bool SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, WebFlags webFlags = null)
        {
            if (propertiesToSet == null) return false;
            Hashtable changes = Net.StringKeys(propertiesToSet);
            if (room == null) { Net.Merge(CustomProperties, changes); return true; }
            if (room.IsOffline)
            {
                if (!Net.Matches(CustomProperties, expectedValues)) return false;
                Net.Merge(CustomProperties, changes);
                Net.Fire(c => c.OnPlayerPropertiesUpdate(this, changes));
                return true;
            }
            if (!Net.Linked) { UnityEngine.Debug.LogWarning("SetCustomProperties: not connected, properties not sent."); return false; }
            Room target = room;
            Net.Later(() => Net.Deliver(() =>
            {
                if (room != target || !Net.Matches(CustomProperties, expectedValues)) return;
                Net.Merge(CustomProperties, changes);
                if (PhotonNetwork.CurrentRoom == target) Net.Fire(c => c.OnPlayerPropertiesUpdate(this, changes));
            }));
            return true;
        }

        public override string ToString() { return "#" + ActorNumber.ToString("00") + " '" + NickName + "'"; }
    }

    public class RoomInfo
    {
        public bool RemovedFromList;
        protected string name;
        protected internal byte maxPlayers;
        protected bool isOpen = true, isVisible = true;
        protected int playerCount;
        protected Hashtable customProperties = new Hashtable();

        internal RoomInfo(string name) { this.name = name; }

        internal RoomInfo(Room room, bool removed)
        {
            name = room.Name;
            RemovedFromList = removed;
            maxPlayers = room.MaxPlayers;
            isOpen = room.IsOpen;
            isVisible = room.IsVisible;
            playerCount = room.PlayerCount;
            foreach (string key in room.PropertiesListedInLobby)
                if (room.CustomProperties.ContainsKey(key)) customProperties[key] = room.CustomProperties[key];
        }

        public string Name { get { return name; } }
        public int PlayerCount { get { return CountPlayers(); } }
        public byte MaxPlayers { get { return maxPlayers; } }
        public bool IsOpen { get { return isOpen; } }
        public bool IsVisible { get { return isVisible; } }
        public Hashtable CustomProperties { get { return customProperties; } }

        internal virtual int CountPlayers() { return playerCount; }

        public override string ToString()
        {
            return "Room: '" + name + "' " + (isVisible ? "visible" : "hidden") + "," + (isOpen ? "open" : "closed") + " " + PlayerCount + "/" + maxPlayers
                + (RemovedFromList ? " removed" : "") + " " + customProperties;
        }
    }

    // The same Room object is the server's record and the local client's CurrentRoom.
    public class Room : RoomInfo
    {
        internal readonly Dictionary<int, (Player player, float expires)> inactive = new Dictionary<int, (Player, float)>();
        internal int nextActor = 1;
        internal float emptySince;
        internal bool cleanupOnLeave = true;

        internal Room(string name, RoomOptions options, bool offline) : base(name)
        {
            IsOffline = offline;
            Players = new Dictionary<int, Player>();
            PropertiesListedInLobby = new string[0];
            emptySince = UnityEngine.Time.time;
            if (options == null) return;
            maxPlayers = options.MaxPlayers;
            isOpen = options.IsOpen;
            isVisible = options.IsVisible;
            PlayerTtl = options.PlayerTtl;
            EmptyRoomTtl = options.EmptyRoomTtl;
            cleanupOnLeave = options.CleanupCacheOnLeave;
            if (options.CustomRoomProperties != null) Net.Merge(customProperties, Net.StringKeys(options.CustomRoomProperties));
            if (options.CustomRoomPropertiesForLobby != null) PropertiesListedInLobby = (string[])options.CustomRoomPropertiesForLobby.Clone();
        }

        // Offline: set at once. Online: a room property change sent to the server; applied and
        // OnRoomPropertiesUpdate on every client in the room, this one included, at the next frame end.
        public new byte MaxPlayers
        {
            get { return maxPlayers; }
            set
            {
                if (IsOffline) { maxPlayers = value; return; }
                if (!Net.Linked || PhotonNetwork.CurrentRoom != this) { UnityEngine.Debug.LogWarning("Room.MaxPlayers: not in this room, not sent."); return; }
                Net.Later(() => Net.Deliver(() => Net.MaxPlayersChanged(this, value)));
            }
        }
        public new bool IsOpen { get { return isOpen; } set { isOpen = value; } }
        public new bool IsVisible { get { return isVisible; } set { isVisible = value; } }
        public int EmptyRoomTtl { get; set; }
        public int PlayerTtl { get; set; }
        public bool IsOffline { get; private set; }
        public bool AutoCleanUp { get { return cleanupOnLeave; } }
        public string[] PropertiesListedInLobby { get; private set; }
        public Dictionary<int, Player> Players { get; private set; }
        public int MasterClientId { get; internal set; }

        internal override int CountPlayers() { return Players.Count; }

        // Offline: applied and called back at once. Online: sent to the server; applied (null
        // removes a key) and OnRoomPropertiesUpdate on every client, this one included, at the next frame end.
        public bool SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedProperties = null, WebFlags webFlags = null)
        {
            if (propertiesToSet == null) return false;
            Hashtable changes = Net.StringKeys(propertiesToSet);
            if (IsOffline)
            {
                if (!Net.Matches(customProperties, expectedProperties)) return false;
                Net.Merge(customProperties, changes);
                Net.Fire(c => c.OnRoomPropertiesUpdate(changes));
                return true;
            }
            if (!Net.Linked || PhotonNetwork.CurrentRoom != this) { UnityEngine.Debug.LogWarning("Room.SetCustomProperties: not in this room, properties not sent."); return false; }
            Net.Later(() => Net.Deliver(() =>
            {
                if (!Net.Matches(customProperties, expectedProperties)) return;
                Net.Merge(customProperties, changes);
                if (PhotonNetwork.CurrentRoom == this) Net.Fire(c => c.OnRoomPropertiesUpdate(changes));
            }));
            return true;
        }
    }

    public class RoomOptions
    {
        public byte MaxPlayers;
        public int PlayerTtl;
        public int EmptyRoomTtl;
        public Hashtable CustomRoomProperties;
        public string[] CustomRoomPropertiesForLobby = new string[0];
        public bool IsVisible { get; set; } = true;
        public bool IsOpen { get; set; } = true;
        public bool CleanupCacheOnLeave { get; set; } = true;
    }

    public class TypedLobby
    {
        public static readonly TypedLobby Default = new TypedLobby();
        public string Name;
        public TypedLobby() { }
        public TypedLobby(string name) { Name = name; }
    }

    public class WebFlags
    {
        public static readonly WebFlags Default = new WebFlags(0);
        public byte WebhookFlags;
        public WebFlags(byte webhookFlags) { WebhookFlags = webhookFlags; }
    }

    public enum ClientState
    {
        PeerCreated, Authenticating, Authenticated, JoiningLobby, JoinedLobby, DisconnectingFromMasterServer,
        ConnectingToGameServer, ConnectedToGameServer, Joining, Joined, Leaving, DisconnectingFromGameServer,
        ConnectingToMasterServer, Disconnecting, Disconnected, ConnectedToMasterServer,
        [Obsolete("Renamed to ConnectedToMasterServer")] ConnectedToMaster = ConnectedToMasterServer,
        ConnectingToNameServer, ConnectedToNameServer, DisconnectingFromNameServer
    }

    public enum DisconnectCause
    {
        None, ExceptionOnConnect, DnsExceptionOnConnect, ServerAddressInvalid, Exception, ServerTimeout, ClientTimeout,
        DisconnectByServerLogic, DisconnectByServerReasonUnknown, InvalidAuthentication, CustomAuthenticationFailed,
        AuthenticationTicketExpired, MaxCcuReached, InvalidRegion, OperationNotAllowedInCurrentState,
        DisconnectByClientLogic, DisconnectByOperationLimit, DisconnectByDisconnectMessage
    }

    public class LoadBalancingClient
    {
        // The game writes this (to force Disconnected / ConnectedToMaster around offline mode).
        public ClientState State { get; set; } = ClientState.PeerCreated;
        public DisconnectCause DisconnectedCause { get; internal set; }
    }

    public class AppSettings
    {
        public string AppVersion;
    }
}
