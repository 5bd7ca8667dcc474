using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using System.Linq;
using Photon.Realtime;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;
using TMPro;

// What's expected to happen :
// Goto createJoin screen and populate the room list . Also set the default room name
// CreateRoom, Goto create screen. By default, If master of photon network then set values of map, roomtype, maxplayer on the server using the values in Dropdown.
// JoinRoom, Join based on the room selected. If photon is master of that room, then set dropdown values using server.
// In create screen, if the player is not photon master then the dropdown values are to be sync'd from master
// In all screens, show real time values (values set by master ) of gameType, Map, RoomState. Do it by knocking server CallBack.

public class MainMenuEvents : MonoBehaviourPunCallbacks
{
    public LevelsData_SO levelsData;
    public GameTypeProperties_SO GameTypeData;
    public ProgressionInfo_SO progressionData;
    public OkWindow okWindow;
    public Text EnterYourNameTxt;

    [Space]
    public Text onlinePlayerCount;
    [Space] public InputField roomNameInput;
    [Space]
    public Text gameTypeText;
    public Text MaxPlayersText;
    public Text mapText;
    public Text timeText;
    public Text livesText;
    [Space]
    public GameObject AdminUI;
    public GameObject SlaveUI;
    [Space]
    public InputField playerNameIpf;
    public InputField roomNameIpf;
    [Space]
    public TextMeshProUGUI floorPlayerName;
    public Image floorPlayerRankImg;

    [Space]
    public Text roomNameTxt;

    [Space]
    public GameObject ChangeTeamButton;
    [Space]
    public Image mapImage;

    bool isInLobby = false;
    int maxPlayerPreviousValue;

    ScreensHandler screensHandler;
    MainMenuOverlayManager mainMenuOverlayManager;
    MainMenuDropDownPopulator dropDownPopulator;
    MainMenuCamera mainMenuCamera;
    MenuCameraController cameraController;
    string roomToJoinName;
    GameRoom.Map roomToJoinMap;


    private void Awake()
    {
        GetReferences();
        InitialEvents();
    }

    private void Start()
    {
        SetPlayerCharacterCustomProps();
    }

    void GetReferences()
    {
        screensHandler = GetComponent<ScreensHandler>();
        mainMenuOverlayManager = GetComponent<MainMenuOverlayManager>();
        dropDownPopulator = GetComponent<MainMenuDropDownPopulator>();
        mainMenuCamera = FindObjectOfType<MainMenuCamera>();
        cameraController = FindObjectOfType<MenuCameraController>();
    }

    void InitialEvents()
    {
        dropDownPopulator.LivesDropDown.gameObject.SetActive(false);         // checkModeHasLives function sets this up while OnJoinedRoom
        dropDownPopulator.TimeDropDown.gameObject.SetActive(true);           // checkModeHasLives function sets this up while OnJoinedRoom
        SetARandomTeam();                   // this will be updated as soon as player joins a room
        UpdatePlayerNickName();
        UpdateDefaultRoomName();
        okWindow.gameObject.SetActive(false);
        ChangeTeamButton.SetActive(false);  // OnRoomPropertyChanged 
        ZombieModeManager.ZombiePracticeMode = false;
        InfoContainer.lateJoinToOpenRoom = false;
    }

    // CREATE ROOM
    public void _CreateMenu_Button()
    {
        screensHandler.SetScreen(screensHandler.CreateRoomScreen);
    }
    // JOIN ROOM
    public void _JoinMenu_Button()
    {
        screensHandler.SetScreen(screensHandler.SelectRoomScreen);
    }
    // ROOM LOBBY
    public void _LeaveLobby()
    {
        PhotonNetwork.LeaveRoom(false);
        TeamManager.teamsEnabled = false;
        CharacterSelectionManager.instance.UpdateMyPlayerSkin();
        screensHandler.SetScreen(screensHandler.CreateJoinScreen);
        mainMenuCamera.ChangeCameraPose(MainMenuCamera.MenuCameraPose.Normal);
        if (PhotonNetwork.OfflineMode)                   // After leaving room, map does not comes default map. Something is not setting up properly
            Refresh();
    }
    // JOIN ROOM
    public void _SelectRoomBack_Button()
    {
        screensHandler.SetScreen(screensHandler.CreateJoinScreen);
    }
    // CREATE AND JOIN
    public void _PlayerInfo_Button()
    {
        screensHandler.SetScreen(screensHandler.PlayerInfoScreen);
        mainMenuCamera.ChangeCameraPose(MainMenuCamera.MenuCameraPose.PlayerOnRight);
    }
    // PLAYER INFO
    public void _PlayerInfoBack_Button()
    {
        screensHandler.SetScreen(screensHandler.CreateJoinScreen);
        mainMenuCamera.ChangeCameraPose(MainMenuCamera.MenuCameraPose.Normal);
    }
    public void _CustomizeCharacter_Button()
    {
        screensHandler.SetScreen(screensHandler.SelectCharacetrScreen);
        mainMenuCamera.ChangeCameraPose(MainMenuCamera.MenuCameraPose.PlayerFocused);
        cameraController.Follow = true;
    }
    public void _CustomizeCharacterDone_Button()
    {
        screensHandler.SetScreen(screensHandler.PlayerInfoScreen);
        mainMenuCamera.ChangeCameraPose(MainMenuCamera.MenuCameraPose.PlayerOnRight);
        SetPlayerCharacterCustomProps();
        cameraController.Follow = false;
    }
    // CREATE AND JOIN
    public void _QuickPlay_Button()
    {
        List<RoomInfo> selectedRooms = FindARandomJoinableRoom();
        if (selectedRooms.Count > 0)
        {
            RoomInfo selectedRoom = selectedRooms[Random.Range(0, selectedRooms.Count)];
            OnClickSomeRoomButton(selectedRoom.Name,
                (GameRoom.RoomState)(int)selectedRoom.CustomProperties["RoomState"],
                (GameRoom.Map)(int)selectedRoom.CustomProperties["Map"],
                selectedRoom.PlayerCount,
                selectedRoom.MaxPlayers);
        }
        else
        {
            roomNameInput.text = PlayerPrefs.GetString("PlayerName", "Game") + "_" + Random.Range(1000, 9999);
            _CreateRoom_Button();
        }
    }
    // CREATE ROOM
    public void _CreateRoom_Button()
    {
        // RoomOption is what defines the room and when player enters the lobby, we are joining him into that room via CreateRoom function.
        // By default, PlayerTtl is 0 - which makes a player live forever.
        // EmptyRoomTtl is important. It is a timer after when last player leaves room, that room will get destroyed ( even if offline property is set as true )
        RoomOptions roomOption = new RoomOptions();
        roomOption.MaxPlayers = 6;
        roomOption.PlayerTtl = 30000;
        roomOption.CleanupCacheOnLeave = false;
        ExitGames.Client.Photon.Hashtable customProp = new ExitGames.Client.Photon.Hashtable();
        customProp.Add("GameType", 0);
        customProp.Add("Map", 0);
        customProp.Add("RoomState", 0);
        customProp.Add("RoomTime", 0);
        customProp.Add("RoomLives", 0);
        customProp.Add("StartTime", 0);
        roomOption.CustomRoomProperties = customProp;
        string[] roomPropInLobby = { "GameType", "Map", "RoomState" };
        roomOption.CustomRoomPropertiesForLobby = roomPropInLobby;
        PhotonNetwork.CreateRoom(roomNameInput.text, roomOption);
        // OnCreatedRoom() is called by Photon and OnJoinedRoom() is called next. 
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.R) && !FindObjectsOfType<InputField>().Any(field => field.isFocused))
            Refresh();
        if (Input.GetKeyDown(KeyCode.Escape))
            PromptExitGame();
        if (SettingsManager.currentSettings.OnlinePlayerCount)
        {
            if (PhotonNetwork.IsConnectedAndReady)
            {
                onlinePlayerCount.text = PhotonNetwork.CountOfPlayers.ToString() + " Players are Online";
            }
        }
    }
    // RoomLobby
    public void _StartMatch()
    {
        
        // If game type is open, nothing special
        if (GameTypeData.GetGameTypeProperties((GameRoom.GameType) (int) PhotonNetwork.CurrentRoom.CustomProperties["GameType"]).isOpenGameType)
        {
            StartMatchEvents();
        }
        else
        {
            // Lets make sure user knows that he wont be able to join if he starts the game
            // This will only happen if game is closed
            okWindow.ShowWindow();
            okWindow.SetText("No one else will be able to join after you begin the match.");
            okWindow.EnableOtherButtons("Wait !", "Begin");
            okWindow.button_1.onClick.AddListener(() => { okWindow.HideWindow(); });
            okWindow.button_2.onClick.AddListener(() => { StartMatchEvents(); });
        }
    }
    // ROOM LOBBY
    void StartMatchEvents()
    {
        // key is used to also pass additional information about next state. For example : RoomState of 0 can tell me that people can still join but my number of players is 0 which means that
        // even after those 20 seconds ,if no one joins, the match wont start because no one exists any to host the game.
        if (PhotonNetwork.Time != 0)
        {
            int roomState = 0;
            if (GameTypeData.GetGameTypeProperties((GameRoom.GameType)(int)PhotonNetwork.CurrentRoom.CustomProperties["GameType"]).isOpenGameType)
            {
                roomState = (int)GameRoom.RoomState.Open;
            }
            else
            {
                roomState = (int)GameRoom.RoomState.Closed;
            }

            ExitGames.Client.Photon.Hashtable customProp = new ExitGames.Client.Photon.Hashtable();
            customProp.Add("RoomState", roomState);
            customProp.Add("StartTime", PhotonNetwork.Time);
            PhotonNetwork.CurrentRoom.SetCustomProperties(customProp);
            // After these, you see that all the RoomState are updated with new updates and RoomLobbyPlayerSpawner will destroy previous player and spawn the new play screen character
        }
    }

    public void _Reconnect_Button()
    {
        Refresh();
    }

    public void _Settings_Button()
    {
        screensHandler.SetScreen(screensHandler.SettingsScreen);
    }

    public void _ChangeTeam_Button()
    {
        int team = (int)PhotonNetwork.LocalPlayer.CustomProperties["team"];                 // 0 is blue, 1 is red
        if (team == 1)
            team = 0;
        else
            team = team + 1;

        ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
        hash.Add("team", team);
        PhotonNetwork.LocalPlayer.SetCustomProperties(hash);
    }

    public void _OfflineMode_Button()
    {
        screensHandler.SetScreen(screensHandler.OfflineModeScreen);
    }

    public void _ZombiePractice_Button()
    {
        PhotonNetwork.Disconnect();
        PhotonNetwork.NetworkingClient.State = ClientState.ConnectedToMaster;
        PhotonNetwork.OfflineMode = true;
        Invoke("LaunchZombiePracticeMode", 0.1f);
    }

    public void _CustomizeControlsButton()
    {
        screensHandler.SetScreen(screensHandler.CustomizeControlsScreen);
    }

    public void ShowEnterYourNameScreen()
    {
        screensHandler.SetScreen(screensHandler.EnterYourNameScreen);
    }
    public void _EnterYourNameDoneButton()
    {
        if (EnterYourNameTxt.text != string.Empty)
        {
            PlayerPrefs.SetString("PlayerName", EnterYourNameTxt.text);
            UpdatePlayerNickName();
        }
        screensHandler.SetScreen(screensHandler.CreateJoinScreen);
    }

    public void OnEnterPlayerName_InputField(string str)
    {
        PlayerPrefs.SetString("PlayerName", str);
        UpdatePlayerNickName();
    }

    public void OnEnterRoomName_InputField(string str)
    {
        PlayerPrefs.SetString("DefaultRoomName", str);
        UpdateDefaultRoomName();
    }

    // ONLY FOR MASTERCLIENT
    // Called from Editor
    public void _OnSelectGameType(int idx)
    {
        if (PhotonNetwork.IsMasterClient)
        {
            SetRoomCustomProperties("GameType", idx);
            dropDownPopulator.LivesDropDown.gameObject.SetActive(GameTypeData.GetGameTypeProperties((GameRoom.GameType)idx).hasLives);
            dropDownPopulator.TimeDropDown.gameObject.SetActive(!GameTypeData.GetGameTypeProperties((GameRoom.GameType)idx).hasLives);
            ChangeTeamButton.SetActive(GameTypeData.GetGameTypeProperties((GameRoom.GameType)idx).hasTeams);
        }
    }

    // ONLY FOR MASTERCLIENT
    public void _OnSelectMap(int idx)
    {
        if (PhotonNetwork.IsMasterClient)
        {
            SetRoomCustomProperties("Map", idx);
        }
    }

    // ONLY FOR MASTERCLIENT
    public void _OnSelectMaxPlayers(int idx)
    {
        if (PhotonNetwork.IsMasterClient)
        {
            byte maxPlayers = (byte)GameRoom.GetMaxPlayersAsInt((GameRoom.MaxPlayers)idx);
            if (maxPlayers < PhotonNetwork.CurrentRoom.PlayerCount)
            {
                dropDownPopulator.MaxPlayersDropDown.value = maxPlayerPreviousValue;
                ShowCannotReducePlayerCount(maxPlayers);
            }
            else
            {
                PhotonNetwork.CurrentRoom.MaxPlayers = (byte)GameRoom.GetMaxPlayersAsInt((GameRoom.MaxPlayers)idx);
                maxPlayerPreviousValue = idx;
            }
        }
    }

    // ONLY FOR MASTERCLIENT
    public void _OnSelectTime(int idx)
    {
        if (PhotonNetwork.IsMasterClient)
        {
            SetRoomCustomProperties("RoomTime", idx);
        }
    }

    // ONLY FOR MASTERCLIENT
    public void _OnSelectLives(int idx)
    {
        if (PhotonNetwork.IsMasterClient)
        {
            SetRoomCustomProperties("RoomLives", idx);
        }
    }

    public void _Credits_Buttton()
    {
        okWindow.ShowWindow();
        okWindow.SetText("Music by Eric Matyas\n\nwww.soundimage.org");
    }

    public void PromptExitGame()
    {
        if (okWindow.gameObject.activeSelf || !screensHandler.CreateJoinScreen.activeSelf)
            return;
        okWindow.ShowWindow();
        okWindow.SetText("Do you want to exit the game ?");
        okWindow.button_1.onClick.AddListener(() => { CancelExit(); });
        okWindow.button_2.onClick.AddListener(() => { ExitGame(); });
        okWindow.EnableOtherButtons("NO", "YES");
    }

    void SetRoomCustomProperties(string key, int val)
    {
        ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
        hash.Add(key, val);
        PhotonNetwork.CurrentRoom.SetCustomProperties(hash);
    }

    // Called from Editor
    public void OnClickSomeRoomButton(string roomName, GameRoom.RoomState roomState, GameRoom.Map map, int currentPlayers, int maxPlayers)
    {
        if (PhotonNetwork.IsConnectedAndReady)
        {
            switch (roomState)
            {
                case GameRoom.RoomState.InLobby:
                    PhotonNetwork.JoinRoom(roomName);
                    break;
                case GameRoom.RoomState.Open:
                    if (currentPlayers == maxPlayers)
                    {
                        ShowGameFull();
                    }
                    else
                    {
                        // cant load level here because/like
                        /*
                         * Player Selects a Room
                         * Player knows this is an open room -- set up things to load a level
                         * loads the level
                         * Joins And Lobby
                         * 
                         * -- What can go wrong in meantime between avobe steps ?
                         * 
                         * If room is deleted, On Join Event will load this level and the persson will end up getting stuck in a level and unable to do anything
                         * 
                         * If room gets closed somehow, same issue
                         * 
                         * RANDOM Crash Reports that are coming
                         * 
                         */
                        PhotonNetwork.JoinRoom(roomName);
                        InfoContainer.lateJoinToOpenRoom = true;
                        roomToJoinName = roomName;
                        roomToJoinMap = map;
                    }
                    break;
                case GameRoom.RoomState.Closed:
                    ShowClosedGame();
                    break;
            }
        }
    }

    internal void SetAdminUI()
    {
        AdminUI.SetActive(PhotonNetwork.IsMasterClient);
        SlaveUI.SetActive(!PhotonNetwork.IsMasterClient);
    }

    void ResetDropdowns()
    {
        dropDownPopulator.gameTypeDropDown.value = 0;
        dropDownPopulator.MaxPlayersDropDown.value = 4;           // value 4 + 2 = 6 players
        dropDownPopulator.MapDropDown.value = 0;
        dropDownPopulator.TimeDropDown.value = 0;
        dropDownPopulator.LivesDropDown.value = 0;
        maxPlayerPreviousValue = dropDownPopulator.MaxPlayersDropDown.value;
    }

    void CheckModeHasLives()
    {
        bool hasLives = GameTypeData.GetGameTypeProperties((GameRoom.GameType)(int) PhotonNetwork.CurrentRoom.CustomProperties["GameType"]).hasLives;
        timeText.transform.parent.gameObject.SetActive(!hasLives);
        livesText.transform.parent.gameObject.SetActive(hasLives);
    }

    void CheckModeHasTeams()
    {
        bool hasTeam = GameTypeData.GetGameTypeProperties((GameRoom.GameType)(int) PhotonNetwork.CurrentRoom.CustomProperties["GameType"]).hasTeams;
        ChangeTeamButton.SetActive(hasTeam);
    }

    void SetPlayerCharacterCustomProps()
    {
        // Player prefs int to read values from
        ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
        hash.Add("head", PlayerPrefs.GetInt("head", 0));
        hash.Add("body", PlayerPrefs.GetInt("body", 0));
        hash.Add("color", PlayerPrefs.GetInt("color", 0));
        hash.Add("exp", ZPlayerPrefs.GetInt("currExp", 0, true));
        PhotonNetwork.LocalPlayer.SetCustomProperties(hash);
        UpdateFloorRankImage();
    }

    void UpdatePlayerNickName()
    {
        string val = PlayerPrefs.GetString("PlayerName", "Player_" + Random.Range(1000, 9999));
        playerNameIpf.text = val;
        PhotonNetwork.LocalPlayer.NickName = val;
        floorPlayerName.text = val;
    }

    void UpdateFloorRankImage()
    {
        int exp = (int)PhotonNetwork.LocalPlayer.CustomProperties["exp"];
        int level = progressionData.GetLevelByExp(exp);
        floorPlayerRankImg.sprite = progressionData.GetRankDetailsAtLevel(level).simple;
    }

    void UpdateDefaultRoomName()
    {
        roomNameIpf.text = PlayerPrefs.GetString("DefaultRoomName", "Lobby_" + Random.Range(1000, 9999));
    }


    void TooLateToRejoin()
    {
        screensHandler.SetScreen(screensHandler.CreateJoinScreen);
    }

    public void Refresh()
    {
        PhotonNetwork.Disconnect();
        PhotonNetwork.NetworkingClient.State = ClientState.ConnectedToMaster;
        TeamManager.teamsEnabled = false;
        mainMenuOverlayManager.loadingOverlayScreen.shouldVisible = true;
        StartCoroutine(RefreshScene());
    }

    IEnumerator RefreshScene()
    {
        yield return new WaitForSeconds(1);
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }

    void SetARandomTeam()
    {
        ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
        hash.Add("team", Random.Range(0, 2));
        PhotonNetwork.LocalPlayer.SetCustomProperties(hash);
    }

    List<RoomInfo> FindARandomJoinableRoom()
    {
        List<RoomInfo> availableMatches = new List<RoomInfo>();
        RoomListPopulator roomShowHandler = FindObjectOfType<RoomListPopulator>();
        foreach (KeyValuePair<string, RoomInfo> cachedRoom in roomShowHandler.cachedRoomList)
        {
            if ((int)cachedRoom.Value.CustomProperties["RoomState"] != (int)GameRoom.RoomState.Closed)
            {
                if (cachedRoom.Value.PlayerCount < cachedRoom.Value.MaxPlayers)
                {
                    availableMatches.Add(cachedRoom.Value);
                }
            }
        }
        return availableMatches;
    }

    void ChangeCameraMode()
    {
        if (PhotonNetwork.IsMasterClient)
        {
            mainMenuCamera.ChangeCameraPose(MainMenuCamera.MenuCameraPose.AdminLobbyMode);
        }
        else
        {
            mainMenuCamera.ChangeCameraPose(MainMenuCamera.MenuCameraPose.Normal);
        }
    }

    public void ShowServerProblems()
    {
        okWindow.ShowWindow();
        okWindow.SetText("Since there are a lot of people online, our servers are having issues. You may encounter a few disconnects although you can practice offline till the time we fix this problem. Thanks for being patient and for a lovely support : )");
    }

    void ShowGameFull()
    {
        okWindow.ShowWindow();
        okWindow.SetText("The game that you are trying to join is already full !");
    }

    void ShowClosedGame()
    {
        okWindow.ShowWindow();
        okWindow.SetText("You can't join a closed game !");
    }

    void ShowRoomAlreadyExists()
    {
        okWindow.ShowWindow();
        okWindow.SetText("A game with the same name already exists !");
    }

    void ShowCannotReducePlayerCount(int target)
    {
        okWindow.ShowWindow();
        okWindow.SetText("Can't reduce max players because more than " + target + " players have already joined !");
    }

    void ShowDisconnectedFromLobby()
    {
        okWindow.ShowWindow();
        if (screensHandler.RoomLobbyScreen.activeInHierarchy)
        {
            okWindow.SetText("You got Disconnected from the internet !");
        }
        else
        {
            okWindow.SetText("This lobby does not exists anymore !");
        }
        okWindow.okButton.onClick.AddListener(() => { Refresh(); });
    }

    void ShowYouAreAdmin()
    {
        if (PhotonNetwork.IsMasterClient)
        {
            okWindow.ShowWindow();
            okWindow.SetText("You are the admin now");
        }
    }

    void LaunchZombiePracticeMode()
    {
        PhotonNetwork.OfflineMode = true;
        ZombieModeManager.ZombiePracticeMode = true;
        dropDownPopulator.gameTypeDropDown.gameObject.SetActive(false);
        RoomOptions roomOption = new RoomOptions();
        roomOption.MaxPlayers = 6;
        roomOption.PlayerTtl = 30000;
        roomOption.CleanupCacheOnLeave = false;
        ExitGames.Client.Photon.Hashtable customProp = new ExitGames.Client.Photon.Hashtable();
        customProp.Add("GameType", 0);
        customProp.Add("Map", 0);
        customProp.Add("RoomState", 0);
        customProp.Add("RoomTime", 0);
        customProp.Add("RoomLives", 0);
        customProp.Add("StartTime", 0);
        roomOption.CustomRoomProperties = customProp;
        string[] roomPropInLobby = { "GameType", "Map", "RoomState" };
        roomOption.CustomRoomPropertiesForLobby = roomPropInLobby;
        PhotonNetwork.CreateRoom("zombie practice", roomOption);
    }
    public void CancelExit()
    {
        okWindow.gameObject.SetActive(false);
    }

    public void ExitGame()
    {
        Debug.Log("Quitting application !");
        Application.Quit();
    }

    // For Network Callbacks - https://doc.photonengine.com/en-us/pun/current/gameplay/callbacks-overview
    // OnJoinedRoom on client only is called when client is connected to master server, is redirected to a gameserver and joined a room
    // No scence changing happening in Photon server. Scene changing is handled at client end, joining the game and Photon just knows somehting when a player Joins a room
    public override void OnJoinedRoom()
    {
        if (InfoContainer.lateJoinToOpenRoom)
        {
            PhotonNetwork.IsMessageQueueRunning = false;
            mainMenuOverlayManager.LoadGameSceneThenJoin(roomToJoinName, roomToJoinMap);
        }
        else
        {
            Debug.Log("On Joined Room");
            roomNameTxt.text = PhotonNetwork.CurrentRoom.Name;
            // Read More about EmptyRoomTtl. Disabling it to 0 means this lasts forever. Setting to any time means that at tht much ms after leaving by all people,
            // Room will end. however this wont happend since we are going to be in MainMenu by the time OnJoinedRoom gets called. Hence this room life is 0.
            PhotonNetwork.CurrentRoom.EmptyRoomTtl = 0;
            screensHandler.SetScreen(screensHandler.RoomLobbyScreen);
            SetAdminUI();
            CheckModeHasLives();
            CheckModeHasTeams();
            ResetDropdowns();
            InfoContainer.backToMenuReason = InfoContainer.BackToMenuReason.none;
            if (PhotonNetwork.IsMasterClient)
            {
                mainMenuCamera.ChangeCameraPose(MainMenuCamera.MenuCameraPose.AdminLobbyMode);
            }
        }
    }

    public override void OnRoomPropertiesUpdate(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
    {
        gameTypeText.text = GameRoom.GetGameTypeName((GameRoom.GameType)(int)PhotonNetwork.CurrentRoom.CustomProperties["GameType"]);
        if (((int)PhotonNetwork.CurrentRoom.CustomProperties["Map"]) != (int)GameRoom.Map.none)
            mapText.text = levelsData.GetMapName((GameRoom.Map)(int)PhotonNetwork.CurrentRoom.CustomProperties["Map"]);
        timeText.text = GameRoom.GetTimeInMinutes(((GameRoom.RoomTime)(int)PhotonNetwork.CurrentRoom.CustomProperties["RoomTime"]).ToString());
        livesText.text = GameRoom.GetLivesAsString(((GameRoom.Lives)(int)PhotonNetwork.CurrentRoom.CustomProperties["RoomLives"]).ToString());
        MaxPlayersText.text = PhotonNetwork.CurrentRoom.MaxPlayers.ToString();
        maxPlayerPreviousValue = PhotonNetwork.CurrentRoom.MaxPlayers - 2;

        // MasterClient, who initially sets up the sever variables will populate drop down the first time when he sees them ( all good - but one situationg : if he first enters into game mode because of changing maps, after he has went back he wont see any changes in the list because this function wont be called a second time since changes dont exist in master server- Not good)
        // Only slave client will update his own dropdown ( by each time server variable changes ) and sync'ss it with master
        if (!PhotonNetwork.IsMasterClient)
        {
            dropDownPopulator.gameTypeDropDown.value = (int)PhotonNetwork.CurrentRoom.CustomProperties["GameType"];
            dropDownPopulator.MapDropDown.value = (int)PhotonNetwork.CurrentRoom.CustomProperties["Map"];
            dropDownPopulator.MaxPlayersDropDown.value = PhotonNetwork.CurrentRoom.MaxPlayers - 2;           // wtf is this theres no min max playeres var .!!
            dropDownPopulator.TimeDropDown.value = (int)PhotonNetwork.CurrentRoom.CustomProperties["RoomTime"];
            dropDownPopulator.LivesDropDown.value = (int)PhotonNetwork.CurrentRoom.CustomProperties["RoomLives"];
        }
        if (((int)PhotonNetwork.CurrentRoom.CustomProperties["Map"]) != (int)GameRoom.Map.none)
            mapImage.sprite = levelsData.GetMapIcon((GameRoom.Map)(int)PhotonNetwork.CurrentRoom.CustomProperties["Map"]);

        CheckModeHasLives(); // as soon as game type is changed
        CheckModeHasTeams(); // as soon as game type is changed

        GameRoom.RoomState state = (GameRoom.RoomState)(int)PhotonNetwork.CurrentRoom.CustomProperties["RoomState"];
        if ((int)PhotonNetwork.CurrentRoom.CustomProperties["Map"] != (int)GameRoom.Map.none)
        {
            if (state == GameRoom.RoomState.Closed || state == GameRoom.RoomState.Open) // for this, model character should be set first. and lobby should be set first
            {
                if (SceneManager.GetActiveScene().name == "MainMenu" && screensHandler.RoomLobbyScreen.activeSelf) // because on room properties update gets called by scene switch also - which results in another call of join scene which is not desired
                {
                    mainMenuOverlayManager.LoadGameScene((GameRoom.Map)(int)PhotonNetwork.CurrentRoom.CustomProperties["Map"]);
                }

            }
        }

        TeamManager.teamsEnabled = GameTypeData.GetGameTypeProperties((GameRoom.GameType)(int)PhotonNetwork.CurrentRoom.CustomProperties["GameType"]).hasTeams;
        RoomLobbyPlayerSpawner.instance.UpdatePlayerSkins();
        CharacterSelectionManager.instance.UpdateMyPlayerSkin();
    }

    public override void OnPlayerPropertiesUpdate(Player target, ExitGames.Client.Photon.Hashtable changedProps)
    {
        RoomLobbyPlayerSpawner.instance.UpdatePlayerSkins();
        CharacterSelectionManager.instance.UpdateMyPlayerSkin();
    }

    // When master client is switched, this gets called on all the new clients that join the room after master client has shifted
    // But for clients that were present before the switching happend, OnJoinedRoom call does not happen agian since we are still in the same room. Although there are custom events we can make sure that other clients also listen to this event
    public override void OnMasterClientSwitched(Player newMasterClient)
    {
        Debug.Log("On Master Client Switched");
        SetAdminUI();
        CheckModeHasLives();
        CheckModeHasTeams();
        ChangeCameraMode();
        ShowYouAreAdmin();   // This message will show up to all clients but the master. Hence this message is shown to old master if it is the new master
    }

    public override void OnJoinRoomFailed(short returnCode, string message)
    {
        Debug.Log("On Join Room Failed");
        Debug.Log(message + returnCode);
        if (returnCode == 32748)      // join open room - room no exist
        {
            TooLateToRejoin();      // this happens because make sure you have setEmptyRoomTtl after the user has joined                    
        }
        else if (returnCode == 32765)  // when game is full
        {
            ShowGameFull();
        }
        else if (returnCode == 32764)  // when game is closed, dont allow users to join
        {
            ShowClosedGame();
        }
        else if (returnCode == 32758) // when network disconnects while lobby screen
        {
            ShowDisconnectedFromLobby();
        }
        InfoContainer.lateJoinToOpenRoom = false;
    }

    public override void OnCreateRoomFailed(short returnCode, string message)
    {
        Debug.Log("On Create Room Failed " + returnCode);
        if (returnCode == 32766)   // when room already exists
        {
            ShowRoomAlreadyExists();
        }
    }
}
