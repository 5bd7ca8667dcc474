// Stand-in for the ZPlayerPrefs store asset script (a drop-in encrypted PlayerPrefs): a plain
// replacement that keeps its values through PlayerPrefs without any encryption.
using UnityEngine;

public static class ZPlayerPrefs
{
    public static void Initialize(string password, string salt) { }

    public static int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }

    // The flag asks for the stored (encrypted) form; values are stored plain here, so it reads the same.
    public static int GetInt(string key, int defaultValue, bool isDecrypt) { return PlayerPrefs.GetInt(key, defaultValue); }

    public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }

    public static void Save() { PlayerPrefs.Save(); }
}
