/*
 * Asset table giving each map its display name, icon and loading screen sprite, looked up by map
 * value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

[System.Serializable]
public class MapData
{
    public GameRoom.Map map;
    public string mapName = "unknown";
    public Sprite mapIcon;
    public Sprite LoadingScreen;
}

[CreateAssetMenuAttribute(fileName = "LevelsData", menuName = "LevelsData_scriptableObject", order = 1)]
public class LevelsData_SO : ScriptableObject
{
    public List<MapData> LevelsInfo;

    /// <summary>
    /// Each getter takes the first entry for the map. With no entry, Find returns null and reading
    /// the field throws.
    /// </summary>
    public string GetMapName(GameRoom.Map map)
    {
        return LevelsInfo.Find(x => x.map == map).mapName;
    }

    public Sprite GetMapIcon(GameRoom.Map map)
    {
        return LevelsInfo.Find(x => x.map == map).mapIcon;
    }

    public Sprite GetMapLoadingScreen(GameRoom.Map map)
    {
        return LevelsInfo.Find(x => x.map == map).LoadingScreen;
    }
}
