/*
 * Runs tutorial progress in five steps, each opening one door animator and moving every spawn
 * point to that door's trigger position. Steps 0, 3 and 4 fire when the tracked player passes a
 * trigger's X position, checked every frame; steps 1 and 2 fire only through OpenGate1 and
 * OpenGate2. Until a player exists, Update keeps looking for a CharacterNetworkManager, then
 * follows it and stretches the match time.
 */
using UnityEngine;
using Photon.Pun;

public class TutorailManager : MonoBehaviour
{
    public Transform playerTarget;
    /// <summary>
    /// Entry i marks door i as opened; steps, doorAnims and doorTriggers each need at least five
    /// entries.
    /// </summary>
    public bool[] steps;

    public Animator[] doorAnims;
    public Transform[] doorTriggers;
    public Transform[] spawnPoints;

    private void Update()
    {
        if (playerTarget != null)
        {
            if (!steps[0])
            {
                // Progress is measured along world X only, so passing the trigger's X position
                // opens the door whatever the player's Y or Z.
                if (playerTarget.position.x > doorTriggers[0].position.x)
                {
                    steps[0] = true;
                    doorAnims[0].SetTrigger("OpenDoor");
                    SetSpawnPoints(doorTriggers[0].position);
                }
            }

            if (!steps[3])
            {
                if (playerTarget.position.x > doorTriggers[3].position.x)
                {
                    steps[3] = true;
                    doorAnims[3].SetTrigger("OpenDoor");
                    SetSpawnPoints(doorTriggers[3].position);
                }
            }

            if (!steps[4])
            {
                if (playerTarget.position.x > doorTriggers[4].position.x)
                {
                    steps[4] = true;
                    doorAnims[4].SetTrigger("OpenDoor");
                    SetSpawnPoints(doorTriggers[4].position);
                }
            }
        }
        else // setting local player as the follow and passing time
        {
            var playerCont = FindObjectOfType<CharacterNetworkManager>();
            if (playerCont != null)
            {
                playerTarget = FindObjectOfType<CharacterNetworkManager>().transform;
                GetComponent<InGameTimeManager>().matchTotalTime = 999999999;
            }
        }
    }

    public void OpenGate1()
    {
        Debug.Log("sadasd");
        if (!steps[1])
        {
            steps[1] = true;
            doorAnims[1].SetTrigger("OpenDoor");
            SetSpawnPoints(doorTriggers[1].position);
        }
    }

    public void OpenGate2()
    {
        Debug.Log("sadasd");
        if (!steps[2])
        {
            steps[2] = true;
            doorAnims[2].SetTrigger("OpenDoor");
            SetSpawnPoints(doorTriggers[2].position);
        }
    }

    /// <summary>
    /// Moving every spawn point to the last opened door makes respawns happen there.
    /// </summary>
    void SetSpawnPoints(Vector3 location)
    {
        foreach(var spawnPoint in spawnPoints)
        {
            spawnPoint.position = location;
        }
    }
    /// <summary>
    /// Leaves any current room, sends the player back to the lobby, then turns off Photon offline
    /// mode and marks the client disconnected.
    /// </summary>
    public void EndTutorial()
    {
        Debug.Log("ReturnToLobbyEvents()");
        if (PhotonNetwork.CurrentRoom != null) { PhotonNetwork.LeaveRoom(false); }

        FindObjectOfType<InGameConnection>().SendBackToLobby(InfoContainer.BackToMenuReason.none);

        PhotonNetwork.OfflineMode = false;
        PhotonNetwork.NetworkingClient.State = Photon.Realtime.ClientState.Disconnected;

    }

}
