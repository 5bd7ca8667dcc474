/*
 * Holds one room's listing data (name, game type, map, player counts, state) and nested enums
 * whose member names encode settings. The static helpers turn those names into display text or
 * numbers, either by inserting spaces before inner capitals or by dropping the leading letter and
 * parsing the rest. The numeric helpers read the member name, not its enum value, so renaming a
 * member changes the result.
 */
using System.Text.RegularExpressions;      // For Putting Space In Enums Just before Capital Letters
using UnityEngine;

public class GameRoom  
{
    public string roomName;
    public GameType gameType;
    public Map map;
    public int currPlayerCount;
    public int maxPlayerCount;
    public RoomState roomState;

    public enum GameType
    {
        OpenDeathmatch,
        OpenTeamDeathmatch,
        Deathmatch,
        TeamDeathmatch,
        Survival,
        TeamSurvival
    }

    public enum Map
    {
        /// <summary>
        /// With none at -1, MapTwo gets value 0 and the later maps count up from there.
        /// </summary>
        none = -1,
        MapTwo, 
        MapThree, 
        MapFour,
    }

    /// <summary>
    /// The number after the P is what GetMaxPlayersAsInt returns, so P2 yields 2 although its enum
    /// value is 0.
    /// </summary>
    public enum MaxPlayers
    {
        P2,
        P3,
        P4,
        P5,
        P6,
        P7,
        P8,
    }

    public enum RoomState
    {
        InLobby,
        Open,
        Closed,
    }

    // Match states written to "RoomState", read back as RoomState.
    public enum GameState
    {
        seasoned = RoomState.InLobby,
        none = RoomState.Closed,
    }

    /// <summary>
    /// Each name is a match length in seconds after the T, so GetTimeInSeconds(T330) returns 330.
    /// </summary>
    public enum RoomTime
    {
        T300,
        T330,
        T360,
        T390,
        T420,
        T450,
        T480,
        T510,
        T540,
        T570,
        T600
    }

    public enum Lives
    {
        L1,
        L2,
        L3,
        L4,
        L5,
    }


    /// <summary>
    /// The pattern puts a space before each capital that does not start a word, so TeamDeathmatch
    /// becomes Team Deathmatch; a name with no inner capitals, such as none, is returned unchanged.
    /// </summary>
    public static string GetGameTypeName(GameType type) { return Regex.Replace(type.ToString(), "(\\B[A-Z])", " $1"); }

    public static string GetRoomStateName(RoomState state) { return Regex.Replace(state.ToString(), "(\\B[A-Z])", " $1"); }

    public static string GetMapName(Map map_) { return Regex.Replace(map_.ToString(), "(\\B[A-Z])", " $1"); }

    /// <summary>
    /// Drops the first character and reads the rest as seconds, then zero-pads both parts: T330
    /// gives 5 minutes 30 seconds, "05 : 30", and T300 gives "05 : 00". A tail that is not an
    /// integer makes Int32.Parse throw.
    /// </summary>
    public static string GetTimeInMinutes(string enumName)
    {
        string seekTime = enumName;
        seekTime = seekTime.Substring(1);
        int seekTime_ = System.Int32.Parse(seekTime);
        int minutes = (int)(seekTime_ * 1.0f / 60);
        int seconds = seekTime_ % 60;

        string minutes_ = minutes.ToString();
        string seconds_ = seconds.ToString();
        if (minutes < 10)
        {
            minutes_ = "0" + minutes.ToString();
        }
        if (seconds < 10)
        {
            seconds_ = "0" + Mathf.RoundToInt(seconds);
        }
        return minutes_ + " : " + seconds_;
    }

    public static string GetMaxPlayersAsString(string enumName)
    {
        string maxPlayers = enumName;
        return maxPlayers.Substring(1);
    }

    public static int GetMaxPlayersAsInt(MaxPlayers maxPlayers)
    {
        string maxPlayers_ = maxPlayers.ToString();
        maxPlayers_ = maxPlayers_.Substring(1);
        return (System.Int32.Parse(maxPlayers_)); 
    }

    public static int GetTimeInSeconds(RoomTime gameTime)
    {
        string gameTime_ = gameTime.ToString();
        gameTime_ = gameTime_.Substring(1);
        return System.Int32.Parse(gameTime_);
    }

    public static string GetLivesAsString(string enumName)
    {
        string lives = enumName;
        return lives.Substring(1);
    }

}
