using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The menu's own jobs, through the "MainMenu" scene as the host builds it.
public class MenuScreensTests
{
    static ScreensHandler Screens { get { return MenuScene.Main.GetComponent<ScreensHandler>(); } }

    static GameObject Shown()
    {
        return Screens.MenuScreensHolder.Cast<Transform>().Single(t => t.gameObject.activeSelf).gameObject;
    }

    [Fact]
    public void M5_MenuScreens()
    {
        World.Menu();
        Assert.Same(Screens.CreateJoinScreen, Shown());
        World.Click("_CreateMenu_Button");
        Assert.Same(Screens.CreateRoomScreen, Shown());
        World.Click("_SelectRoomBack_Button");
        World.Click("_PlayerInfo_Button");
        Assert.Same(Screens.PlayerInfoScreen, Shown());
        Transform cam = World.Find<MainMenuCamera>().transform;
        EngineHost.RunFor(3f);
        Assert.True(Vector3.Distance(cam.position, World.Find<MainMenuCamera>().PlayerOnRight.position) < 0.05f);
        World.Click("_CustomizeCharacter_Button");
        Assert.True(World.Find<MenuCameraController>().Follow);
        Vector3 toCharacter = (World.Find<MenuCameraController>().target.position - cam.position).normalized;
        Assert.True(Vector3.Dot(cam.forward, toCharacter) > 0.999f);
        World.Click("_CustomizeCharacterDone_Button");
        Assert.False(World.Find<MenuCameraController>().Follow);
        World.Click("_PlayerInfoBack_Button");
        World.Click("_Settings_Button");
        Assert.Same(Screens.SettingsScreen, Shown());
        World.Click("_CustomizeControlsButton");
        Assert.Same(Screens.CustomizeControlsScreen, Shown());
        World.Click("_DoneButton");
        World.Click("_SelectRoomBack_Button:SettingsScreen");
        World.Click("_OfflineMode_Button");
        Assert.Same(Screens.OfflineModeScreen, Shown());
        World.Click("_SelectRoomBack_Button:OfflineModeScreen");

        OkWindow ok = MenuScene.Main.GetComponent<MainMenuEvents>().okWindow;
        World.Click("_Credits_Buttton");
        Assert.Equal("Music by Eric Matyas\n\nwww.soundimage.org", ok.msgText.text);
        World.Click("_Ok_Button");
        Assert.False(ok.gameObject.activeSelf);

        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step();
        Assert.Equal("Do you want to exit the game ?", ok.msgText.text);
        Pointer.Click(ok.button_1.gameObject);
        Assert.False(ok.gameObject.activeSelf);
        Assert.False(EngineHost.QuitRequested);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step();
        Pointer.Click(ok.button_2.gameObject);
        Assert.True(EngineHost.QuitRequested);
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void M5_EscapeOnlyOnCreateJoin()
    {
        World.Menu();
        World.Click("_CreateMenu_Button");
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step();
        Assert.False(MenuScene.Main.GetComponent<MainMenuEvents>().okWindow.gameObject.activeSelf);
    }

    [Fact]
    public void M5_RefreshKeyNotWhileTyping()
    {
        World.Menu();
        World.Click("_CreateMenu_Button");
        InputField roomName = MenuScene.Main.GetComponent<MainMenuEvents>().roomNameInput;
        roomName.ActivateInputField();
        EngineHost.PressKey(KeyCode.R);
        EngineHost.Step();
        Assert.True(Photon.Pun.PhotonNetwork.InLobby);
        roomName.Type("Room");
        EngineHost.PressKey(KeyCode.R);
        EngineHost.Step();
        Assert.False(Photon.Pun.PhotonNetwork.InLobby);
    }

    [Fact]
    public void M15_CustomiseCharacter()
    {
        World.Fresh();
        World.Returning();
        PlayerPrefs.SetInt("head", 5);
        PlayerPrefs.SetInt("color", 4);
        World.LoadMenu();
        World.Click("_PlayerInfo_Button");
        World.Click("_CustomizeCharacter_Button");
        World.Click("_NextHead");
        Assert.Equal(0, PlayerPrefs.GetInt("head", -1));
        World.Click("_PrevHead");
        Assert.Equal(5, PlayerPrefs.GetInt("head", -1));
        World.Click("_PrevBody");
        Assert.Equal(4, PlayerPrefs.GetInt("body", -1));
        World.Click("_NextColor");
        World.Click("_NextColor");
        Assert.Equal(6, PlayerPrefs.GetInt("color", -1));
        World.Click("_NextColor");
        Assert.Equal(0, PlayerPrefs.GetInt("color", -1));
        World.Click("_PrevColor");
        Assert.Equal(6, PlayerPrefs.GetInt("color", -1));

        CharacterAttributesManager shown = MenuScene.Character.GetComponent<CharacterAttributesManager>();
        CharacterProperties_SO table = shown.characterProperties_SO;
        SkinnedMeshRenderer skin = Enumerable.Range(1, shown.skinTransform.childCount - 1)
            .Select(i => shown.skinTransform.GetChild(i).GetComponent<SkinnedMeshRenderer>()).First(r => r != null);
        Assert.Same(table.skinColors[6], skin.material);
        World.Click("_CustomizeCharacterDone_Button");
        ExitGames.Client.Photon.Hashtable props = Photon.Pun.PhotonNetwork.LocalPlayer.CustomProperties;
        Assert.Equal(5, props["head"]);
        Assert.Equal(4, props["body"]);
        Assert.Equal(6, props["color"]);
        Assert.Equal(0, props["exp"]);
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void M16_PlayerInfo()
    {
        World.Fresh();
        World.Returning();
        ProgressionInfo_SO progression = Data.Load<ProgressionInfo_SO>("ProgressInfoData");
        int exp = progression.GetReqExpForLevel(1) + 7;
        PlayerPrefs.SetInt("currExp", exp);
        PlayerPrefs.SetInt("totalKills", 12);
        PlayerPrefs.SetInt("totalDeaths", 3);
        PlayerPrefs.SetInt("totalPlayed", 4);
        PlayerPrefs.SetInt("totalWon", 1);
        World.LoadMenu();
        World.Click("_PlayerInfo_Button");
        PlayerInfoScreenFiller info = World.Find<PlayerInfoScreenFiller>();
        Assert.Equal("Level 1, Recruit", info.levelAndRankName.text);
        Assert.Equal("exp : 7 / " + progression.GetReqExpForLevel(2), info.currentExpVsTotalExp.text);
        Assert.Equal(7f / progression.GetReqExpForLevel(2), info.expBarFiller.fillAmount, 4);
        Assert.Equal(new[] { "12", "3", "4", "1" }, new[] { info.kills.text, info.deaths.text, info.matchesPlayed.text, info.nailedIt.text });
    }

    [Fact]
    public void M17_Settings()
    {
        World.Fresh();
        World.Returning();
        PlayerPrefs.SetString("settingsStr", JsonUtility.ToJson(new GameSettings { sensitivity = 3, fpsIndex = 1, TargetFps = 48, ShowFPS = true }));
        World.LoadMenu();
        SettingsManager settings = World.Find<SettingsManager>();
        Assert.Equal(3f, settings.sensitivitySlider.value);
        Assert.Equal(1, settings.fpsDropdown.value);
        Assert.True(settings.toggle_ShowFPS.isOn);
        Assert.Equal(48, Application.targetFrameRate);
        Assert.Equal(3f, CameraController.senstivity);
        Assert.True(FPSDisplay.instance.fpsText.gameObject.activeSelf);

        World.Click("_Settings_Button");
        settings.sensitivitySlider.value = 9f;
        settings.musicSlider.value = 2f;
        settings.fpsDropdown.value = 0;
        settings.toggle_ShowFPS.isOn = false;
        settings.toggle_OnlinePlayerCount.isOn = true;
        World.Click("_SaveCurrentSettings");
        GameSettings saved = JsonUtility.FromJson<GameSettings>(PlayerPrefs.GetString("settingsStr", ""));
        Assert.Equal(9f, saved.sensitivity);
        Assert.Equal(45, saved.TargetFps);
        Assert.Equal(45, Application.targetFrameRate);
        Assert.Equal(9f, CameraController.senstivity);
        Assert.Equal(2f, World.Find<BgMusicManager>().GetComponent<AudioSource>().volume);
        Assert.False(FPSDisplay.instance.fpsText.gameObject.activeSelf);
        EngineHost.Step();
        MainMenuEvents events = World.Find<MainMenuEvents>();
        Assert.True(events.onlinePlayerCount.gameObject.activeSelf);
        Assert.EndsWith(" Players are Online", events.onlinePlayerCount.text);

        World.Click("_OnClick_GraphicsPageButton");
        Assert.True(settings.settingsPagesHandler.GraphicsPage.Page_GO.activeSelf);
        Assert.False(settings.settingsPagesHandler.GeneralPage.Page_GO.activeSelf);
        World.Click("_OnClick_OthersPageButton");
        OkWindow ok = settings.okWindow;
        settings.toggle_ShowAds.isOn = false;
        Assert.True(ok.gameObject.activeSelf);
        Pointer.Click(ok.button_2.gameObject);
        Assert.True(settings.toggle_ShowAds.isOn);
        Assert.True(SettingsManager.currentSettings.ShowAds);
        settings.toggle_ShowAds.isOn = false;
        Pointer.Click(ok.button_1.gameObject);
        Assert.False(SettingsManager.currentSettings.ShowAds);
        Assert.Equal("", World.Errors());
    }

    [Fact]
    public void M17_AdsToggleHiddenWhenAdsSettingIsOff()
    {
        World.Fresh();
        World.Returning();
        PlayerPrefs.SetInt("adsSetting", 0);
        World.LoadMenu();
        Assert.False(World.Find<SettingsManager>().toggle_ShowAds.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void M18_ControlsLayout()
    {
        World.Menu();
        World.Click("_Settings_Button");
        World.Click("_CustomizeControlsButton");
        MapperButton control = World.Find<MapperButton>();
        Pointer.Down(control.gameObject);
        EngineHost.SetMousePosition(new Vector3(300f, 120f, 0f));
        EngineHost.Step();
        Pointer.Up(control.gameObject);
        for (int i = 0; i < 15; i++) World.Click("_PlusButton");
        Assert.Equal(2f, control.transform.localScale.x, 3);
        World.Click("_DoneButton");
        Assert.True(MenuScene.Main.GetComponent<ScreensHandler>().SettingsScreen.activeSelf);
        string name = control.name;

        World.LoadMenu();
        World.Click("_Settings_Button");
        World.Click("_CustomizeControlsButton");
        MapperButton reloaded = Object.FindObjectsOfType<MapperButton>().Single(b => b.name == name);
        Assert.Equal(2f, reloaded.transform.localScale.x, 3);
        Assert.Equal(new Vector2(300f, 120f), reloaded.GetComponent<RectTransform>().anchoredPosition);

        Pointer.Click(reloaded.gameObject);
        for (int i = 0; i < 25; i++) World.Click("_MinusButton");
        Assert.Equal(0.2f, reloaded.transform.localScale.x, 3);
        World.Click("_ResetButton");
        Assert.Equal("null", PlayerPrefs.GetString("controlsLayout", "null"));
        EngineHost.RunFor(1.5f);
        World.Click("_Settings_Button");
        World.Click("_CustomizeControlsButton");
        Assert.Equal(1f, Object.FindObjectsOfType<MapperButton>().Single(b => b.name == name).transform.localScale.x, 3);
    }

    [Fact]
    public void M25_MusicFadesWhenAMapStartsLoading()
    {
        World.Menu();
        AudioSource music = World.Find<BgMusicManager>().GetComponent<AudioSource>();
        float before = music.volume;
        World.Find<MainMenuOverlayManager>().LoadGameScene(GameRoom.Map.MapThree);
        EngineHost.RunFor(0.5f);
        Assert.True(music.volume < before * 0.5f);
        Assert.True(World.Find<MainMenuOverlayManager>().loadingScreenImage.gameObject.activeSelf);
    }
}
