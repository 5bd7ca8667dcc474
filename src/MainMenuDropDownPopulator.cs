/*
 * Fills the main menu's room option dropdowns when the scene starts. Each list is built from a
 * GameRoom enum, ordered by underlying value, and turned into display text by GameRoom or
 * levelsData helpers. The text is appended with AddOptions, after any options already on the
 * control, so a dropdown index maps to an enum position only through that order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuDropDownPopulator : MonoBehaviour
{
    public LevelsData_SO levelsData;
    public Dropdown gameTypeDropDown;
    public Dropdown MapDropDown;
    public Dropdown MaxPlayersDropDown;
    public Dropdown TimeDropDown;
    public Dropdown LivesDropDown;

    private void Start()
    {
        PopulateGameTypeDropdown();
        PopulateMaxPlayersDropdown();
        PopulateLivesDropdown();
        PopulateMapDropdown();
        PopulateTimeDropdown();
    }

    private void PopulateGameTypeDropdown()
    {
        // GetValues returns the values sorted by their underlying numbers, and each one gets its
        // display name from GetGameTypeName.
        GameRoom.GameType[] gameTypes = (GameRoom.GameType[])System.Enum.GetValues(typeof(GameRoom.GameType));
        List<string> gameTypesStringList = new List<string>();


        foreach(GameRoom.GameType gameType in gameTypes)
        {
            gameTypesStringList.Add(GameRoom.GetGameTypeName(gameType));
        }


        gameTypeDropDown.AddOptions(gameTypesStringList);
    }

    private void PopulateMapDropdown()
    {
        GameRoom.Map[] maps = (GameRoom.Map[])System.Enum.GetValues(typeof(GameRoom.Map));
        List<string> mapTypesStringList = new List<string>();


        foreach (GameRoom.Map mapType in maps)
        {
            // none is never offered. Map option positions therefore shift by one relative to the
            // enum wherever none sorts before real maps.
            if (mapType == GameRoom.Map.none) continue;
            mapTypesStringList.Add(levelsData.GetMapName(mapType));
        }


        MapDropDown.AddOptions(mapTypesStringList);
    }


    private void PopulateTimeDropdown()
    {
        // Enum names, not values, go to GetTimeInMinutes. The array is overwritten in place with
        // the returned text before being copied into a list.
        string[] timeOptionsNamesArray = System.Enum.GetNames(typeof(GameRoom.RoomTime));
        for (int i =0; i<timeOptionsNamesArray.Length; i++)
        {
            timeOptionsNamesArray[i] = GameRoom.GetTimeInMinutes(timeOptionsNamesArray[i]);
        }


        List<string> timeOptionsNameList = new List<string>(timeOptionsNamesArray);
        TimeDropDown.AddOptions(timeOptionsNameList);
    }

    private void PopulateLivesDropdown()
    {
        // Same name-to-text pattern as the time list, using GetLivesAsString.
        string[] LivesOptionsNamesArray = System.Enum.GetNames(typeof(GameRoom.Lives));
        for (int i = 0; i < LivesOptionsNamesArray.Length; i++)
        {
            LivesOptionsNamesArray[i] = GameRoom.GetLivesAsString(LivesOptionsNamesArray[i]);
        }

        List<string> LivesOptionsNameList = new List<string>(LivesOptionsNamesArray);
        LivesDropDown.AddOptions(LivesOptionsNameList);
    }


    private void PopulateMaxPlayersDropdown()
    {
        // Same pattern again, with GetMaxPlayersAsString turning each name into the shown text.
        string[] MaxPlayersOptionsNamesArray = System.Enum.GetNames(typeof(GameRoom.MaxPlayers));
        for (int i = 0; i < MaxPlayersOptionsNamesArray.Length; i++)
        {
            MaxPlayersOptionsNamesArray[i] = GameRoom.GetMaxPlayersAsString(MaxPlayersOptionsNamesArray[i]);
        }

        List<string> MaxPlayersOptionsNameList = new List<string>(MaxPlayersOptionsNamesArray);
        MaxPlayersDropDown.AddOptions(MaxPlayersOptionsNameList);
    }


}
