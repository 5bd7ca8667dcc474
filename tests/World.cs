using System;
using System.IO;
using Photon.Pun;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

// Starts each test from a fresh engine, network server and PlayerPrefs folder, with the scenes the
// host registers; the menu is built without VersionManager, whose re-upload check quits the game.
public static class World
{
    public static void Fresh()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        EngineHost.Reset();
        CnControls.CnInputManager.Reset();
        Host.Setup();
        EngineHost.RegisterScene("MainMenu", () => MenuScene.Build(false));
        InfoContainer.backToMenuReason = InfoContainer.BackToMenuReason.none;
        FirstLaunchEvents.initialEventsSet = false;
        VersionManager.ShowedServerProblems = false;
        TeamManager.teamsEnabled = false;
    }

    // A later launch of the same version, with a character already made.
    public static void Returning()
    {
        PlayerPrefs.SetInt("FirstLaunch", 1);
        PlayerPrefs.SetInt("UID", 1234);
        PlayerPrefs.SetString("thisVersion", Application.version);
        PlayerPrefs.SetInt("madeCharacter", 1);
        PlayerPrefs.SetString("PlayerName", "Me");
    }

    public static void Menu()
    {
        Fresh();
        Returning();
        LoadMenu();
    }

    public static void LoadMenu()
    {
        SceneManager.LoadScene("MainMenu");
        EngineHost.Step(5);
    }

    public static void Click(string handler)
    {
        Pointer.Click(MenuScene.Buttons[handler].gameObject);
        EngineHost.Step();
    }

    public static bool Logged(string text) { return EngineHost.Log.Exists(l => l.Contains(text)); }

    public static string Errors() { return string.Join("\n", EngineHost.Log.FindAll(l => l.StartsWith("Exception") || l.StartsWith("Error"))); }

    public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
}
