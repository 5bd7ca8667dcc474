/*
 * Keeps the room's player list and lobby avatars in step with Photon room callbacks. On joining,
 * it builds one row per player in PhotonNetwork.PlayerList, keyed by actor number, and passes each
 * player to the RoomLobbyPlayerSpawner on the same object. When other players join or leave, one
 * row and avatar are added or removed. Leaving the room destroys every row, drops the dictionary
 * and clears all avatars. Start must run before any callback because the spawner reference is
 * cached there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class PlayerListPopulator : MonoBehaviourPunCallbacks
{
    public Transform listHolder;
    public GameObject PlayerListEntryPrefab;

    /// <summary>
    /// Maps actor number to row object; it is null between OnLeftRoom and the next OnJoinedRoom.
    /// </summary>
    private Dictionary<int, GameObject> playerListEntries;

    RoomLobbyPlayerSpawner roomLobbyPlayerSpawner;

    void Start()
    {
        roomLobbyPlayerSpawner = GetComponent<RoomLobbyPlayerSpawner>();
    }

    public override void OnJoinedRoom()
    {
        if(playerListEntries == null)
        {
            playerListEntries = new Dictionary<int, GameObject>();
        }
               
        foreach (Player p in PhotonNetwork.PlayerList)
        {
            GameObject entry = Instantiate(PlayerListEntryPrefab);
            entry.transform.SetParent(listHolder);
            entry.transform.localScale = Vector3.one;
            
            LobbyPlayer lobbyPlayer = new LobbyPlayer();
            lobbyPlayer.playerName = p.NickName;
            entry.GetComponent<PlayerListItem>().SetPlayerDetails(lobbyPlayer);

            playerListEntries.Add(p.ActorNumber, entry);

            // The local player goes through AddMyPlayer instead of taking an avatar slot through
            // AddPlayerAvatar.
            if (p == PhotonNetwork.LocalPlayer)
            {
                roomLobbyPlayerSpawner.AddMyPlayer(p);
            }
            else
            {
                roomLobbyPlayerSpawner.AddPlayerAvatar(p);
            }
        }
    }

    public override void OnLeftRoom()
    {
        if (playerListEntries == null) return;
        foreach (GameObject entry in playerListEntries.Values)
        {
            Destroy(entry.gameObject);
        }
        
        playerListEntries.Clear();
        // Set to null so that the next OnJoinedRoom builds a fresh dictionary.
        playerListEntries = null;

        roomLobbyPlayerSpawner.RemoveAll();

    }

    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
        GameObject entry = Instantiate(PlayerListEntryPrefab);
        entry.transform.SetParent(listHolder);
        entry.transform.localScale = Vector3.one;

        LobbyPlayer lobbyPlayer = new LobbyPlayer();
        lobbyPlayer.playerName = newPlayer.NickName;
        entry.GetComponent<PlayerListItem>().SetPlayerDetails(lobbyPlayer);

        // Dictionary.Add throws if this actor number already has a row.
        playerListEntries.Add(newPlayer.ActorNumber, entry);

        roomLobbyPlayerSpawner.AddPlayerAvatar(newPlayer);
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        // The indexer throws if this actor number has no row in the dictionary.
        Destroy(playerListEntries[otherPlayer.ActorNumber].gameObject);
        playerListEntries.Remove(otherPlayer.ActorNumber);

        roomLobbyPlayerSpawner.RemovePlayerAvatar(otherPlayer);
    }

    public override void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps)
    {
        // Only makes sure the dictionary exists; a property change does not alter any row here.
        if (playerListEntries == null)
        {
            playerListEntries = new Dictionary<int, GameObject>();
        }

    }

}
