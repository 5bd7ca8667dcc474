/*
 * Turns Photon lobby room-list updates into a list of room buttons. Photon sends only the rooms
 * that changed, so each update is merged into cachedRoomList by room name. All buttons are then
 * destroyed and rebuilt from the cache. Leaving the lobby empties both the cache and the buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;

public class RoomListPopulator : MonoBehaviourPunCallbacks
{
    public Transform listHolder;
    public GameObject roomButtonPrefab;

    [HideInInspector]
    public Dictionary<string, RoomInfo> cachedRoomList;

    /// <summary>
    /// Maps room name to button object; it is rebuilt in full on every update.
    /// </summary>
    private Dictionary<string, GameObject> roomListEntries;

    private void Awake()
    {
        cachedRoomList = new Dictionary<string, RoomInfo>();
        roomListEntries = new Dictionary<string, GameObject>();
    }

    public override void OnLeftLobby()
    {
        cachedRoomList.Clear();
        ClearRoomListView();
    }

    void ClearRoomListView()
    {
        foreach (GameObject entry in roomListEntries.Values)
        {
            Destroy(entry.gameObject);
        }

        roomListEntries.Clear();
    }
    public override void OnRoomListUpdate(List<RoomInfo> roomList)
    {
        ClearRoomListView();
        UpdateCachedRoomList(roomList);
        UpdateRoomListView();
    }

    void UpdateCachedRoomList(List<RoomInfo> roomList)
    {
        foreach (RoomInfo info in roomList)
        {            
            // A room that closed, was hidden or was removed drops out of the cache; otherwise its
            // newest info replaces or adds the entry, so a room that goes from 2 to 3 players
            // overwrites its old record under the same name.
            if (!info.IsOpen || !info.IsVisible || info.RemovedFromList)
            {
                if (cachedRoomList.ContainsKey(info.Name))
                {
                    cachedRoomList.Remove(info.Name);
                }
            }
            else
            {
                if (cachedRoomList.ContainsKey(info.Name))
                {
                    cachedRoomList[info.Name] = info;
                }
                else
                {
                    cachedRoomList.Add(info.Name, info);
                }

            }
        }
    }

    void UpdateRoomListView()
    {
        foreach (RoomInfo info in cachedRoomList.Values)
        {
            GameObject entryButton = Instantiate(roomButtonPrefab);
            entryButton.transform.SetParent(listHolder.transform);
            entryButton.transform.localScale = Vector3.one;

            GameRoom gameRoom = new GameRoom();
            gameRoom.roomName = info.Name;
            // The GameType, Map and RoomState custom properties must be listed for the lobby and
            // hold ints, because they are unboxed straight into the enums.
            gameRoom.gameType = (GameRoom.GameType)(int)info.CustomProperties["GameType"];
            gameRoom.map = (GameRoom.Map)(int)info.CustomProperties["Map"];
            gameRoom.maxPlayerCount = info.MaxPlayers;
            gameRoom.currPlayerCount = info.PlayerCount;
            gameRoom.roomState = (GameRoom.RoomState)(int)info.CustomProperties["RoomState"];

            entryButton.GetComponent<RoomListItem>().SetButtonDetails(gameRoom);

            roomListEntries.Add(info.Name, entryButton);
        }
    }
}
