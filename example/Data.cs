// The host's part: loads the game's data tables (src/Resources/*.json) into its ScriptableObjects.
using System;
using System.IO;
using UnityEngine;

public static class Data
{
    public static T Load<T>(string name) where T : ScriptableObject, new()
    {
        T table = ScriptableObject.CreateInstance<T>();
        table.name = name;
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", name + ".json")), table);
        return table;
    }
}
