using UnityEngine;
using UnityEngine.EventSystems;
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
        Back(InfoContainer.BackToMenuReason.tooLate);
        Assert.StartsWith("It took you too long", Ok.msgText.text);
        Assert.Equal(InfoContainer.BackToMenuReason.none, InfoContainer.backToMenuReason);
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
