using System.Linq;
using ExitGames.Client.Photon;
using GoogleMobileAds.Api;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The menu's network jobs, through the "MainMenu" scene on the in-process room server.
public class MenuNetworkTests
{
    static MainMenuEvents Events { get { return World.Find<MainMenuEvents>(); } }
    static ScreensHandler Screens { get { return MenuScene.Main.GetComponent<ScreensHandler>(); } }
    static OkWindow Ok { get { return Events.okWindow; } }
    static MainMenuDropDownPopulator Dropdowns { get { return MenuScene.Main.GetComponent<MainMenuDropDownPopulator>(); } }

    static Hashtable Look(int team = 1)
    {
        return new Hashtable { { "head", 4 }, { "body", 1 }, { "color", 2 }, { "exp", 0 }, { "team", team } };
    }

    // A room another client opened in the lobby, with one player in it.
    static Room LobbyRoom(string name, GameRoom.RoomState state = GameRoom.RoomState.InLobby, int players = 1, int max = 6)
    {
        Room room = PhotonServer.OpenRoom(name, max, new Hashtable { { "GameType", 3 }, { "Map", 1 }, { "RoomState", (int)state },
            { "RoomTime", 2 }, { "RoomLives", 1 }, { "StartTime", 0 } }, new[] { "GameType", "Map", "RoomState" }, playerCount: 0);
        for (int i = 0; i < players; i++) PhotonServer.AddPlayer(room, "Other" + i, Look());
        return room;
    }

    // Map scenes stand in as markers here: the menu's jobs end where a map load is asked for.
    static void MarkMaps()
    {
        foreach (string map in new[] { "Map Two", "Map Three", "Map Four", "Map Tutorial" })
        {
            string name = map;
            EngineHost.RegisterScene(name, () => new GameObject("Loaded " + name));
        }
    }

    static void CreateRoom(string name)
    {
        World.Click("_CreateMenu_Button");
        Events.roomNameInput.text = name;
        World.Click("_CreateRoom_Button");
        EngineHost.Step(2);
    }

    static RoomListItem[] RoomButtons()
    {
        return World.Find<RoomListPopulator>().listHolder.GetComponentsInChildren<RoomListItem>();
    }

    [Fact]
    public void M1_Launch()
    {
        World.Fresh();
        MarkMaps();
        World.LoadMenu();
        int uid = PlayerPrefs.GetInt("UID", -1);
        Assert.InRange(uid, 0, 999999998);
        Assert.Contains(PlayerPrefs.GetInt("head", -1), new[] { 0, 4, 5 });
        Assert.InRange(PlayerPrefs.GetInt("body", -1), 0, 4);
        Assert.Contains(PlayerPrefs.GetInt("color", -1), new[] { 0, 1, 2, 3, 5, 6 });
        Assert.Equal(Application.version, PlayerPrefs.GetString("thisVersion", ""));
        Assert.Equal(uid, InfoContainer.MyUID);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Map Tutorial", 5f));

        World.Fresh();
        World.Returning();
        World.LoadMenu();
        Assert.False(MenuScene.WhatsNew.gameObject.activeSelf);
        EngineHost.RunFor(3f);
        Assert.False(MenuScene.WhatsNew.gameObject.activeSelf);
        Assert.Equal(1234, InfoContainer.MyUID);
    }

    // VersionManager's re-upload check stays in force: the stand-in's identifier is never accepted,
    // so the game quits in the menu's first frame, before the version file's answer (M2) or the
    // What's new window of a new version (M1) can come.
    [Fact]
    public void M2_VersionCheckStaysBehindTheReUploadCheck()
    {
        World.Fresh();
        World.Returning();
        PlayerPrefs.SetString("thisVersion", "0.1");
        EngineHost.RegisterScene("MainMenu", () => MenuScene.Build(true));
        Host.Start();
        EngineHost.Run(100);
        Assert.True(EngineHost.QuitRequested);
        Assert.Equal(2, Time.frameCount);
        Assert.False(Ok.gameObject.activeSelf);
        Assert.False(MenuScene.WhatsNew.gameObject.activeSelf);
    }

    [Fact]
    public void M3_Connect()
    {
        World.Fresh();
        World.Returning();
        PlayerPrefs.DeleteKey("madeCharacter");
        SceneManager.LoadScene("MainMenu");
        EngineHost.Step();
        MainMenuOverlayManager overlays = World.Find<MainMenuOverlayManager>();
        EngineHost.Step();
        Assert.True(overlays.connectingOverlayScreen.shouldVisible);
        EngineHost.Step(4);
        Assert.True(PhotonNetwork.InLobby);
        Assert.False(overlays.connectingOverlayScreen.shouldVisible);
        EngineHost.RunFor(1f);
        Assert.False(overlays.connectingOverlayScreen.mainContainerObject.activeSelf);
        Assert.True(Screens.EnterYourNameScreen.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("madeCharacter", 0));

        World.Click("_EnterYourNameDoneButton");
        PhotonServer.ForceDisconnect(DisconnectCause.ServerTimeout);
        EngineHost.Step(6);
        Assert.True(PhotonNetwork.InLobby);
        Assert.False(Screens.EnterYourNameScreen.activeSelf);

        PhotonServer.SetConnectionPossible(false);
        PhotonServer.ForceDisconnect(DisconnectCause.ServerTimeout);
        EngineHost.RunFor(7f);
        Assert.False(overlays.ReconnectPanelOverlayScreen.shouldVisible);
        EngineHost.RunFor(1.5f);
        Assert.True(overlays.ReconnectPanelOverlayScreen.shouldVisible);
        PhotonServer.SetConnectionPossible(true);
        EngineHost.Step(6);
        Assert.False(overlays.ReconnectPanelOverlayScreen.shouldVisible);

        PhotonServer.ForceDisconnect(DisconnectCause.MaxCcuReached);
        EngineHost.Step(2);
        Assert.StartsWith("Since there are a lot of people online", Ok.msgText.text);
        World.Click("_Ok_Button");
        EngineHost.Step(6);
        PhotonServer.ForceDisconnect(DisconnectCause.MaxCcuReached);
        EngineHost.Step(2);
        Assert.False(Ok.gameObject.activeSelf);
    }

    [Fact]
    public void M3_DisconnectInRoomLobbyRejoinsTheRoom()
    {
        World.Menu();
        CreateRoom("Mine");
        PhotonServer.AddPlayer("Other", Look());
        PhotonServer.ForceDisconnect(DisconnectCause.ServerTimeout);
        EngineHost.Step(6);
        Assert.True(PhotonNetwork.InRoom);
        Assert.Equal("Mine", PhotonNetwork.CurrentRoom.Name);
        Assert.Equal(new[] { "Me", "Other" }, World.Find<PlayerListPopulator>().listHolder.GetComponentsInChildren<PlayerListItem>()
            .Select(r => r.playerName.text).OrderBy(n => n));
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void M4_Names()
    {
        World.Fresh();
        World.Returning();
        PlayerPrefs.DeleteKey("madeCharacter");
        World.LoadMenu();
        MenuScene.EnterNameInput.Type("");
        World.Click("_EnterYourNameDoneButton");
        Assert.Equal("Me", PlayerPrefs.GetString("PlayerName", ""));
        Assert.True(Screens.CreateJoinScreen.activeSelf);
        Screens.SetScreen(Screens.EnterYourNameScreen);
        MenuScene.EnterNameInput.Type("Bob");
        World.Click("_EnterYourNameDoneButton");
        Assert.Equal("Bob", PlayerPrefs.GetString("PlayerName", ""));
        Assert.Equal("Bob", PhotonNetwork.LocalPlayer.NickName);
        Assert.True(Screens.CreateJoinScreen.activeSelf);

        Events.playerNameIpf.Type("Zed");
        Assert.Equal("Zed", PlayerPrefs.GetString("PlayerName", ""));
        Assert.Equal("Zed", PhotonNetwork.LocalPlayer.NickName);
        Assert.Equal("Zed", Events.floorPlayerName.text);
        Events.roomNameIpf.Type("Den");
        Assert.Equal("Den", PlayerPrefs.GetString("DefaultRoomName", ""));
    }

    [Fact]
    public void M6_RoomList()
    {
        World.Menu();
        MarkMaps();
        LobbyRoom("Lobby A");
        LobbyRoom("Gone");
        LobbyRoom("Hidden");
        LobbyRoom("Shut");
        LobbyRoom("Full", GameRoom.RoomState.Open, 2, 2);
        LobbyRoom("Late", GameRoom.RoomState.Open);
        LobbyRoom("Locked", GameRoom.RoomState.Closed);
        EngineHost.Step(2);
        PhotonServer.RemoveRoom("Gone");
        PhotonServer.HideRoom("Hidden");
        PhotonServer.CloseRoom("Shut");
        EngineHost.Step(2);
        World.Click("_JoinMenu_Button");
        RoomListItem[] buttons = RoomButtons();
        Assert.Equal(new[] { "Full", "Late", "Lobby A", "Locked" }, buttons.Select(b => b.roomName.text).OrderBy(n => n));
        RoomListItem lobbyA = buttons.Single(b => b.roomName.text == "Lobby A");
        Assert.Equal(new[] { "Team Deathmatch", "Map Three", "1 / 6", "In Lobby" },
            new[] { lobbyA.gameType.text, lobbyA.map.text, lobbyA.playerCount.text, lobbyA.roomState.text });

        Pointer.Click(buttons.Single(b => b.roomName.text == "Locked").gameObject);
        Assert.Equal("You can't join a closed game !", Ok.msgText.text);
        World.Click("_Ok_Button");
        Pointer.Click(buttons.Single(b => b.roomName.text == "Full").gameObject);
        Assert.Equal("The game that you are trying to join is already full !", Ok.msgText.text);
        World.Click("_Ok_Button");
        Pointer.Click(lobbyA.gameObject);
        EngineHost.Step(2);
        Assert.Equal("Lobby A", PhotonNetwork.CurrentRoom.Name);
        Assert.True(Screens.RoomLobbyScreen.activeSelf);
        Assert.Equal("Lobby A", Events.roomNameTxt.text);

        World.Click("_LeaveLobby");
        EngineHost.Step(4);
        World.Click("_JoinMenu_Button");
        Pointer.Click(RoomButtons().Single(b => b.roomName.text == "Late").gameObject);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Map Three", 5f));
        Assert.True(InfoContainer.lateJoinToOpenRoom);
        Assert.Equal("Late", PhotonNetwork.CurrentRoom.Name);
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void M7_CreateRoom()
    {
        World.Menu();
        LobbyRoom("Taken");
        CreateRoom("Fresh");
        Room room = PhotonNetwork.CurrentRoom;
        Assert.Equal("Fresh", room.Name);
        Assert.Equal(6, room.MaxPlayers);
        Assert.Equal(0, room.CustomProperties["GameType"]);
        Assert.Equal(0, room.CustomProperties["RoomState"]);
        Assert.True(Screens.RoomLobbyScreen.activeSelf);
        Assert.Equal("Fresh", Events.roomNameTxt.text);
        Assert.True(Events.AdminUI.activeSelf);
        Assert.False(Events.SlaveUI.activeSelf);

        World.Click("_LeaveLobby");
        EngineHost.Step(4);
        CreateRoom("Taken");
        Assert.Equal("A game with the same name already exists !", Ok.msgText.text);
        Assert.False(PhotonNetwork.InRoom);
    }

    [Fact]
    public void M8_QuickPlay()
    {
        World.Menu();
        LobbyRoom("Shut", GameRoom.RoomState.Closed);
        LobbyRoom("Full", GameRoom.RoomState.InLobby, 2, 2);
        EngineHost.Step(2);
        World.Click("_QuickPlay_Button");
        EngineHost.Step(2);
        Assert.Matches("^Me_[0-9]{4}$", PhotonNetwork.CurrentRoom.Name);

        World.Click("_LeaveLobby");
        EngineHost.Step(4);
        LobbyRoom("Open one");
        EngineHost.Step(2);
        World.Click("_QuickPlay_Button");
        EngineHost.Step(2);
        Assert.Equal("Open one", PhotonNetwork.CurrentRoom.Name);
    }

    [Fact]
    public void M9_LobbySettings()
    {
        World.Menu();
        CreateRoom("Mine");
        Dropdowns.gameTypeDropDown.value = (int)GameRoom.GameType.Survival;
        Dropdowns.MapDropDown.value = 2;
        Dropdowns.TimeDropDown.value = 3;
        Dropdowns.LivesDropDown.value = 2;
        EngineHost.Step(2);
        Hashtable props = PhotonNetwork.CurrentRoom.CustomProperties;
        Assert.Equal(new object[] { 4, 2, 3, 2 }, new[] { props["GameType"], props["Map"], props["RoomTime"], props["RoomLives"] });
        Assert.Equal("Survival", Events.gameTypeText.text);
        Assert.Equal("Map Four", Events.mapText.text);
        Assert.Equal("06 : 30", Events.timeText.text);
        Assert.Equal("3", Events.livesText.text);
        Assert.True(Events.livesText.transform.parent.gameObject.activeSelf);
        Assert.False(Events.timeText.transform.parent.gameObject.activeSelf);
        Assert.False(Events.ChangeTeamButton.activeSelf);
        Dropdowns.gameTypeDropDown.value = (int)GameRoom.GameType.TeamDeathmatch;
        EngineHost.Step(2);
        Assert.True(Events.ChangeTeamButton.activeSelf);
        Assert.True(Events.timeText.transform.parent.gameObject.activeSelf);

        PhotonServer.AddPlayer("A", Look());
        PhotonServer.AddPlayer("B", Look());
        Dropdowns.MaxPlayersDropDown.value = 0;
        Assert.Equal("Can't reduce max players because more than 2 players have already joined !", Ok.msgText.text);
        Assert.Equal(6, PhotonNetwork.CurrentRoom.MaxPlayers);
        Assert.Equal(4, Dropdowns.MaxPlayersDropDown.value);
        World.Click("_Ok_Button");
        Dropdowns.MaxPlayersDropDown.value = 6;
        EngineHost.Step();
        Assert.Equal(8, PhotonNetwork.CurrentRoom.MaxPlayers);
        Assert.Equal("8", Events.MaxPlayersText.text);
    }

    [Fact]
    public void M9_NonMasterDropdownsFollowTheRoom()
    {
        World.Menu();
        Room room = LobbyRoom("Theirs", max: 8);
        EngineHost.Step(2);
        PhotonNetwork.JoinRoom("Theirs");
        EngineHost.Step(2);
        Assert.False(Events.AdminUI.activeSelf);
        Assert.Equal("Team Deathmatch | Map Three | 06 : 00 | 2 | 8", string.Join(" | ", Events.gameTypeText.text, Events.mapText.text,
            Events.timeText.text, Events.livesText.text, Events.MaxPlayersText.text));
        PhotonServer.SetMaxPlayers(room, 4);
        Assert.Equal("4", Events.MaxPlayersText.text);
        Assert.Equal(2, Dropdowns.MaxPlayersDropDown.value);
        PhotonServer.SetRoomProperties(room, new Hashtable { { "GameType", 5 }, { "Map", 2 }, { "RoomLives", 4 } });
        EngineHost.Step();
        Assert.Equal(5, Dropdowns.gameTypeDropDown.value);
        Assert.Equal(2, Dropdowns.MapDropDown.value);
        Assert.Equal(4, Dropdowns.LivesDropDown.value);
        Assert.Equal("Team Survival", Events.gameTypeText.text);
        Assert.Equal("5", Events.livesText.text);
    }

    [Fact]
    public void M10_LobbyPlayers()
    {
        World.Menu();
        Room room = LobbyRoom("Theirs");
        EngineHost.Step(2);
        PhotonNetwork.JoinRoom("Theirs");
        EngineHost.Step(2);
        PlayerListPopulator list = World.Find<PlayerListPopulator>();
        RoomLobbyPlayerSpawner spawner = World.Find<RoomLobbyPlayerSpawner>();
        Assert.Equal(2, list.listHolder.childCount);
        PlayerAvatar other = spawner.playerAvatarPositions[0].playerAvatar;
        Assert.Equal("Other0", other.player.NickName);
        Assert.Equal("Other0", other.UI.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text);
        CharacterAttributesManager skin = other.avatar.GetComponent<CharacterAttributesManager>();
        Assert.True(skin.skinTransform.GetChild(skin.characterProperties_SO.heads[4].GetSiblingIndex()).gameObject.activeSelf);

        Player late = PhotonServer.AddPlayer("Late", Look());
        EngineHost.Step();
        Assert.Equal(3, list.listHolder.childCount);
        Assert.Equal("Late", spawner.playerAvatarPositions[1].playerAvatar.player.NickName);
        PhotonServer.SetPlayerProperties(late, new Hashtable { { "head", 5 } });
        EngineHost.Step();
        GameObject lateAvatar = spawner.playerAvatarPositions[1].playerAvatar.avatar;
        CharacterAttributesManager lateSkin = lateAvatar.GetComponent<CharacterAttributesManager>();
        Assert.True(lateSkin.skinTransform.GetChild(lateSkin.characterProperties_SO.heads[5].GetSiblingIndex()).gameObject.activeSelf);
        PhotonServer.RemovePlayer(late);
        EngineHost.Step(2);
        Assert.Equal(2, list.listHolder.childCount);
        Assert.True(lateAvatar == null);

        PhotonServer.RemovePlayer(room.Players.Values.Single(p => p.NickName == "Other0"));
        EngineHost.Step(2);
        Assert.True(PhotonNetwork.IsMasterClient);
        Assert.True(Events.AdminUI.activeSelf);
        Assert.Equal("You are the admin now", Ok.msgText.text);
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void M11_Kick()
    {
        World.Menu();
        CreateRoom("Mine");
        Player other = PhotonServer.AddPlayer("Other", Look());
        EngineHost.Step();
        RoomLobbyPlayerSpawner spawner = World.Find<RoomLobbyPlayerSpawner>();
        Pointer.Click(spawner.playerAvatarPositions[0].playerAvatar.UI);
        ManagerPlayerOptionsWindow window = spawner.managerPlayerOptionsWindow;
        Assert.True(window.transform.GetChild(0).gameObject.activeSelf);
        World.Click("_KickPlayer_Button");
        EngineHost.Step(2);
        Assert.False(window.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(1, PhotonNetwork.CurrentRoom.PlayerCount);
        Assert.DoesNotContain(other, PhotonNetwork.PlayerList);
    }

    [Fact]
    public void M12_ChangeTeam()
    {
        World.Menu();
        CreateRoom("Mine");
        Dropdowns.gameTypeDropDown.value = (int)GameRoom.GameType.TeamDeathmatch;
        EngineHost.Step(2);
        int team = (int)PhotonNetwork.LocalPlayer.CustomProperties["team"];
        World.Click("_ChangeTeam_Button");
        EngineHost.Step();
        Assert.Equal(1 - team, PhotonNetwork.LocalPlayer.CustomProperties["team"]);
        World.Click("_ChangeTeam_Button");
        EngineHost.Step();
        Assert.Equal(team, PhotonNetwork.LocalPlayer.CustomProperties["team"]);
        CharacterAttributesManager me = MenuScene.Character.GetComponent<CharacterAttributesManager>();
        SkinnedMeshRenderer skin = me.skinTransform.GetComponentsInChildren<SkinnedMeshRenderer>(true).First(r => r.transform.GetSiblingIndex() > 0);
        Assert.Same(me.characterProperties_SO.teamColors[team].teamColorMaterial, skin.material);
    }

    [Fact]
    public void M13_StartMatch()
    {
        World.Menu();
        MarkMaps();
        CreateRoom("Open");
        Dropdowns.MapDropDown.value = 1;
        EngineHost.Step(2);
        World.Click("_StartMatch");
        EngineHost.Step(2);
        Assert.Equal((int)GameRoom.RoomState.Open, PhotonNetwork.CurrentRoom.CustomProperties["RoomState"]);
        Assert.True((double)PhotonNetwork.CurrentRoom.CustomProperties["StartTime"] > 0);
        Assert.True(World.Find<MainMenuOverlayManager>().loadingOverlayScreen.shouldVisible);
        Dropdowns.MapDropDown.value = 2;   // a map picked while the first loads is not loaded
        EngineHost.Step(2);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Map Three", 3f));
        Assert.Equal(GameRoom.Map.MapThree, MainMenuOverlayManager.LoadingMap);

        World.Menu();
        CreateRoom("Closed");
        Dropdowns.gameTypeDropDown.value = (int)GameRoom.GameType.Deathmatch;
        EngineHost.Step(2);
        World.Click("_StartMatch");
        Assert.Equal("No one else will be able to join after you begin the match.", Ok.msgText.text);
        Pointer.Click(Ok.button_1.gameObject);
        EngineHost.Step(2);
        Assert.False(Ok.gameObject.activeSelf);
        Assert.Equal(0, PhotonNetwork.CurrentRoom.CustomProperties["RoomState"]);
        World.Click("_StartMatch");
        Pointer.Click(Ok.button_2.gameObject);
        EngineHost.Step(2);
        Assert.Equal((int)GameRoom.RoomState.Closed, PhotonNetwork.CurrentRoom.CustomProperties["RoomState"]);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Map Two", 3f));
    }

    [Fact]
    public void M14_LeaveLobby()
    {
        World.Menu();
        CreateRoom("Mine");
        Dropdowns.gameTypeDropDown.value = (int)GameRoom.GameType.TeamDeathmatch;
        EngineHost.Step(2);
        Assert.True(TeamManager.teamsEnabled);
        World.Click("_LeaveLobby");
        EngineHost.Step(4);
        Assert.False(PhotonNetwork.InRoom);
        Assert.False(TeamManager.teamsEnabled);
        Assert.True(Screens.CreateJoinScreen.activeSelf);
        EngineHost.RunFor(3f);
        Assert.True(Vector3.Distance(World.Find<MainMenuCamera>().transform.position, World.Find<MainMenuCamera>().NormalPose.position) < 0.05f);
        Assert.True(PhotonNetwork.InLobby);
    }

    [Fact]
    public void M19_ZombiePractice()
    {
        World.Menu();
        World.Click("_OfflineMode_Button");
        World.Click("_ZombiePractice_Button");
        EngineHost.RunFor(0.5f);
        Assert.True(PhotonNetwork.OfflineMode);
        Assert.Equal("zombie practice", PhotonNetwork.CurrentRoom.Name);
        Assert.True(ZombieModeManager.ZombiePracticeMode);
        Assert.False(Dropdowns.gameTypeDropDown.gameObject.activeSelf);
        Assert.True(Screens.RoomLobbyScreen.activeSelf);
    }

    [Fact]
    public void M20_TutorialLaunch()
    {
        World.Menu();
        MarkMaps();
        World.Click("_OfflineMode_Button");
        World.Click("_LaunchTutorial");
        EngineHost.RunFor(0.3f);
        Assert.Equal("tut", PhotonNetwork.CurrentRoom.Name);
        Assert.Equal(1, PhotonNetwork.CurrentRoom.CustomProperties["RoomState"]);
        Assert.True((double)PhotonNetwork.CurrentRoom.CustomProperties["StartTime"] > 0);
        Assert.True(World.Find<MainMenuOverlayManager>().TutorialOverlayScreen.shouldVisible);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Map Tutorial", 3f));
    }

    [Fact]
    public void M21_Refresh()
    {
        World.Menu();
        MainMenuEvents before = Events;
        World.Click("_SelectRoomBack_Button");
        World.Click("_JoinMenu_Button");
        World.Click("_Reconnect_Button");
        Assert.False(PhotonNetwork.InLobby);
        Assert.True(World.Find<MainMenuOverlayManager>().loadingOverlayScreen.shouldVisible);
        EngineHost.RunFor(1.5f);
        Assert.True(before == null);
        Assert.True(Screens.CreateJoinScreen.activeSelf);
        EngineHost.Step(6);
        Assert.True(PhotonNetwork.InLobby);
    }

    [Fact]
    public void M23_Ads()
    {
        World.Menu();
        Assert.Equal("YOUR_ADMOB_APP_ID", MobileAds.initializedAppId);
        int requests = InterstitialAd.requestCount;
        Assert.True(requests > 0);
        MainMenuAdManager.ShownAd = false;
        World.LoadMenu();
        Assert.True(MainMenuAdManager.ShownAd);
        Assert.True(InterstitialAd.requestCount > requests);
        Assert.Equal(0, InterstitialAd.showCount);
    }

    [Fact]
    public void M24_Tips()
    {
        World.Menu();
        TipsManager tips = World.Find<TipsManager>();
        string[] lines = System.IO.File.ReadAllLines(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources", "Tips.txt"));
        string shown = tips.tipText.text;
        Assert.StartsWith("Tip : ", shown);
        Assert.Contains(shown.Substring("Tip : ".Length), lines);
        Assert.False(World.Logged("Ooops, something went wrong..."));

        TipsManager missing = new GameObject("Tips").AddComponent<TipsManager>();
        missing.url = "file:///no/such/Tips.txt";
        missing.tipText = tips.tipText;
        EngineHost.Step(2);
        Assert.True(World.Logged("Ooops, something went wrong..."));
        Assert.Equal(shown, tips.tipText.text);
    }
}
