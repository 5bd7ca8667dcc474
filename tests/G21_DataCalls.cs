using UnityEngine;
using Xunit;

public class G21_DataCalls
{
    [Fact]
    public void G21_DataCalls_AirDropByChanceAndGiveAmount()
    {
        AirDropData_SO drops = Data.Load<AirDropData_SO>("AirDropData");
        Random.InitState(3);
        var seen = new System.Collections.Generic.HashSet<ItemDefiner.ItemTypes>();
        for (int i = 0; i < 400; i++) seen.Add(drops.GetItemByChance());
        Assert.Equal(4, seen.Count);
        Assert.DoesNotContain(ItemDefiner.ItemTypes.Frag, seen);
        Assert.Equal(3, drops.GetGiveAmountByType(ItemDefiner.ItemTypes.impulse));
    }

    [Fact]
    public void G21_DataCalls_ProgressionLevelRemainderAndRank()
    {
        ProgressionInfo_SO progression = Data.Load<ProgressionInfo_SO>("ProgressInfoData");
        int first = progression.GetReqExpForLevel(1);
        int second = progression.GetReqExpForLevel(2);
        Assert.True(first > 0 && second > first);
        Assert.Equal(1000, progression.GetReqExpForLevel(80));
        Assert.Equal(0, progression.GetLevelByExp(first - 1));
        Assert.Equal(2, progression.GetLevelByExp(first + second + 5));
        Assert.Equal(5, progression.GetRemenantExp(first + second + 5));
        Assert.Equal("Recruit", progression.GetRankDetailsAtLevel(4).rankName);
        Assert.Equal("Private", progression.GetRankDetailsAtLevel(5).rankName);
        Assert.Equal(1, progression.GetRankIndexAtLevel(9));
        Assert.Equal("Major", progression.GetRankDetailsAtLevel(50).rankName);
        Assert.Equal(6, progression.GetRankIndexAtLevel(60));
    }

    [Fact]
    public void G21_DataCalls_GameRoomNamesAndTimes()
    {
        Assert.Equal("Open Team Deathmatch", GameRoom.GetGameTypeName(GameRoom.GameType.OpenTeamDeathmatch));
        Assert.Equal("In Lobby", GameRoom.GetRoomStateName(GameRoom.RoomState.InLobby));
        Assert.Equal("Map Three", GameRoom.GetMapName(GameRoom.Map.MapThree));
        Assert.Equal("05 : 30", GameRoom.GetTimeInMinutes("T330"));
        Assert.Equal("10 : 00", GameRoom.GetTimeInMinutes("T600"));
        Assert.Equal(420, GameRoom.GetTimeInSeconds(GameRoom.RoomTime.T420));
        Assert.Equal(6, GameRoom.GetMaxPlayersAsInt(GameRoom.MaxPlayers.P6));
        Assert.Equal("3", GameRoom.GetLivesAsString("L3"));
    }

    [Fact]
    public void G21_DataCalls_MatchExpGained()
    {
        var stats = new MatchStats { kills = 4, deaths = 1, completed = true, winner = true };
        Assert.Equal(4 * 5 + 3 * 10 + 50 + 100, MatchStats.CalculateExpGained(stats));
        stats = new MatchStats { kills = 1, deaths = 3 };
        Assert.Equal(5, MatchStats.CalculateExpGained(stats));
    }

    [Fact]
    public void G21_DataCalls_MathfExtensions()
    {
        Assert.Equal(40f, MathfExtensions.ClampAngle(760f, -60f, 60f), 3);
        Assert.Equal(-30f, MathfExtensions.ClampAngle(-400f, -30f, 30f), 3);
        EngineHost.Reset();
        EngineHost.Step();
        float dt = Time.deltaTime;
        Assert.Equal(-10f * dt, MathfExtensions.ApplyGravity(0f, 10f, 50f), 4);
        Assert.Equal(-2f, MathfExtensions.ApplyGravity(-2f, 1000f, 2f), 4);
        Assert.Equal(3f, MathfExtensions.AccelerateSpeed(2.9f, 1000f, 3f, false), 4);
        Assert.Equal(0f, MathfExtensions.DecelerateSpeed(-0.01f, 1000f), 4);
    }
}
