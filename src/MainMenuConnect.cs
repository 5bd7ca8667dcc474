/*
 * Keeps the main menu connected to the Photon master server and drives the connecting and
 * reconnect overlays. On wake it applies network settings. It then connects if the client is not
 * ready, or leaves any room and disconnects if a session is still up. The disconnect callback arms
 * tryConnect, which Update turns into a single reconnect call. A successful connection joins the
 * lobby, where a first-time player is sent to the name screen, and Update also counts how long the
 * client is not ready so it can show the reconnect panel.
 */
using System.Collections;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

public class MainMenuConnect : MonoBehaviourPunCallbacks
{
    /// <summary>
    /// Set by OnDisconnected and cleared by Update as it issues the reconnect, so each disconnect
    /// callback produces one reconnect call.
    /// </summary>
    private bool tryConnect;
    private readonly string gameVersion = "1";
    /// <summary>
    /// Seconds accumulated while not connected and ready, reset to zero on any ready frame.
    /// </summary>
    private float disconnectedTime;
    private readonly float reconnectPanelTime = 8;
    private bool showReconnectPanel;
    private MainMenuOverlayManager mainMenuOverlayManager;

    private void Awake()
    {
        InitialEvents();
        ConnectionCheck();

    }

    private void InitialEvents()
    {
        QualitySettings.vSyncCount = 0;
        PhotonNetwork.AutomaticallySyncScene = false;
        PhotonNetwork.GameVersion = gameVersion;  //  multiple game version is possible and so players can be separated from each other by version.
        PhotonNetwork.PhotonServerSettings.AppSettings.AppVersion = Application.version.ToString();
        // Cached because Update reads it every frame; MainMenuOverlayManager must be on the same
        // GameObject.
        mainMenuOverlayManager = GetComponent<MainMenuOverlayManager>();
    }


    private void ConnectionCheck()
    {
        if (!PhotonNetwork.IsConnectedAndReady)
        {
            PhotonNetwork.ConnectUsingSettings(); // Everytime player goes back to the mainmenu, it connects to the mainserver so it will be fast.
        }
        else
        {
            // Ending the old session here raises OnDisconnected, which arms tryConnect so Update
            // reconnects and gives a fresh master connection.
            if (PhotonNetwork.InRoom)
                PhotonNetwork.LeaveRoom();

            if (PhotonNetwork.IsConnected)
                PhotonNetwork.Disconnect();
        }

    }


    private void Update()
    {
        // Also covers the short gap during an ordinary reconnect.
        mainMenuOverlayManager.connectingOverlayScreen.shouldVisible = !PhotonNetwork.IsConnectedAndReady;
        mainMenuOverlayManager.ReconnectPanelOverlayScreen.shouldVisible = showReconnectPanel;

        if (tryConnect)
        {
            // Waits until Photon reports no connection, and clears the flag first so the call is
            // made once.
            if (!PhotonNetwork.IsConnected)
            {
                tryConnect = false;
                // ReconnectAndRejoin also tries to return to the previous room, while Reconnect
                // only returns to the master server.
                if (GetComponent<ScreensHandler>().RoomLobbyScreen.activeSelf)
                    PhotonNetwork.ReconnectAndRejoin();
                else
                    PhotonNetwork.Reconnect();
            }
        }

        CheckHowLongDisconnected();
    }


    private void CheckHowLongDisconnected()
    {
        if (!PhotonNetwork.IsConnectedAndReady)
        {
            disconnectedTime += Time.deltaTime;
        }
        else
        {
            disconnectedTime = 0;
        }


        // At 60 frames per second, about 480 consecutive not-ready frames push the total past 8
        // and show the panel.
        showReconnectPanel = disconnectedTime > reconnectPanelTime ? true : false;
    }
  


    public override void OnConnectedToMaster()
    {
        Debug.Log("On Connected To Master");

        // Joining the lobby leads to OnJoinedLobby, which runs the first-launch character check.
        PhotonNetwork.JoinLobby();
    }


    public override void OnJoinedLobby()
    {
        CheckIfCharacterMade();


        Debug.Log("On Joined Lobby");

        if (InfoContainer.backToMenuReason == InfoContainer.BackToMenuReason.matchEnded)
        {
        }

        Debug.Log("Player count : " + PhotonNetwork.CountOfPlayers);
        Debug.Log("Ping : " + PhotonNetwork.GetPing().ToString());

    }

    /// <summary>
    /// Picks a head from 0, 4 or 5, a body from 0 to 4 (the int Range upper bound is exclusive) and
    /// a color from the list. It stores them in PlayerPrefs, publishes them as the local player's
    /// custom properties, then starts quick play.
    /// </summary>
    private void DirectConnect()
    {
        int[] head_Array = new int[] { 0, 4, 5 };
        PlayerPrefs.SetInt("head", head_Array[UnityEngine.Random.Range(0, head_Array.Length)]);
        PlayerPrefs.SetInt("body", UnityEngine.Random.Range(0, 5));

        int[] colorArray = new int[] { 0, 1, 2, 3, 5, 6 };

        PlayerPrefs.SetInt("color", colorArray[UnityEngine.Random.Range(0, colorArray.Length)]);

        ExitGames.Client.Photon.Hashtable Properties = new ExitGames.Client.Photon.Hashtable();
        Properties.Add("head", PlayerPrefs.GetInt("head", UnityEngine.Random.Range(0, 4)));
        Properties.Add("body", PlayerPrefs.GetInt("body", UnityEngine.Random.Range(0, 5)));
        Properties.Add("color", PlayerPrefs.GetInt("color", colorArray[UnityEngine.Random.Range(0, colorArray.Length)]));
        PhotonNetwork.LocalPlayer.SetCustomProperties(Properties);

        GetComponent<MainMenuEvents>()._QuickPlay_Button();
    }


    public override void OnDisconnected(DisconnectCause cause)
    {
        Debug.Log("On Disconnected");

        tryConnect = true;

        // ShowedServerProblems is static, so the full-server message appears only once while that
        // flag stays set.
        if (cause == DisconnectCause.MaxCcuReached && !VersionManager.ShowedServerProblems)
        {
            VersionManager.ShowedServerProblems = true;
            FindObjectOfType<MainMenuEvents>().ShowServerProblems();
        }
    }


    private void CheckIfCharacterMade()
    {
        // Stored in PlayerPrefs so the name screen opens only on the first lobby join until the
        // prefs are cleared.
        int madeCharacter = PlayerPrefs.GetInt("madeCharacter", 0);

        if (madeCharacter == 0)
        {
            GoToCharacterScreen();
            PlayerPrefs.SetInt("madeCharacter", 1);
        }
    }

    private void GoToCharacterScreen()
    {
        GetComponent<MainMenuEvents>().ShowEnterYourNameScreen();
    }

}
