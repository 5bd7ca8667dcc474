using System.Linq;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// The match flow, in the map scenes as the host builds them, reached through the menu.
public class MatchTests
{
    static Hashtable Look(int team, int uid)
    {
        return new Hashtable { { "head", 0 }, { "body", 2 }, { "color", 1 }, { "exp", 0 }, { "team", team }, { "UID", uid } };
    }

    [Fact]
    public void G1_MatchStart()
    {
        World.Menu();
        World.Click("_CreateMenu_Button");
        World.Find<MainMenuEvents>().roomNameInput.text = "Match";
        World.Click("_CreateRoom_Button");
        EngineHost.Step(2);
        World.Click("_StartMatch");
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Map Two", 5f));
        EngineHost.Step(3);
        InGameTimeManager time = World.Find<InGameTimeManager>();
        Assert.StartsWith("Match Will Begain in : ", time.messageText.text);
        Assert.Null(World.LocalPlayer());
        Assert.True(EngineHost.RunUntil(() => World.LocalPlayer() != null, 16f));
        Assert.Equal("GO !", time.messageText.text);
        CharacterNetworkManager me = World.LocalPlayer();
        Assert.Equal(InfoContainer.MyUID, me.photonView.InstantiationData[5]);
        Assert.True(time.matchTimerText.gameObject.activeSelf);
        EngineHost.RunFor(3f);
        Assert.False(InGameOverlayManager.instance.begainTimerOverlayScreen.shouldVisible);
        Assert.Same(me.transform, World.Find<CameraController>().playerTransform);
        Assert.Equal("", World.Errors());
    }

    // A late joiner whose own team (Blue) is not the smaller one is put in Red: told so, and spawned there.
    [Fact]
    public void G1_LateJoinerGetsTheSmallerTeam()
    {
        World.Menu();
        PhotonNetwork.LocalPlayer.SetCustomProperties(new Hashtable { { "team", 0 } });
        Room room = PhotonServer.OpenRoom("Late", 6, new Hashtable { { "GameType", (int)GameRoom.GameType.OpenTeamDeathmatch }, { "Map", 0 },
            { "RoomState", (int)GameRoom.RoomState.Open }, { "RoomTime", 2 }, { "RoomLives", 1 }, { "StartTime", PhotonNetwork.Time - 20 } },
            new[] { "GameType", "Map", "RoomState" }, playerCount: 0);
        PhotonServer.AddPlayer(room, "Blue", Look(0, 77));
        EngineHost.Step(2);
        World.Click("_JoinMenu_Button");
        Pointer.Click(World.Find<RoomListPopulator>().listHolder.GetComponentsInChildren<RoomListItem>().Single().gameObject);
        Assert.True(EngineHost.RunUntil(() => World.LocalPlayer() != null, 5f));
        Assert.Equal("You are in team Red", InGameOverlayManager.instance.AssignedTeamOverlayScreen.message);
        CharacterNetworkManager me = World.LocalPlayer();
        Assert.Equal(1, me.photonView.InstantiationData[3]);
        Assert.Contains(MapScene.SpawnPoints.RedSpawnsHolder.Cast<Transform>(), t => Mathf.Abs(t.position.x - me.transform.position.x) < 0.5f);
    }

    static bool NearSpawn(Vector3 p)
    {
        SpawnPointsManager spawns = MapScene.SpawnPoints;
        return spawns.BlueSpawnsHolder.Cast<Transform>().Concat(spawns.RedSpawnsHolder.Cast<Transform>())
            .Any(t => Mathf.Abs(t.position.x - p.x) < 0.5f && Mathf.Abs(t.position.z - p.z) < 0.5f);
    }

    static void Kill(CharacterNetworkManager player)
    {
        player.transform.position = MapScene.KillZone.transform.position;
        Assert.True(EngineHost.RunUntil(() => player.isDead, 2f));
    }

    [Fact]
    public void G2_MatchEnd()
    {
        CharacterNetworkManager me = World.Match();
        PhotonServer.SetRoomProperties(new Hashtable { { "StartTime", PhotonNetwork.Time - 285 } });
        EngineHost.Step();
        InGameTimeManager time = World.Find<InGameTimeManager>();
        Assert.Matches("^00 : 2[0-9]$", time.matchTimerText.text);
        EngineHost.Step();
        Assert.Equal((int)GameRoom.RoomState.Closed, PhotonNetwork.CurrentRoom.CustomProperties["RoomState"]);
        int expBefore = PlayerPrefs.GetInt("currExp", 0);
        Assert.True(EngineHost.RunUntil(() => time.gameOver, 30f));
        Assert.Equal(time.matchEndMessage, time.messageText.text);
        Assert.True(InGameOverlayManager.instance.ScoreboardOverlayScreen.shouldVisible);
        Assert.Equal(1, PlayerPrefs.GetInt("totalPlayed", 0));
        Assert.Equal(expBefore + 50, PlayerPrefs.GetInt("currExp", 0));
        EngineHost.RunFor(9f);
        Assert.Equal("Map Two", SceneManager.GetActiveScene().name);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 4f));
        EngineHost.RunFor(1f);
        Assert.True(World.Find<MatchEndResultsVisualiser>().matchResultWindow.activeSelf);
        Assert.Equal("Yes", World.Find<MatchEndResultsVisualiser>().matchCompleted.text);
    }

    [Fact]
    public void G9_DeathAndRespawn()
    {
        CharacterNetworkManager me = World.Match();
        Kill(me);
        EngineHost.Step(2);
        Assert.Contains("You committed suicide", MapScene.Notifications.NotifText.text);
        Assert.Equal(1, KD_Tracker.GetPlayerInfoByUID(InfoContainer.MyUID).d);
        Assert.True(InGameOverlayManager.instance.ScoreboardOverlayScreen.shouldVisible);
        Assert.True(EngineHost.RunUntil(() => !me.isDead, 5f));
        Assert.True(NearSpawn(me.transform.position));
        Assert.False(InGameOverlayManager.instance.ScoreboardOverlayScreen.shouldVisible);
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G9_KilledByAnotherAndOutOfLivesGhost()
    {
        CharacterNetworkManager me = World.Match(GameRoom.GameType.Survival, 0, () =>
        {
            PhotonServer.AddPlayer("Killer", Look(1, 77));
            PhotonServer.SetRoomProperties(new Hashtable { { "#77", JsonUtility.ToJson(new PlayerKD { n = "Killer", l = 1, t = 1 }) } });
        });
        Object.FindObjectsOfType<RagDollManager>().Single(r => r.characterNetworkManager == me).KillPlayer(Vector3.zero, 77);
        EngineHost.Step(2);
        Assert.Contains("Killer killed You", MapScene.Notifications.NotifText.text);
        Assert.Equal(0, KD_Tracker.GetPlayerInfoByUID(InfoContainer.MyUID).l);
        Assert.True(EngineHost.RunUntil(() => World.Find<GhostModeController>() != null, 12f));
        Assert.True(me.isDead);
        Assert.True(me.transform.position.y < -500f);
    }

    [Fact]
    public void G10_Scoreboard()
    {
        CharacterNetworkManager me = World.Match(GameRoom.GameType.TeamDeathmatch);
        int myTeam = (int)PhotonNetwork.LocalPlayer.CustomProperties["team"];
        PhotonServer.SetRoomProperties(new Hashtable {
            { "#77", JsonUtility.ToJson(new PlayerKD { n = "Ace", k = 3, d = 1, t = 1 - myTeam }) },
            { "#78", JsonUtility.ToJson(new PlayerKD { n = "Low", k = 0, d = 2, t = myTeam }) } });
        EngineHost.Step();
        ScoreBoard board = World.Find<ScoreboardManager>().DM_ScoreBoard;
        Assert.True(board.mainContainerObject.activeSelf);
        Assert.Equal(new[] { "Ace", "Me", "Low" }, board.listHolder.Cast<Transform>().Select(t => t.GetChild(0).GetComponent<UnityEngine.UI.Text>().text));
        Assert.Equal(new[] { "3", "1", "2" }, new[] { 1, 2, 3 }.Select(i => board.listHolder.GetChild(0).GetChild(i).GetComponent<UnityEngine.UI.Text>().text));
        Assert.Equal("2", (myTeam == 0 ? board.score_t1 : board.score_t0).text);
        Assert.Equal("-2", (myTeam == 0 ? board.score_t0 : board.score_t1).text);
        Assert.False(board.tieIcon.activeSelf);
        PhotonServer.SetRoomProperties(new Hashtable { { "#77", JsonUtility.ToJson(new PlayerKD { n = "Ace", k = 1, d = 3, t = 1 - myTeam }) } });
        EngineHost.Step();
        Assert.True(board.tieIcon.activeSelf);
        Assert.Equal("Me", board.listHolder.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().text);

        bool shown = InGameOverlayManager.instance.ScoreboardOverlayScreen.shouldVisible;
        Pointer.Click(MapScene.Buttons["_ToggleScoreboard_Button"].gameObject);
        Assert.NotEqual(shown, InGameOverlayManager.instance.ScoreboardOverlayScreen.shouldVisible);
    }

    [Fact]
    public void G10_SurvivalBoardAndLastOneStanding()
    {
        World.Match(GameRoom.GameType.Survival, 0, () =>
        {
            PhotonServer.AddPlayer("Rival", Look(1, 77));
            PhotonServer.SetRoomProperties(new Hashtable { { "#77", JsonUtility.ToJson(new PlayerKD { n = "Rival", l = 1, t = 1 }) } });
        });
        ScoreBoard board = World.Find<ScoreboardManager>().SU_ScoreBoard;
        Assert.True(board.mainContainerObject.activeSelf);
        Assert.Equal(2, board.listHolder.childCount);
        Assert.False(World.Find<InGameTimeManager>().gameOver);
        PhotonServer.SetRoomProperties(new Hashtable { { "#77", JsonUtility.ToJson(new PlayerKD { n = "Rival", l = 0, d = 1, t = 1 }) } });
        EngineHost.Step();
        Transform rival = board.listHolder.Cast<Transform>().Single(t => t.GetChild(0).GetComponent<UnityEngine.UI.Text>().text == "Rival");
        Assert.False(rival.GetChild(1).gameObject.activeSelf);
        Assert.True(rival.GetChild(2).gameObject.activeSelf);
        Assert.True(World.Find<InGameTimeManager>().gameOver);
    }

    [Fact]
    public void G10_TeamSurvivalEndsWhenATeamIsOut()
    {
        World.Match(GameRoom.GameType.TeamSurvival);
        int myTeam = (int)PhotonNetwork.LocalPlayer.CustomProperties["team"];
        Pointer.Click(MapScene.Buttons["_ToggleScoreboard_Button"].gameObject);
        EngineHost.RunFor(0.1f);
        Assert.False(World.Find<InGameTimeManager>().gameOver);   // no one in the other team yet
        PhotonServer.SetRoomProperties(new Hashtable { { "#77", JsonUtility.ToJson(new PlayerKD { n = "Rival", l = 0, d = 1, t = 1 - myTeam }) } });
        EngineHost.Step();
        Assert.True(World.Find<InGameTimeManager>().gameOver);
    }

    [Fact]
    public void G11_NotificationsAndChat()
    {
        World.Match();
        PhotonServer.AddPlayer("Newcomer", Look(1, 77));
        Assert.Contains("Newcomer has joined The Game", MapScene.Notifications.NotifText.text);
        Assert.StartsWith("<color=#" + ColorUtility.ToHtmlStringRGB(InfoContainer.color_TeamBlue) + ">", MapScene.Notifications.NotifText.text);
        EngineHost.RunFor(5.5f);
        Assert.DoesNotContain("Newcomer", MapScene.Notifications.NotifText.text);

        MapScene.ChatInput.Type("");
        Assert.DoesNotContain(PhotonServer.SentRpcs, r => r.Method == "CallPostChat");
        MapScene.ChatInput.Type("hi all");
        Assert.Contains("Me : hi all", MapScene.Chat.chatText.text);
        Assert.Contains(PhotonServer.SentRpcs, r => r.Method == "CallPostChat");
        PhotonServer.SendRpc(PhotonNetwork.PlayerListOthers[0], MapScene.ChatViewId, "CallPostChat", "Newcomer", "yo");
        Assert.Contains("Newcomer : yo", MapScene.Chat.chatText.text);
        EngineHost.RunFor(10.5f);
        Assert.DoesNotContain("hi all", MapScene.Chat.chatText.text);
        Assert.DoesNotContain("yo", MapScene.Chat.chatText.text);
    }

    [Fact]
    public void G13_ConnectionInMatch()
    {
        Player other = null;
        World.Match(GameRoom.GameType.OpenDeathmatch, 0, () => other = PhotonServer.AddPlayer("Other", Look(1, 77)));
        GameObject body = PhotonServer.Instantiate(other, "Player", new Vector3(3f, 1f, 3f), Quaternion.identity, new object[] { 0, 1, 2, 1, false, 77 });
        EngineHost.Step(2);
        PhotonServer.RemovePlayer(other, true);
        Assert.Contains("Other has left The Game", MapScene.Notifications.NotifText.text);
        Assert.True(body.GetComponent<Rigidbody>().isKinematic);
        Assert.True(body.GetComponent<CharacterNetworkManager>().connectionLostIcon.activeSelf);
        PhotonServer.RejoinPlayer(other);
        Assert.False(body.GetComponent<Rigidbody>().isKinematic);

        // the start's air drop, still falling, lands while the connection is down: its pickups
        // come out once the client is back in the room
        Assert.True(World.Find<AirDrop>().transform.position.y > 1f);
        PhotonServer.SetConnectionPossible(false);
        PhotonServer.ForceDisconnect(DisconnectCause.ServerTimeout);
        Assert.True(InGameOverlayManager.instance.connectingOverlayScreen.shouldVisible);
        EngineHost.RunFor(3f);
        Assert.Empty(Object.FindObjectsOfType<PickupItem>());
        PhotonServer.SetConnectionPossible(true);
        Assert.True(EngineHost.RunUntil(() => PhotonNetwork.InRoom, 2f));
        EngineHost.Step(2);
        Assert.False(InGameOverlayManager.instance.connectingOverlayScreen.shouldVisible);
        Assert.Equal(3, Object.FindObjectsOfType<PickupItem>().Length);

        // the master's next drop lands after the client has left, in the second before the menu
        PhotonNetwork.Instantiate("AirDrop", new Vector3(5f, 0.3f, 0f), Quaternion.identity);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step();
        Assert.Equal("Do you want to exit the match ?", MapScene.OkWindow.msgText.text);
        Pointer.Click(MapScene.OkWindow.button_2.gameObject);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 3f));
        Assert.False(PhotonNetwork.InRoom);
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G13_TooLongWithoutARoomOrTooLateToJoin()
    {
        World.Match();
        PhotonServer.SetConnectionPossible(false);
        PhotonServer.ForceDisconnect(DisconnectCause.ServerTimeout);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 33f));
        Assert.True(World.Find<MainMenuEvents>().okWindow.gameObject.activeSelf);
        Assert.Equal("You got disconnected in the last game", World.Find<MainMenuEvents>().okWindow.msgText.text);
        Assert.Equal("", World.Errors());   // the air drop landed while the client was out of the room

        World.Menu();
        World.Click("_CreateMenu_Button");
        World.Click("_CreateRoom_Button");
        EngineHost.Step(2);
        PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable { { "RoomState", 1 }, { "StartTime", PhotonNetwork.Time - 60 } });
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Map Two", 3f));
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 4f));
        Assert.StartsWith("It took you too long", World.Find<MainMenuEvents>().okWindow.msgText.text);
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G13_BackInTheAppAfterAPause()
    {
        World.Match();
        EngineHost.ApplicationPause(true);
        EngineHost.ApplicationPause(false);
        EngineHost.RunFor(2f);
        Assert.True(PhotonNetwork.InRoom);
        Assert.Equal("Map Two", SceneManager.GetActiveScene().name);

        EngineHost.ApplicationPause(true);
        PlayerPrefs.SetInt("AppPauseTime", PlayerPrefs.GetInt("AppPauseTime", 0) - 31);   // as after 31 s away
        EngineHost.ApplicationPause(false);
        EngineHost.Step(2);
        Assert.False(PhotonNetwork.InRoom);
        Assert.Null(World.LocalPlayer());
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 3f));
        EngineHost.Step(5);
        Assert.Equal("You got disconnected in the last game", World.Find<MainMenuEvents>().okWindow.msgText.text);
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G15_VoiceChatToggle()
    {
        World.Match();
        UIManager ui = MapScene.UI;
        Assert.Same(ui.voiceChatButtonSprites[1], ui.voiceChatButtonImg.sprite);
        Pointer.Click(MapScene.Buttons["_ToggleVoiceSettings"].gameObject);
        Assert.Equal(InGameVoiceChatManager.VoiceListnerSettings.On, MapScene.VoiceChat.voiceListnerSettings);
        Assert.Same(ui.voiceChatButtonSprites[0], ui.voiceChatButtonImg.sprite);
        Pointer.Click(MapScene.Buttons["_ToggleVoiceSettings"].gameObject);
        Assert.Same(ui.voiceChatButtonSprites[1], ui.voiceChatButtonImg.sprite);

        // Backspace hides a canvas, and again shows the same one
        Canvas[] shown = Object.FindObjectsOfType<Canvas>();
        EngineHost.PressKey(KeyCode.Backspace);
        EngineHost.Step();
        Assert.Equal(shown.Length - 1, Object.FindObjectsOfType<Canvas>().Length);
        EngineHost.PressKey(KeyCode.Backspace);
        EngineHost.Step();
        Assert.All(shown, c => Assert.True(c.gameObject.activeInHierarchy));
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void G18_TeamsAndG19_NameTags()
    {
        CharacterNetworkManager me = World.Match(GameRoom.GameType.TeamDeathmatch);
        int myTeam = (int)PhotonNetwork.LocalPlayer.CustomProperties["team"];
        Player mate = PhotonServer.AddPlayer("Mate", Look(myTeam, 77));
        Player foe = PhotonServer.AddPlayer("Foe", Look(1 - myTeam, 78));
        GameObject mateBody = PhotonServer.Instantiate(mate, "Player", new Vector3(3f, 1f, 3f), Quaternion.identity, new object[] { 0, 1, 2, myTeam, true, 77 });
        GameObject foeBody = PhotonServer.Instantiate(foe, "Player", new Vector3(-3f, 1f, 3f), Quaternion.identity, new object[] { 0, 1, 2, 1 - myTeam, true, 78 });
        EngineHost.Step(2);
        CharacterNetworkManager mateNet = mateBody.GetComponent<CharacterNetworkManager>();
        CharacterNetworkManager foeNet = foeBody.GetComponent<CharacterNetworkManager>();
        Assert.True(mateNet.teammateRing.activeSelf);
        Assert.False(foeNet.teammateRing.activeSelf);
        Assert.False(me.teammateRing.activeSelf);
        CharacterAttributesManager looks = foeBody.GetComponent<CharacterAttributesManager>();
        Material skin = looks.skinTransform.GetComponentsInChildren<SkinnedMeshRenderer>(true).First(r => r.transform.GetSiblingIndex() > 0).material;
        Assert.Same(looks.characterProperties_SO.teamColors[1 - myTeam].teamColorMaterial, skin);

        HoverCanvasManager tag = foeBody.GetComponentInChildren<HoverCanvasManager>(true);
        Assert.Equal("Foe", tag.playerNameText.text);
        Assert.True(tag.Holder.activeSelf);
        Assert.False(me.GetComponentInChildren<HoverCanvasManager>(true).gameObject.activeInHierarchy);
        PhotonServer.SendRpc(foe, foeBody.GetComponent<PhotonView>(), "SimpleDied", foeBody.transform.position, Vector3.zero);
        EngineHost.Step();
        Assert.False(tag.Holder.activeSelf);
    }
}
