// The host's part: builds the "MainMenu" scene from the game's own components. Only the objects,
// children, components and references the menu code looks up, wired as the editor would wire them
// (buttons, dropdowns, toggles, sliders and input fields to the game's handlers); blank art.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static class MenuScene
{
    // What tests reach that the game's components do not expose. Refilled by every build.
    // Buttons: key = the handler the button is wired to (e.g. "_CreateMenu_Button", "_NextHead");
    // a handler wired on more than one button gets "handler:ScreenName" for the later ones.
    public static readonly Dictionary<string, Button> Buttons = new Dictionary<string, Button>();
    public static GameObject Main;             // MainMenuConnect, MainMenuEvents, ScreensHandler, ... share it
    public static GameObject Canvas;
    public static GameObject Character;        // the menu character (CharacterAttributesManager)
    public static InputField EnterNameInput;   // Enter-your-name field; its text shows in MainMenuEvents.EnterYourNameTxt
    public static WhatsNewWindow WhatsNew;     // built with or without VersionManager

    public const int LobbySlots = 7;           // other players' avatar spots and name buttons (max 8 players - me)

    public static void Build() { Build(true); }

    // withVersionManager false leaves VersionManager out: its re-upload check quits the game on Awake.
    public static void Build(bool withVersionManager)
    {
        Buttons.Clear();
        LevelsData_SO levels = MatchTables.Levels;
        GameTypeProperties_SO gameTypes = MatchTables.GameTypes;
        ProgressionInfo_SO progression = ProgressTable();
        CharacterProperties_SO characterTable = MatchTables.Characters;

        // ---- camera and its poses (MainMenuCamera eases to them, MenuCameraController follows) ----
        var camGo = new GameObject("MenuCamera");
        camGo.tag = "MainCamera";
        camGo.AddComponent<Camera>();
        MainMenuCamera menuCamera = camGo.AddComponent<MainMenuCamera>();
        MenuCameraController cameraController = camGo.AddComponent<MenuCameraController>();
        var poses = new GameObject("CameraPoses").transform;
        Vector3 look = new Vector3(0f, 1.2f, 0f);
        menuCamera.FocusTargetTransform = camGo.transform;
        menuCamera.NormalPose = Pose(poses, "NormalPose", new Vector3(0f, 1.8f, -6f), look);
        menuCamera.PlayerFocusedPose = Pose(poses, "PlayerFocusedPose", new Vector3(0f, 1.5f, -2.5f), look);
        menuCamera.ManagePlayersPose = Pose(poses, "ManagePlayersPose", new Vector3(0f, 4f, -9f), new Vector3(0f, 0.5f, 2f));
        menuCamera.AdminLobbyMode = Pose(poses, "AdminLobbyModePose", new Vector3(2.5f, 2.2f, -7f), new Vector3(1f, 1f, 1f));
        menuCamera.PlayerOnRight = Pose(poses, "PlayerOnRightPose", new Vector3(-1.5f, 1.5f, -4f), new Vector3(-1.5f, 1.2f, 0f));
        camGo.transform.position = menuCamera.NormalPose.position;
        camGo.transform.rotation = menuCamera.NormalPose.rotation;

        // ---- the menu character, its floor name tag and rank image ----
        Character = new GameObject("MenuCharacter");
        CharacterAttributesManager attributes = Character.AddComponent<CharacterAttributesManager>();
        attributes.characterProperties_SO = characterTable;
        attributes.skinTransform = AddSkin(Character.transform, characterTable);
        var lookTarget = new GameObject("LookTarget").transform;
        lookTarget.SetParent(Character.transform, false);
        lookTarget.localPosition = new Vector3(0f, 1.2f, 0f);
        cameraController.target = lookTarget;
        GameObject floorCanvas = MapKit.UI("FloorCanvas", Character.transform);
        floorCanvas.AddComponent<UnityEngine.Canvas>();
        TextMeshProUGUI floorName = MapKit.UI("PlayerName", floorCanvas.transform).AddComponent<TextMeshProUGUI>();
        Image floorRank = MapKit.Img(floorCanvas.transform, "RankImage");

        var selectionGo = new GameObject("CharacterSelectionManager");
        CharacterSelectionManager selection = selectionGo.AddComponent<CharacterSelectionManager>();
        selection.characterProperties_SO = characterTable;
        selection.characterAttributesManager = attributes;

        // ---- lobby stage: floor, landing trigger, avatar spots ----
        var stage = new GameObject("LobbyStage").transform;
        var floor = new GameObject("Floor");
        floor.transform.SetParent(stage, false);
        floor.transform.localPosition = new Vector3(0f, -0.5f, 2f);
        floor.AddComponent<BoxCollider>().size = new Vector3(40f, 1f, 12f);
        var landing = new GameObject("LandingZone");
        landing.transform.SetParent(stage, false);
        landing.transform.localPosition = new Vector3(0f, 0.25f, 2f);
        BoxCollider landingBox = landing.AddComponent<BoxCollider>();
        landingBox.size = new Vector3(40f, 0.5f, 12f);
        landingBox.isTrigger = true;

        var lobbyGo = new GameObject("LobbyPlayers");   // PlayerListPopulator takes the spawner with GetComponent
        PlayerListPopulator playerList = lobbyGo.AddComponent<PlayerListPopulator>();
        RoomLobbyPlayerSpawner spawner = lobbyGo.AddComponent<RoomLobbyPlayerSpawner>();
        spawner.progressionData = progression;
        spawner.dropHeight = 5f;
        spawner.dropvelocity = 5f;
        spawner.myPlayerLocation = Spot(stage, "MySpot", Vector3.zero);
        spawner.playerAvatarPositions = new PlayerAvatarPosition[LobbySlots];
        for (int i = 0; i < LobbySlots; i++)
        {
            float x = (i / 2 + 1) * 1.6f * (i % 2 == 0 ? 1f : -1f);
            spawner.playerAvatarPositions[i] = new PlayerAvatarPosition { location = Spot(stage, "Spot" + i, new Vector3(x, 0f, 1.5f)) };
        }
        spawner.playerAvatarPrefab = AvatarPrefab(characterTable);

        // ---- always-on managers ----
        var musicGo = new GameObject("BgMusic");
        AudioSource music = musicGo.AddComponent<AudioSource>();
        music.clip = new AudioClip { name = "MenuMusic" };
        music.loop = true;
        music.Play();
        musicGo.AddComponent<BgMusicManager>();

        var settingsGo = new GameObject("SettingsManager");
        SettingsManager settings = settingsGo.AddComponent<SettingsManager>();
        new GameObject("MainMenuAdManager").AddComponent<MainMenuAdManager>();   // after SettingsManager: its Start reads the settings
        new GameObject("MonetizationManager").AddComponent<MonetizationManager>(); // own root: it keeps itself with DontDestroyOnLoad

        var roomListGo = new GameObject("RoomListPopulator");
        RoomListPopulator roomList = roomListGo.AddComponent<RoomListPopulator>();
        roomList.roomButtonPrefab = RoomButtonPrefab(levels);

        // ---- the menu object (component order = Awake order) ----
        Main = new GameObject("MainMenu");
        MainMenuConnect connect = Main.AddComponent<MainMenuConnect>();
        MainMenuEvents events = Main.AddComponent<MainMenuEvents>();
        ControlsMapper mapper = Main.AddComponent<ControlsMapper>();   // before ScreensHandler: its Awake applies the layout while the controls screen is still active
        ScreensHandler screens = Main.AddComponent<ScreensHandler>();
        MainMenuOverlayManager overlays = Main.AddComponent<MainMenuOverlayManager>();
        MainMenuDropDownPopulator dropdowns = Main.AddComponent<MainMenuDropDownPopulator>();
        FirstLaunchEvents firstLaunch = Main.AddComponent<FirstLaunchEvents>();
        VersionManager version = withVersionManager ? Main.AddComponent<VersionManager>() : null;
        TutorialLauncher tutorial = Main.AddComponent<TutorialLauncher>();
        events.levelsData = levels;
        events.GameTypeData = gameTypes;
        events.progressionData = progression;
        events.floorPlayerName = floorName;
        events.floorPlayerRankImg = floorRank;
        overlays.levelsData = levels;
        dropdowns.levelsData = levels;
        firstLaunch.color_TeamBlue = InfoContainer.color_TeamBlue;
        firstLaunch.color_TeamRed = InfoContainer.color_TeamRed;
        firstLaunch.color_BadRed = InfoContainer.color_BadRed;
        firstLaunch.color_GoodGreen = InfoContainer.color_GoodGreen;
        firstLaunch.color_NeutralWhite = InfoContainer.color_NeutralWhite;

        var tipsGo = new GameObject("TipsManager");
        TipsManager tips = tipsGo.AddComponent<TipsManager>();
        tips.url = new System.Uri(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources", "Tips.txt")).AbsoluteUri;

        // ---- the canvas ----
        Canvas = MapKit.UI("Canvas", null);
        Canvas.AddComponent<UnityEngine.Canvas>();
        Transform holder = MapKit.UI("MenuScreens", Canvas.transform).transform;
        screens.MenuScreensHolder = holder;

        // Create / join
        GameObject createJoin = MakeScreen(holder, "CreateJoinScreen");
        screens.CreateJoinScreen = createJoin;
        foreach (string h in new[] { "_CreateMenu_Button", "_JoinMenu_Button", "_QuickPlay_Button", "_PlayerInfo_Button", "_Settings_Button", "_OfflineMode_Button", "_Credits_Buttton" })
        {
            Button b = MakeButton(createJoin.transform, h.Trim('_'), events, h);
            b.gameObject.AddComponent<Animator>();
            b.gameObject.AddComponent<ButtonAnimationManager>().delay = 0.5f;
            b.gameObject.AddComponent<UIaudioAssigner>();
        }
        events.playerNameIpf = MakeInput(createJoin.transform, "PlayerNameInput", events, "OnEnterPlayerName_InputField");

        // Create room
        GameObject createRoom = MakeScreen(holder, "CreateRoomScreen");
        screens.CreateRoomScreen = createRoom;
        events.roomNameInput = events.roomNameIpf = MakeInput(createRoom.transform, "RoomNameInput", events, "OnEnterRoomName_InputField");
        MakeButton(createRoom.transform, "CreateRoom", events, "_CreateRoom_Button");
        MakeButton(createRoom.transform, "Back", events, "_SelectRoomBack_Button");

        // Select room
        GameObject selectRoom = MakeScreen(holder, "SelectRoomScreen");
        screens.SelectRoomScreen = selectRoom;
        roomList.listHolder = MapKit.UI("RoomList", MapKit.UI("ScrollView", selectRoom.transform).transform).transform;
        MakeButton(selectRoom.transform, "QuickPlay", events, "_QuickPlay_Button");
        MakeButton(selectRoom.transform, "Refresh", events, "_Reconnect_Button");
        MakeButton(selectRoom.transform, "Back", events, "_SelectRoomBack_Button");

        // Room lobby
        GameObject lobby = MakeScreen(holder, "RoomLobbyScreen");
        screens.RoomLobbyScreen = lobby;
        events.roomNameTxt = MapKit.Label(lobby.transform, "RoomName", "");
        events.mapImage = MapKit.Img(lobby.transform, "MapImage");
        GameObject admin = MapKit.UI("AdminUI", lobby.transform);
        events.AdminUI = admin;
        dropdowns.gameTypeDropDown = Drop(admin.transform, "GameTypeDropdown", events, "_OnSelectGameType");
        dropdowns.MapDropDown = Drop(admin.transform, "MapDropdown", events, "_OnSelectMap");
        dropdowns.MaxPlayersDropDown = Drop(admin.transform, "MaxPlayersDropdown", events, "_OnSelectMaxPlayers");
        dropdowns.TimeDropDown = Drop(admin.transform, "TimeDropdown", events, "_OnSelectTime");
        dropdowns.LivesDropDown = Drop(admin.transform, "LivesDropdown", events, "_OnSelectLives");
        MakeButton(admin.transform, "StartMatch", events, "_StartMatch");
        GameObject slave = MapKit.UI("SlaveUI", lobby.transform);
        events.SlaveUI = slave;
        events.gameTypeText = Info(slave.transform, "GameType");
        events.mapText = Info(slave.transform, "Map");
        events.MaxPlayersText = Info(slave.transform, "MaxPlayers");
        events.timeText = Info(slave.transform, "Time");     // its parent is shown for timed types
        events.livesText = Info(slave.transform, "Lives");   // its parent is shown for types with lives
        events.ChangeTeamButton = MakeButton(lobby.transform, "ChangeTeam", events, "_ChangeTeam_Button").gameObject;
        MakeButton(lobby.transform, "LeaveLobby", events, "_LeaveLobby");
        playerList.listHolder = MapKit.UI("PlayerList", lobby.transform).transform;
        playerList.PlayerListEntryPrefab = PlayerEntryPrefab();
        Transform nameButtons = MapKit.UI("PlayerNameButtons", lobby.transform).transform;
        spawner.playerNameButtonHolder = nameButtons;
        for (int i = 0; i < LobbySlots; i++)
        {
            GameObject nb = MapKit.UI("PlayerNameButton" + i, nameButtons);
            nb.AddComponent<Image>();
            nb.AddComponent<Button>();                                   // the spawner adds its listener
            MapKit.UI("Name", nb.transform).AddComponent<TextMeshProUGUI>();    // child 0
            MapKit.Img(nb.transform, "RankIcon");                              // child 1
            nb.SetActive(false);
        }
        GameObject optionsGo = MapKit.UI("ManagerPlayerOptionsWindow", lobby.transform);
        ManagerPlayerOptionsWindow options = optionsGo.AddComponent<ManagerPlayerOptionsWindow>();
        options.roomLobbyPlayerSpawner = spawner;
        spawner.managerPlayerOptionsWindow = options;
        GameObject optionsWindow = MapKit.UI("Window", optionsGo.transform);   // child 0
        optionsWindow.AddComponent<Image>();
        MakeButton(optionsWindow.transform, "Kick", options, "_KickPlayer_Button");
        MakeButton(optionsWindow.transform, "Close", options, "ShowWindow", false);

        // Select character
        GameObject selectCharacter = MakeScreen(holder, "SelectCharacterScreen");
        screens.SelectCharacetrScreen = selectCharacter;
        foreach (string h in new[] { "_PrevHead", "_NextHead", "_PrevBody", "_NextBody", "_PrevColor", "_NextColor" })
            MakeButton(selectCharacter.transform, h.Trim('_'), selection, h);
        MakeButton(selectCharacter.transform, "Done", events, "_CustomizeCharacterDone_Button");

        // Settings
        GameObject settingsScreen = MakeScreen(holder, "SettingsScreen");
        screens.SettingsScreen = settingsScreen;
        BuildSettings(settingsScreen.transform, settings);
        MakeButton(settingsScreen.transform, "Save", settings, "_SaveCurrentSettings");
        MakeButton(settingsScreen.transform, "Controls", events, "_CustomizeControlsButton");
        MakeButton(settingsScreen.transform, "Credits", events, "_Credits_Buttton");
        MakeButton(settingsScreen.transform, "Back", events, "_SelectRoomBack_Button");

        // Offline mode
        GameObject offline = MakeScreen(holder, "OfflineModeScreen");
        screens.OfflineModeScreen = offline;
        MakeButton(offline.transform, "ZombiePractice", events, "_ZombiePractice_Button");
        MakeButton(offline.transform, "Tutorial", tutorial, "_LaunchTutorial");
        MakeButton(offline.transform, "Back", events, "_SelectRoomBack_Button");

        // Customize controls: the on-screen controls laid out by ControlsMapper
        GameObject controls = MakeScreen(holder, "CustomizeControlsScreen");
        screens.CustomizeControlsScreen = controls;
        Transform mapperHolder = MapKit.UI("ControlsLayout", controls.transform).transform;
        mapper.mainHolderObject = mapperHolder;
        string[] controlNames = { "Joystick", "JumpButton", "ThrowButton", "MeleeButton", "JetpackButton", "InventoryButtons", "ChatButton" };
        for (int i = 0; i < controlNames.Length; i++)
        {
            GameObject c = MapKit.UI(controlNames[i], mapperHolder);
            ((RectTransform)c.transform).anchoredPosition = new Vector2(200f + 150f * i, 150f);
            c.AddComponent<Image>();
            c.AddComponent<MapperButton>();
        }
        MakeButton(controls.transform, "Minus", mapper, "_MinusButton");
        MakeButton(controls.transform, "Plus", mapper, "_PlusButton");
        MakeButton(controls.transform, "Reset", mapper, "_ResetButton");
        MakeButton(controls.transform, "Done", mapper, "_DoneButton");

        // Enter your name: the field's text shows in its Text child, as Unity's InputField does
        GameObject enterName = MakeScreen(holder, "EnterYourNameScreen");
        screens.EnterYourNameScreen = enterName;
        EnterNameInput = MakeInput(enterName.transform, "NameInput", null, null);
        events.EnterYourNameTxt = EnterNameInput.transform.GetChild(0).GetComponent<Text>();
        EnterNameInput.onValueChanged.AddPersistentListener(events.EnterYourNameTxt, "set_text");
        MakeButton(enterName.transform, "Done", events, "_EnterYourNameDoneButton");

        // Player info
        GameObject playerInfo = MakeScreen(holder, "PlayerInfoScreen");
        screens.PlayerInfoScreen = playerInfo;
        PlayerInfoScreenFiller filler = playerInfo.AddComponent<PlayerInfoScreenFiller>();   // fills when first shown
        filler.progressionData = progression;
        filler.rankImage = MapKit.Img(playerInfo.transform, "RankImage");
        filler.levelAndRankName = MapKit.Label(playerInfo.transform, "LevelAndRank", "");
        filler.currentExpVsTotalExp = MapKit.Label(playerInfo.transform, "Exp", "");
        filler.expBarFiller = MapKit.Img(MapKit.UI("ExpBar", playerInfo.transform).transform, "Fill");
        filler.kills = MapKit.Label(playerInfo.transform, "Kills", "0");
        filler.deaths = MapKit.Label(playerInfo.transform, "Deaths", "0");
        filler.matchesPlayed = MapKit.Label(playerInfo.transform, "MatchesPlayed", "0");
        filler.nailedIt = MapKit.Label(playerInfo.transform, "NailedIt", "0");
        MakeButton(playerInfo.transform, "Customize", events, "_CustomizeCharacter_Button");
        MakeButton(playerInfo.transform, "Back", events, "_PlayerInfoBack_Button");

        // ---- always-visible texts ----
        events.onlinePlayerCount = MapKit.Label(Canvas.transform, "OnlinePlayerCount", "");
        GameObject fpsGo = MapKit.UI("FPSDisplay", Canvas.transform);
        fpsGo.AddComponent<FPSDisplay>().fpsText = MapKit.Label(fpsGo.transform, "Text", "");

        // ---- match results and rank-up windows ----
        BuildMatchResults(progression);

        // ---- what's new ----
        GameObject whatsNewGo = MapKit.UI("WhatsNewWindow", Canvas.transform);
        whatsNewGo.AddComponent<Image>();
        WhatsNew = whatsNewGo.AddComponent<WhatsNewWindow>();
        MapKit.Label(whatsNewGo.transform, "Info", "What's new");
        MakeButton(whatsNewGo.transform, "Close", WhatsNew, "HideWindow");
        whatsNewGo.SetActive(false);

        // ---- overlays ----
        Transform overlayHolder = MapKit.UI("Overlays", Canvas.transform).transform;
        overlays.connectingOverlayScreen = Overlay(overlayHolder, "ConnectingOverlay", "Connecting", true);
        overlays.loadingOverlayScreen = Overlay(overlayHolder, "LoadingOverlay", "Loading", true);
        GameObject loadingContainer = overlays.loadingOverlayScreen.mainContainerObject;
        overlays.loadingScreenImage = MapKit.Img(loadingContainer.transform, "LoadingScreenImage");
        tips.tipText = MapKit.Label(loadingContainer.transform, "Tip", "Tip : ");
        overlays.disconnectedOverlayScreen = Overlay(overlayHolder, "DisconnectedOverlay", "", false);
        overlays.ReconnectPanelOverlayScreen = Overlay(overlayHolder, "ReconnectPanel", "Trying to reconnect", true);
        MakeButton(overlays.ReconnectPanelOverlayScreen.mainContainerObject.transform, "Reconnect", events, "_Reconnect_Button");
        overlays.TutorialOverlayScreen = Overlay(overlayHolder, "TutorialOverlay", "Loading the tutorial", true);

        // ---- the OK window (last, on top) ----
        GameObject okGo = MapKit.UI("OkWindow", Canvas.transform);
        okGo.AddComponent<Image>();
        OkWindow ok = okGo.AddComponent<OkWindow>();
        ok.msgText = MapKit.Label(okGo.transform, "Message", "");
        ok.okButton = MakeButton(okGo.transform, "Ok", ok, "_Ok_Button");
        ok.button_1 = MapKit.ChoiceButton(okGo.transform, "Button1");
        ok.button_2 = MapKit.ChoiceButton(okGo.transform, "Button2");
        okGo.SetActive(false);
        events.okWindow = ok;
        overlays.okWindow = ok;
        settings.okWindow = ok;
        if (version != null)
        {
            version.okWindow = ok;
            version.whatsNewWindow = WhatsNew;
            version.whatsNewInfo = "Bug fixes.";
        }
    }

    // ---------------- tables ----------------

    static ProgressionInfo_SO ProgressTable()
    {
        ProgressionInfo_SO progression = Data.Load<ProgressionInfo_SO>("ProgressInfoData");
        foreach (RankAssigner r in progression.rankAssignerList)
        {
            r.simple = new Sprite { name = r.rankName };
            r.original = new Sprite { name = r.rankName + " Original" };
            r.line = new Sprite { name = r.rankName + " Line" };
        }
        return progression;
    }

    // Adds the "Model" child (child 0, with an Animator) holding the skin parts; returns it as the skinTransform.
    public static Transform AddSkin(Transform character, CharacterProperties_SO table)
    {
        var model = new GameObject("Model");
        model.transform.SetParent(character, false);
        model.transform.SetSiblingIndex(0);
        model.AddComponent<Animator>();
        new GameObject("Armature").transform.SetParent(model.transform, false);   // child 0, never recoloured
        MatchTables.AddCharacterParts(model.transform);
        return model.transform;
    }

    // ---------------- prefabs ----------------

    static GameObject AvatarPrefab(CharacterProperties_SO table)
    {
        var avatar = new GameObject("LobbyPlayerAvatar");
        CharacterAttributesManager attributes = avatar.AddComponent<CharacterAttributesManager>();
        attributes.characterProperties_SO = table;
        attributes.skinTransform = AddSkin(avatar.transform, table);   // child 0 carries the Animator RoomLobbyPlayer triggers
        avatar.AddComponent<Rigidbody>();
        BoxCollider box = avatar.AddComponent<BoxCollider>();
        box.size = new Vector3(0.6f, 1.8f, 0.6f);
        box.center = new Vector3(0f, 0.9f, 0f);
        avatar.AddComponent<RoomLobbyPlayer>();
        return EngineHost.MakePrefab(avatar);
    }

    static GameObject RoomButtonPrefab(LevelsData_SO levels)
    {
        GameObject go = MapKit.UI("RoomListButton", null);
        go.AddComponent<Image>();
        go.AddComponent<Button>();
        RoomListItem item = go.AddComponent<RoomListItem>();
        item.levelsData = levels;
        item.roomName = MapKit.Label(go.transform, "RoomName", "");
        item.gameType = MapKit.Label(go.transform, "GameType", "");
        item.map = MapKit.Label(go.transform, "Map", "");
        item.playerCount = MapKit.Label(go.transform, "PlayerCount", "");
        item.roomState = MapKit.Label(go.transform, "RoomState", "");
        return EngineHost.MakePrefab(go);
    }

    static GameObject PlayerEntryPrefab()
    {
        GameObject go = MapKit.UI("PlayerListEntry", null);
        go.AddComponent<Image>();
        go.AddComponent<PlayerListItem>().playerName = MapKit.Label(go.transform, "PlayerName", "");
        return EngineHost.MakePrefab(go);
    }

    // ---------------- settings ----------------

    static void BuildSettings(Transform screen, SettingsManager s)
    {
        var pages = new SettingsPagesHandler
        {
            settingsPagesHolder = MapKit.UI("Pages", screen).transform,
            PageButtonsHolder = MapKit.UI("PageButtons", screen).transform,
            activeSprite = new Sprite { name = "PageActive" },
            passiveSprite = new Sprite { name = "PagePassive" },
        };
        s.settingsPagesHandler = pages;
        pages.GeneralPage = Page(pages, "General", s, "_OnClick_GeneralPageButton");
        pages.GraphicsPage = Page(pages, "Graphics", s, "_OnClick_GraphicsPageButton");
        pages.OthersPage = Page(pages, "Others", s, "_OnClick_OthersPageButton");

        Transform general = pages.GeneralPage.Page_GO.transform;
        s.sensitivitySlider = MakeSlider(general, "Sensitivity", 1f, 15f, s, "_OnChange_SensitivitySetting");
        s.musicSlider = MakeSlider(general, "Music", 0f, 10f, s, "_OnChange_MusicSetting");
        s.sfxSlider = MakeSlider(general, "Sfx", 0f, 10f, s, "_OnChange_SfxSetting");

        Transform graphics = pages.GraphicsPage.Page_GO.transform;
        s.fpsDropdown = Drop(graphics, "FpsDropdown", s, "_OnChange_FpsSetting");
        s.fpsDropdown.AddOptions(new List<string> { "45", "48", "54", "60" });
        s.toggle_DynamicShadows = MakeToggle(graphics, "DynamicShadows", s, "_OnChange_DynamicShadows");
        s.toggle_DynamicLights = MakeToggle(graphics, "DynamicLights", s, "_OnChange_DynamicLights");
        s.toggle_ObjectsReflections = MakeToggle(graphics, "ObjectsReflections", s, "_OnChange_ObjectsReflections");
        s.toggle_EnvironmentReflections = MakeToggle(graphics, "EnvironmentReflections", s, "_OnChange_EnvironmentReflections");
        s.toggle_ObjectBlobShadows = MakeToggle(graphics, "ObjectBlobShadows", s, "_OnChange_ObjectBlobShadows");

        Transform others = pages.OthersPage.Page_GO.transform;
        s.toggle_ShowFPS = MakeToggle(others, "ShowFPS", s, "_OnChange_ShowFPS");
        s.toggle_OnlinePlayerCount = MakeToggle(others, "OnlinePlayerCount", s, "_OnChange_OnlinePlayerCount");
        s.toggle_ShowAds = MakeToggle(MapKit.UI("AdsSetting", others).transform, "ShowAds", s, "_OnChange_ShowAds");   // its parent hides with adsSetting 0
    }

    static SettingsPage Page(SettingsPagesHandler pages, string name, SettingsManager s, string handler)
    {
        GameObject page = MapKit.UI(name + "Page", pages.settingsPagesHolder);
        Button b = MakeButton(pages.PageButtonsHolder, name + "PageButton", s, handler);
        return new SettingsPage { Page_GO = page, ButtonImage = b.GetComponent<Image>() };
    }

    // ---------------- match results ----------------

    static void BuildMatchResults(ProgressionInfo_SO progression)
    {
        GameObject resultsGo = MapKit.UI("MatchEndResults", Canvas.transform);
        MatchEndResultsVisualiser v = resultsGo.AddComponent<MatchEndResultsVisualiser>();
        v.progressionData = progression;
        GameObject window = MapKit.UI("MatchResultWindow", resultsGo.transform);
        window.AddComponent<Image>();
        v.matchResultWindow = window;
        GameObject stats = MapKit.UI("TextStats", window.transform);
        v.textStats = stats;
        v.kills = MapKit.Label(stats.transform, "Kills", "");
        v.killsExp = MapKit.Label(stats.transform, "KillsExp", "");
        v.deaths = MapKit.Label(stats.transform, "Deaths", "");
        GameObject scoreRow = MapKit.UI("Score", stats.transform);
        v.score = MapKit.Label(scoreRow.transform, "Value", "");
        v.scoreExp = MapKit.Label(scoreRow.transform, "Exp", "");
        v.scoreMultiplierTxt = MapKit.Label(scoreRow.transform, "Multiplier", "x 10").gameObject;
        v.matchCompleted = MapKit.Label(stats.transform, "MatchCompleted", "");
        v.matchCompletedExp = MapKit.Label(stats.transform, "MatchCompletedExp", "");
        GameObject nailed = MapKit.UI("NailedIt", stats.transform);
        v.nailedItMainTextObj = nailed;
        v.nailedIt = MapKit.Label(nailed.transform, "Value", "");
        v.nailedItExp = MapKit.Label(nailed.transform, "Exp", "");
        v.totalExpEarned = MapKit.Label(stats.transform, "TotalExpEarned", "");
        stats.SetActive(false);
        GameObject bar = MapKit.UI("ProgressBar", window.transform);
        v.progressBarHolder = bar;
        v.rankImage = MapKit.Img(bar.transform, "RankImage");
        v.levelAndRankName = MapKit.Label(bar.transform, "LevelAndRank", "");
        v.currentExpVsTotalExp = MapKit.Label(bar.transform, "Exp", "");
        v.expBarFiller = MapKit.Img(bar.transform, "Fill");
        bar.SetActive(false);
        MakeButton(window.transform, "CloseResults", window, "SetActive", "CloseMatchResults", false);
        window.SetActive(false);

        GameObject rankGo = MapKit.UI("RankUpgrade", Canvas.transform);
        RankUpgradeWindow rank = rankGo.AddComponent<RankUpgradeWindow>();
        v.rankUpgradeWindow = rank;
        rank.progressionData = progression;
        GameObject rankWindow = MapKit.UI("RankUpgradeWindow", rankGo.transform);
        rankWindow.AddComponent<Image>();
        rank.rankUpgradeWindowObject = rankWindow;
        GameObject container = MapKit.UI("Container", rankWindow.transform);
        rank.mainContainerObject = container;
        rank.prevRankImg = MapKit.Img(container.transform, "PrevRank");
        rank.currRankImg = MapKit.Img(container.transform, "CurrRank");
        rank.prevRankName = MapKit.Label(container.transform, "PrevRankName", "");
        rank.currRankName = MapKit.Label(container.transform, "CurrRankName", "");
        MakeButton(container.transform, "Ok", rank, "_OkButton");
        rankWindow.SetActive(false);
    }

    // ---------------- helpers ----------------

    static GameObject MakeScreen(Transform holder, string name)
    {
        GameObject go = MapKit.UI(name, holder);
        go.AddComponent<Image>();
        return go;   // left active, as authored; ScreensHandler shows one on Awake
    }

    // A label and its value in their own row, so the row can be shown or hidden.
    static Text Info(Transform parent, string name)
    {
        GameObject row = MapKit.UI(name + "Info", parent);
        MapKit.Label(row.transform, "Label", name + " :");
        return MapKit.Label(row.transform, "Value", "");
    }

    static Transform Pose(Transform parent, string name, Vector3 position, Vector3 lookAt)
    {
        var t = new GameObject(name).transform;
        t.SetParent(parent, false);
        t.position = position;
        t.rotation = Quaternion.LookRotation(lookAt - position);
        return t;
    }

    static Transform Spot(Transform parent, string name, Vector3 position)
    {
        var t = new GameObject(name).transform;
        t.SetParent(parent, false);
        t.localPosition = position;
        return t;
    }

    static string ScreenOf(Transform t)
    {
        for (; t != null; t = t.parent)
            if (t.parent != null && t.parent.name == "MenuScreens") return t.name;
        return null;
    }

    static void Register(string key, Button b)
    {
        if (!Buttons.ContainsKey(key)) Buttons[key] = b;
        else Buttons[key + ":" + (ScreenOf(b.transform) ?? b.transform.parent.name)] = b;
    }

    static Button MakeButton(Transform parent, string name, Object target, string handler, params object[] args)
    {
        return MakeButton(parent, name, target, handler, handler, args);
    }

    static Button MakeButton(Transform parent, string name, Object target, string handler, string key, params object[] args)
    {
        GameObject go = MapKit.UI(name, parent);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        MapKit.Label(go.transform, "Text", name);
        if (target != null)
        {
            b.onClick.AddPersistentListener(target, handler, args);
            Register(key, b);
        }
        return b;
    }

    static InputField MakeInput(Transform parent, string name, Object target, string onEndEdit)
    {
        GameObject go = MapKit.UI(name, parent);
        go.AddComponent<Image>();
        InputField field = go.AddComponent<InputField>();
        MapKit.Label(go.transform, "Text", "");
        MapKit.Label(go.transform, "Placeholder", "Enter text...");
        if (target != null) field.onEndEdit.AddPersistentListener(target, onEndEdit);
        return field;
    }

    static Dropdown Drop(Transform parent, string name, Object target, string handler)
    {
        GameObject go = MapKit.UI(name, parent);
        go.AddComponent<Image>();
        Dropdown d = go.AddComponent<Dropdown>();
        d.captionText = MapKit.Label(go.transform, "Label", "");
        d.onValueChanged.AddPersistentListener(target, handler);
        return d;
    }

    static Slider MakeSlider(Transform parent, string name, float min, float max, Object target, string handler)
    {
        GameObject go = MapKit.UI(name + "Slider", parent);
        Slider s = go.AddComponent<Slider>();
        s.minValue = min;
        s.maxValue = max;
        MapKit.Img(go.transform, "Fill");
        s.onValueChanged.AddPersistentListener(target, handler);
        return s;
    }

    static Toggle MakeToggle(Transform parent, string name, Object target, string handler)
    {
        GameObject go = MapKit.UI(name + "Toggle", parent);
        Toggle t = go.AddComponent<Toggle>();
        MapKit.Img(go.transform, "Checkmark");
        MapKit.Label(go.transform, "Label", name);
        t.onValueChanged.AddPersistentListener(target, handler);
        return t;
    }

    static OverlayScreen Overlay(Transform parent, string name, string message, bool dots)
    {
        GameObject container = MapKit.UI(name, parent);
        Image bg = container.AddComponent<Image>();
        Text text = MapKit.Label(container.transform, "Message", message);
        container.SetActive(false);   // shown by StartWithThisScreen or by fading in
        return new OverlayScreen
        {
            fadeSpeed = 2f,
            message = message,
            messageText = text,
            mainContainerObject = container,
            images = new List<Image> { bg },
            texts = new List<Text> { text },
            showDots = dots,
        };
    }
}
