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

    // Creates a room through the menu, starts its match and waits in the map for the local player.
    public static CharacterNetworkManager Match(GameRoom.GameType type = GameRoom.GameType.OpenDeathmatch, int map = 0,
        Action inLobby = null)
    {
        Menu();
        Click("_CreateMenu_Button");
        UnityEngine.Object.FindObjectOfType<MainMenuEvents>().roomNameInput.text = "Match";
        Click("_CreateRoom_Button");
        EngineHost.Step(2);
        MainMenuDropDownPopulator dropdowns = MenuScene.Main.GetComponent<MainMenuDropDownPopulator>();
        dropdowns.gameTypeDropDown.value = (int)type;
        dropdowns.MapDropDown.value = map;
        EngineHost.Step(2);
        inLobby?.Invoke();
        Click("_StartMatch");
        OkWindow ok = UnityEngine.Object.FindObjectOfType<MainMenuEvents>().okWindow;
        if (ok.gameObject.activeSelf) Pointer.Click(ok.button_2.gameObject);
        string scene = GameRoom.GetMapName((GameRoom.Map)map);
        if (!EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == scene, 5f)) throw new Exception("no map: " + Errors());
        if (!EngineHost.RunUntil(() => LocalPlayer() != null, 16f)) throw new Exception("no player: " + Errors());
        EngineHost.Step(2);
        return LocalPlayer();
    }

    public static CharacterNetworkManager LocalPlayer()
    {
        foreach (CharacterNetworkManager c in UnityEngine.Object.FindObjectsOfType<CharacterNetworkManager>())
            if (c.photonView.IsMine) return c;
        return null;
    }
}
