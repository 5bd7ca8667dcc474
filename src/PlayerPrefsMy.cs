/*
 * Stores booleans in PlayerPrefs as 1 or 0; a missing key reads as -1 and returns the default.
 */
using UnityEngine;

public class PlayerPrefsMy
{
    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, (value) ? 1 : 0);
    }

    public static bool GetBool(string key, bool defaultVal)
    {
        int value = PlayerPrefs.GetInt(key, -1);
        if (value == -1) return defaultVal;
        else return (value == 1) ? true : false;
    }
}
