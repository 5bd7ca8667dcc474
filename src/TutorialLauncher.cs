/*
 * Starts the tutorial by dropping the online Photon connection and then, a tenth of a second
 * later, switching to offline mode and creating a local room named "tut" with the custom
 * properties of a normal game room. OnCreatedRoom loads the tutorial scene only while the static
 * isTutorial flag is set, so rooms created for other reasons do not load it.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;
using UnityEngine.SceneManagement;

public class TutorialLauncher : MonoBehaviourPunCallbacks
{
    bool startTutorial;
    public static bool isTutorial;
    // Start is called before the first frame update
    void Start()
    {
        isTutorial = false;
    }

    public void _LaunchTutorial()
    {
        // startTutorial is never reset on this instance, so repeated clicks launch the tutorial
        // only once.
        if (!startTutorial)
        {
            startTutorial = true;
            isTutorial = true;
            PhotonNetwork.Disconnect();
            PhotonNetwork.NetworkingClient.State = ClientState.Disconnected;
            // The short delay separates the disconnect from the offline room creation that
            // follows.
            Invoke("LaunchTutorialScene", 0.1f);
        }
    }

    void LaunchTutorialScene()
    {
        isTutorial = true;
        PhotonNetwork.OfflineMode = true;

        RoomOptions roomOptions = new RoomOptions();
        roomOptions.MaxPlayers = 8;
        roomOptions.PlayerTtl = 30000;
        roomOptions.CleanupCacheOnLeave = false;
        ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();
        customProperties.Add("GameType", 0);
        customProperties.Add("Map", (int)GameRoom.Map.none);
        customProperties.Add("RoomState", 0);
        customProperties.Add("RoomTime", 0);
        customProperties.Add("RoomLives", 0);
        customProperties.Add("StartTime", 0);
        roomOptions.CustomRoomProperties = customProperties;
        string[] roomPropInLobby = { "GameType", "Map", "RoomState" };
        roomOptions.CustomRoomPropertiesForLobby = roomPropInLobby;

        PhotonNetwork.CreateRoom("tut", roomOptions);

        // CurrentRoom is read right after CreateRoom to mark the room open and stamp its start
        // time with PhotonNetwork.Time.
        Room currentRoom = PhotonNetwork.CurrentRoom;
        ExitGames.Client.Photon.Hashtable stateProperties = new ExitGames.Client.Photon.Hashtable();
        stateProperties.Add("RoomState", (int)GameRoom.RoomState.Open);
        stateProperties.Add("StartTime", PhotonNetwork.Time);

        currentRoom.SetCustomProperties(stateProperties);
    }


    public override void OnCreatedRoom()
    {
        if (isTutorial)
        {
            base.OnCreatedRoom();
            FindObjectOfType<MainMenuOverlayManager>().LoadTutorialScene();
        }
     
    }
}
