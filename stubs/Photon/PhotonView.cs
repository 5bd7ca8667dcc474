// Stand-in for Photon PUN 2's PhotonView, MonoBehaviourPun, MonoBehaviourPunCallbacks, PunRPC,
// RpcTarget, IPunObservable, PhotonMessageInfo, PhotonStream and ServerSettings (plain in-process
// replacement; no Photon cloud here). RPCs run by method name on the view's own GameObject.
using System;
using System.Collections.Generic;
using System.Reflection;
using Photon.Realtime;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Photon.Pun
{
    public enum RpcTarget { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class PunRPC : Attribute { }

    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    public class PhotonView : MonoBehaviour
    {
        public int ViewID { get; set; }
        public Player Owner { get; internal set; }
        public object[] InstantiationData { get; set; }
        // When true, the object goes when its owner leaves the room for good.
        public bool destroyIfNoOwner;
        public List<Component> ObservedComponents = new List<Component>();

        // Mine: owned by the local player, offline, a scene view on the master, or the master
        // taking over for an owner who is no longer in the room.
        public bool IsMine
        {
            get
            {
                if (PhotonNetwork.OfflineMode) return true;
                if (Owner == null) return PhotonNetwork.IsMasterClient;
                if (Owner == PhotonNetwork.LocalPlayer) return true;
                return Owner.room == null && PhotonNetwork.CurrentRoom != null && PhotonNetwork.IsMasterClient;
            }
        }

        // All/AllBuffered/AllViaServer/AllBufferedViaServer run here at once; Others/OthersBuffered
        // only reach the other clients (PhotonServer.SentRpcs records what was sent).
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            if (parameters == null) parameters = new object[0];
            if (PhotonNetwork.CurrentRoom == null) { Debug.LogWarning("RPC " + methodName + " was not sent: the client is not in a room."); return; }
            if (!PhotonNetwork.OfflineMode) PhotonServer.SentRpcs.Add(new PhotonServer.SentRpc(this, methodName, target, parameters));
            bool here = target == RpcTarget.All || target == RpcTarget.AllBuffered || target == RpcTarget.AllViaServer
                || target == RpcTarget.AllBufferedViaServer || (target == RpcTarget.MasterClient && PhotonNetwork.IsMasterClient);
            if (here) Rpc.Execute(this, methodName, parameters, PhotonNetwork.LocalPlayer);
        }

        public override string ToString()
        {
            return "View " + ViewID + " on " + (gameObject != null ? gameObject.name : "destroyed") + " " + (Owner == null ? "(scene)" : Owner.ToString());
        }
    }

    internal static class Rpc
    {
        static readonly Dictionary<(Type, string), List<MethodInfo>> cache = new Dictionary<(Type, string), List<MethodInfo>>();

        static List<MethodInfo> Methods(Type type, string name)
        {
            List<MethodInfo> found;
            if (cache.TryGetValue((type, name), out found)) return found;
            found = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.IsDefined(typeof(PunRPC), true)) found.Add(m);
            cache[(type, name)] = found;
            return found;
        }

        internal static void Execute(PhotonView view, string name, object[] args, Player sender)
        {
            if (view == null) return;
            var info = new PhotonMessageInfo(sender, (int)(long)(PhotonNetwork.Time * 1000.0), view);
            bool found = false;
            foreach (MonoBehaviour mb in view.gameObject.GetComponents<MonoBehaviour>())
            {
                if (mb == null) continue;
                foreach (MethodInfo m in Methods(mb.GetType(), name))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    bool withInfo = ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
                    if (ps.Length != args.Length && !withInfo) continue;
                    var call = new object[ps.Length];
                    for (int i = 0; i < args.Length; i++) call[i] = Convert(args[i], ps[i].ParameterType);
                    if (withInfo) call[ps.Length - 1] = info;
                    found = true;
                    try { m.Invoke(mb, call); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                    catch (ArgumentException e) { Debug.LogError("RPC " + name + " on " + view + ": wrong arguments. " + e.Message); }
                    break;
                }
            }
            if (!found)
            {
                var types = new List<string>();
                foreach (object a in args) types.Add(a == null ? "null" : a.GetType().Name);
                Debug.LogError("PhotonView with ID " + view.ViewID + " has no (non-static) method \"" + name + "\" marked with the [PunRPC](C#) or @PunRPC(JS) property! Args: " + string.Join(", ", types));
            }
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            try
            {
                if (type.IsEnum) return Enum.ToObject(type, value);
                if (value is IConvertible && type.IsPrimitive) return System.Convert.ChangeType(value, type);
            }
            catch (Exception) { }
            return value;
        }
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        [NonSerialized] PhotonView pvCache;

        public PhotonView photonView
        {
            get
            {
                if (pvCache == null || pvCache.gameObject != gameObject) pvCache = GetComponent<PhotonView>();
                return pvCache;
            }
        }
    }

    // Enabled instances receive the callbacks (registered in OnEnable, removed in OnDisable).
    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnEnable() { PhotonNetwork.AddCallbackTarget(this); }
        public virtual void OnDisable() { PhotonNetwork.RemoveCallbackTarget(this); }

        public virtual void OnConnectedToMaster() { }
        public virtual void OnDisconnected(DisconnectCause cause) { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnLeftLobby() { }
        public virtual void OnRoomListUpdate(List<RoomInfo> roomList) { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnCreateRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnJoinRoomFailed(short returnCode, string message) { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
        public virtual void OnMasterClientSwitched(Player newMasterClient) { }
        public virtual void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged) { }
        public virtual void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps) { }
    }

    public struct PhotonMessageInfo
    {
        readonly int timeInt;
        public readonly Player Sender;
        public readonly PhotonView photonView;

        public PhotonMessageInfo(Player player, int timestamp, PhotonView view)
        {
            Sender = player;
            timeInt = timestamp;
            photonView = view;
        }

        public double SentServerTime { get { return (uint)timeInt / 1000.0; } }
        public override string ToString() { return "[PhotonMessageInfo: Sender='" + Sender + "' Senttime=" + SentServerTime + "]"; }
    }

    // A plain queue: the owner writes with SendNext, a remote copy reads in the same order.
    public class PhotonStream
    {
        readonly List<object> data;
        int readIndex;

        public PhotonStream(bool write, object[] incomingData)
        {
            IsWriting = write;
            data = incomingData == null ? new List<object>() : new List<object>(incomingData);
        }

        public bool IsWriting { get; private set; }
        public int Count { get { return data.Count; } }

        public void SendNext(object obj)
        {
            if (!IsWriting) { Debug.LogError("Error: you cannot write/send to a stream that is in reading mode!"); return; }
            data.Add(obj);
        }

        public object[] ToArray() { return data.ToArray(); }

        public object ReceiveNext()
        {
            if (IsWriting) { Debug.LogError("Error: you cannot read this stream that you are writing!"); return null; }
            return readIndex < data.Count ? data[readIndex++] : null;
        }
    }

    public class ServerSettings : ScriptableObject
    {
        public AppSettings AppSettings = new AppSettings();
        public ServerSettings() { name = "PhotonServerSettings"; }
    }
}

namespace Photon.Pun.UtilityScripts
{
    // The game imports this namespace (CharacterNetworkManager) but uses nothing from it.
    internal static class NamespaceAnchor { }
}
