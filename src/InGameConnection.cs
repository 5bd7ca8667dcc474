/*
 * Keeps the match scene tied to the Photon room and decides when the player goes back to the menu
 * scene. Photon callbacks set flags and overlays, and Update acts on them: it retries the
 * connection once per disconnect and returns to the menu after 30 seconds without a room. Escape
 * opens an exit prompt. Each route back to the menu goes through SendBackToLobby, which stores a
 * reason in InfoContainer and then loads menuScene after a one-second delay. A one-time start-up
 * step, run from Awake or from the first joined room, checks whether this client joined late or
 * too late.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using UnityEngine.SceneManagement;
using Photon.Realtime;

public class InGameConnection : MonoBehaviourPunCallbacks {

    public string menuScene;


    /// <summary>
    /// Guards FirstConnectEvents so its checks run only once, even though both Awake and
    /// OnJoinedRoom call it.
    /// </summary>
    bool firstConnect;
    /// <summary>
    /// Set by OnDisconnected and cleared by Update, so each disconnect leads to one
    /// ReconnectAndRejoin call.
    /// </summary>
    bool tryConnect;
    /// <summary>
    /// Seconds spent without a current room; Update resets it to zero whenever a room is present.
    /// </summary>
    float disconnectedTimer;
    /// <summary>
    /// Players whose "left" notification has already been shown, so a second leave event for the
    /// same Player shows nothing new.
    /// </summary>
    List<Player> playersWhoLeft;
    public OkWindow okWindow;

    /// <summary>
    /// Once true, Update stops its reconnect attempts, so a reconnect cannot start while the menu
    /// scene loads.
    /// </summary>
    public bool sendingBackToLobby;

    void Awake()
    {
        GetReferences();
        // If the scene starts while already connected, the start-up checks run at once; otherwise
        // the connecting overlay stays up until OnJoinedRoom.
        if (PhotonNetwork.IsConnected) {
            FirstConnectEvents();
        } else
        {
            GotDisconnected();
        }
        playersWhoLeft = new List<Player>();
    }

    void GetReferences()
    {

    }

    void GotDisconnected()
    {
        InGameOverlayManager.instance.connectingOverlayScreen.shouldVisible = true;
    }

    void GotBackConnected()
    {
        InGameOverlayManager.instance.connectingOverlayScreen.shouldVisible = false;
    }

    void Update()
    {
        // Reconnects only when Photon reports no connection, a disconnect has been seen since the
        // last try, and no return to the menu is under way.
        if (!PhotonNetwork.IsConnected && tryConnect && !sendingBackToLobby) {
            tryConnect = false;
            PhotonNetwork.ReconnectAndRejoin();
        }

        if (PhotonNetwork.CurrentRoom != null) {
            disconnectedTimer = 0;
        }
        else
        {
            disconnectedTimer += Time.deltaTime;
        }

        // For example, at 60 frames per second with no room, about 1800 frames pass before the
        // timer exceeds 30 and the player is sent back with the disconnected reason.
        if (disconnectedTimer > 30) {
            disconnectedTimer = 0;
            SendBackToLobby(InfoContainer.BackToMenuReason.disconnected);
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // When no exit window is assigned, Escape ends the tutorial through TutorailManager
            // instead of asking to exit.
            if (okWindow == null) {
                GetComponent<TutorailManager>().EndTutorial();
            }
            else if (okWindow.gameObject.activeSelf) {
                okWindow.HideWindow();
            } else {
                okWindow.ShowWindow();
                okWindow.SetText("Do you want to exit the match ?");
                okWindow.button_1.onClick.AddListener(() => { CancelExit(); });
                okWindow.button_2.onClick.AddListener(() => { IntensionalExit(); });
                okWindow.EnableOtherButtons("NO","YES");
            }
        }
    }

    public void CancelExit() {
        okWindow.gameObject.SetActive(false);
    }

    public void IntensionalExit() {
        // In offline mode the room is left first. Then offline mode is switched off and the client
        // state is forced to Disconnected.
        if (PhotonNetwork.OfflineMode)
        {
            if (PhotonNetwork.CurrentRoom != null)
            {
                PhotonNetwork.LeaveRoom(false);
            }
            SendBackToLobby(InfoContainer.BackToMenuReason.intentional);
            PhotonNetwork.OfflineMode = false;
            PhotonNetwork.NetworkingClient.State = ClientState.Disconnected;
        }
        else
        {
            PhotonNetwork.LeaveRoom(false);

            // Leaving after the timer has run out counts as a finished match rather than an
            // intentional exit.
            if (GetComponent<InGameTimeManager>().gameOver)
            {
                SendBackToLobby(InfoContainer.BackToMenuReason.matchEnded);
            }
            else
            {
                SendBackToLobby(InfoContainer.BackToMenuReason.intentional);
            }
        }
        
    }

	public void SendBackToLobby(InfoContainer.BackToMenuReason reason)
    {
        Debug.Log(reason.ToString());
        sendingBackToLobby = true;
		InfoContainer.backToMenuReason = reason;

        // The disconnected overlay covers the one-second wait in LoadMenuScene before the scene
        // load starts.
        InGameOverlayManager.instance.disconnectedOverlayScreen.shouldVisible = true;
        StartCoroutine(LoadMenuScene());
	}

    IEnumerator LoadMenuScene()
    {
        yield return new WaitForSeconds(1);
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(menuScene);
        // Yields once per frame until the asynchronous load completes.
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }

    void FirstConnectEvents() {
        if (!firstConnect)
        {
            firstConnect = true;
            // CheckForLateJoining is delayed by 0.2 seconds, but CheckForTime runs at once.
            // CheckForTime therefore reads InfoContainer.lateJoinToOpenRoom before
            // CheckForLateJoining resets it to false.
            Invoke("CheckForLateJoining", 0.2f);
            CheckForTime();
        }
    }

    void CheckForLateJoining() {
        // Only clients that did not join late count as playing from the beginning. SaveStats later
        // stores this as the match's completed flag.
        GetComponent<InGameTimeManager>().playingFromBeginning = !InfoContainer.lateJoinToOpenRoom;

        if (InfoContainer.lateJoinToOpenRoom) {
            PhotonNetwork.IsMessageQueueRunning = true;
        }
        InfoContainer.lateJoinToOpenRoom = false;
    }

    void CheckForTime() {
        // Compares seconds since the room's StartTime with InfoContainer.MatchStartTime. A client
        // that did not join late and arrives after that window is sent back with the tooLate
        // reason one second later.
        if (!InfoContainer.lateJoinToOpenRoom && ((PhotonNetwork.Time - (double)PhotonNetwork.CurrentRoom.CustomProperties["StartTime"]) > InfoContainer.MatchStartTime)) {
            Invoke("ItsTooLateToJoin", 1);
        }
    }

    void ItsTooLateToJoin() {
        SendBackToLobby(InfoContainer.BackToMenuReason.tooLate);
	}

	public override void OnJoinedRoom()
    {
        Debug.Log("On Joined Room");
        GotBackConnected();

        // After a reconnect, firstConnect is already true, so this call does nothing and only the
        // ragdoll checks below run.
        FirstConnectEvents();
        foreach (CharacterNetworkManager character in FindObjectsOfType<CharacterNetworkManager>()) {
            if (character.isMine) {
                character.ReconnectRagdollCheck();
            }
        }
	}

    public override void OnDisconnected(DisconnectCause cause)
    {
        GotDisconnected();
        Debug.Log("On Disconnected");
        Debug.Log("Disconnect cause : " + cause);
        tryConnect = true;
    }

    public override void OnJoinRoomFailed(short returnCode, string message)
    {
        Debug.Log("On Join Room Failed");
        Debug.Log(message);
        Debug.Log("return code : " + returnCode);
        // The code treats this return code as a full room and shows a message. Its OK button then
        // returns the player to the menu with reason none.
        if (returnCode == 32765) {
            okWindow.ShowWindow();
            okWindow.SetText("Sorry but the room you are trying to join is already full");
            okWindow.okButton.onClick.AddListener(() => { SendBackToLobby(InfoContainer.BackToMenuReason.none); });
        } else if (returnCode == 32748 || returnCode == 32758) {
            SendBackToLobby(InfoContainer.BackToMenuReason.disconnected);
        }
    }

    public override void OnPlayerEnteredRoom(Player other)
    {
        Debug.Log("OnPlayerEnteredRoom() " + other.NickName);

        NotificationManager.instance.SetNotification(other.NickName + " has joined The Game", InfoContainer.color_TeamBlue, 5f);

        SetPlayerCharacterActive(other, true);
    }


    public override void OnPlayerLeftRoom(Player other)
    {
        Debug.Log("OnPlayerLeftRoom() " + other.NickName);

        if (!playersWhoLeft.Contains(other)) {
            NotificationManager.instance.SetNotification(other.NickName + " has left The Game", InfoContainer.color_TeamBlue, 5f);
            playersWhoLeft.Add(other);
        }

        SetPlayerCharacterActive(other, false);
    }

    /// <summary>
    /// Matches characters by the owner of their PhotonView. A departed player's body becomes
    /// kinematic and loses its collider, and the connection-lost icon is shown; a returning player
    /// gets the reverse.
    /// </summary>
    void SetPlayerCharacterActive(Player targetPlayer, bool state) {
        foreach (CharacterNetworkManager character in FindObjectsOfType<CharacterNetworkManager>()) {
            if (character.photonView.Owner == targetPlayer) {
                character.GetComponent<Rigidbody>().isKinematic = !state;
                character.GetComponent<Collider>().enabled = state;
                character.connectionLostIcon.SetActive(!state);
            }
        }
    }
}
