/*
 * Keeps door states in a Photon room's custom properties, one key per door, named d_ followed by
 * the door's PhotonView ID. Awake collects child DoorSyncManagers and gives each a back reference
 * so it can publish changes through AddDoor. Shortly after start, once a room exists, the stored
 * states are read back and applied to the matching doors.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using ExitGames.Client.Photon;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class RoomDoorsSynchroniser : MonoBehaviour
{
    List<DoorSyncManager> doors;

    private void Awake()
    {
        doors = new List<DoorSyncManager>();

        foreach (var doorManager in GetComponentsInChildren<DoorSyncManager>())
        {
            doorManager.roomDoorsSynchroniser = this;
            doors.Add(doorManager);
        }

        StartCoroutine(SyncDoors());
    }

    public void AddDoor(int id, int state)
    {
        Hashtable data = new Hashtable();

        // Setting a room property to null removes it, so state 0 is stored as the absence of the
        // key and is not applied on sync.
        if (state == 0)
        {
            data.Add("d_" + id, null);
        }
        else
            data.Add("d_" + id, state);
            

        PhotonNetwork.CurrentRoom.SetCustomProperties(data);
    }

    IEnumerator SyncDoors()
    {
        yield return new WaitForSeconds(.2f);

        // Retries every 0.2 seconds until the client is in a room.
        if(PhotonNetwork.CurrentRoom == null)
        {
            StartCoroutine(SyncDoors());
            yield break;
        }

        foreach (var pair in PhotonNetwork.CurrentRoom.CustomProperties)
        {
            string key = (string)pair.Key;

            if(string.Compare(key.Substring(0, 2), "d_") == 0)
            {
                // The key d_1001, for example, yields view ID 1001, which selects the door to
                // update.
                int doorPid = int.Parse(key.Substring(2));

                if(doors.FindIndex(x => x.photonView.ViewID == doorPid) != -1)
                {
                    doors[doors.FindIndex(x => x.photonView.ViewID == doorPid)]._SyncDoorState((int)pair.Value);
                }
            }
        }
    }
}
