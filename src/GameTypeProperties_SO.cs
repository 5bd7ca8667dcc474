/*
 * Asset table of per-game-type flags (open, lives, teams), looked up by game type.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameTypeProperties
{
    public GameRoom.GameType gameType;
    public bool isOpenGameType;
    public bool hasLives;
    public bool hasTeams;
}

[CreateAssetMenuAttribute(fileName = "GameTypeData", menuName = "GameTypes_scriptableObject", order = 1)]
public class GameTypeProperties_SO : ScriptableObject
{
    public List<GameTypeProperties> gameTypeDefiners;
    
    /// <summary>
    /// Returns the first matching entry, or null when no entry lists that game type, so callers
    /// must handle a missing type.
    /// </summary>
    public GameTypeProperties GetGameTypeProperties(GameRoom.GameType gameType)
    {
        return gameTypeDefiners.Find(x => x.gameType == gameType);
    }
}
