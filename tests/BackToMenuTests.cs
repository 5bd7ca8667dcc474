using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class BackToMenuTests
{
    static OkWindow Ok { get { return MenuScene.Main.GetComponent<MainMenuEvents>().okWindow; } }

    static void Back(InfoContainer.BackToMenuReason reason)
    {
        World.Fresh();
        World.Returning();
        InfoContainer.backToMenuReason = reason;
        World.LoadMenu();
    }

    [Fact]
    public void M22_BackToMenuByReason()
    {
        Back(InfoContainer.BackToMenuReason.none);
        Assert.False(Ok.gameObject.activeSelf);
        Back(InfoContainer.BackToMenuReason.intentional);
        Assert.False(Ok.gameObject.activeSelf);
        Back(InfoContainer.BackToMenuReason.disconnected);
        Assert.Equal("You got disconnected in the last game", Ok.msgText.text);
        Assert.Equal("disconnected", World.Find<MainMenuOverlayManager>().disconnectedOverlayScreen.message);

        // too late: a guest in another's room lobby, whose master's start reaches it a minute late
        World.Menu();
        Room room = PhotonServer.OpenRoom("Late", 6, new Hashtable { { "GameType", 0 }, { "Map", 0 }, { "RoomState", 0 },
            { "RoomTime", 2 }, { "RoomLives", 1 }, { "StartTime", 0 } }, new[] { "GameType", "Map", "RoomState" }, playerCount: 0);
        PhotonServer.AddPlayer(room, "Host", new Hashtable { { "head", 0 }, { "body", 2 }, { "color", 1 }, { "exp", 0 } });
        EngineHost.Step(2);
        World.Click("_JoinMenu_Button");
        Pointer.Click(World.Find<RoomListPopulator>().listHolder.GetComponentInChildren<RoomListItem>().gameObject);
        EngineHost.Step(2);
        PhotonServer.SetRoomProperties(room, new Hashtable { { "RoomState", 1 }, { "StartTime", PhotonNetwork.Time - 60 } });
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Map Two", 3f));
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 4f));
        EngineHost.Step(5);
        Assert.StartsWith("It took you too long", Ok.msgText.text);
        Assert.Equal(InfoContainer.BackToMenuReason.none, InfoContainer.backToMenuReason);
        Assert.True(PhotonNetwork.InLobby);
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void M22_MatchEndedResultsAndRankUp()
    {
        World.Fresh();
        World.Returning();
        ProgressionInfo_SO progression = Data.Load<ProgressionInfo_SO>("ProgressInfoData");
        int toPrivate = 0;
        for (int level = 1; level <= 5; level++) toPrivate += progression.GetReqExpForLevel(level);
        PlayerPrefs.SetInt("currExp", toPrivate - 20);
        MatchStats.SaveMatchProgress(new MatchStats { kills = 3, deaths = 1, completed = true });
        Assert.Equal(toPrivate - 20 + 15 + 20 + 50, PlayerPrefs.GetInt("currExp", 0));
        InfoContainer.backToMenuReason = InfoContainer.BackToMenuReason.matchEnded;
        World.LoadMenu();

        MatchEndResultsVisualiser results = World.Find<MatchEndResultsVisualiser>();
        EngineHost.RunFor(1f);
        Assert.True(results.matchResultWindow.activeSelf);
        Assert.Equal(new[] { "3", "1", "2", "85" }, new[] { results.kills.text, results.deaths.text, results.score.text, results.totalExpEarned.text });
        Assert.Equal("+ 15 Exp", results.killsExp.text);
        Assert.Equal("+ 20 Exp", results.scoreExp.text);
        Assert.Equal("Yes", results.matchCompleted.text);
        Assert.Equal("Level 4, Recruit", results.levelAndRankName.text);

        Assert.True(EngineHost.RunUntil(() => MatchEndResultsVisualiser.waitForRankViewed, 10f));
        RankUpgradeWindow rankUp = World.Find<RankUpgradeWindow>();
        Assert.Equal("Recruit", rankUp.prevRankName.text);
        Assert.Equal("Private", rankUp.currRankName.text);
        string shown = results.currentExpVsTotalExp.text;
        EngineHost.RunFor(1f);
        Assert.Equal(shown, results.currentExpVsTotalExp.text);
        Assert.True(rankUp.mainContainerObject.activeSelf);
        World.Click("_OkButton");
        EngineHost.RunFor(1f);
        Assert.NotEqual(shown, results.currentExpVsTotalExp.text);
        Assert.StartsWith("Level 5, Private", results.levelAndRankName.text);
        Assert.Equal("", World.Errors());
    }
}
