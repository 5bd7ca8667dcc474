/*
 * Chooses the overlay the menu scene opens with, based on the static reason the player came back.
 * It also fades the overlays every frame and loads game or tutorial scenes behind a loading image.
 * Awake reads InfoContainer.backToMenuReason, shows any matching pop-up and resets the reason to
 * none, so each pop-up appears once. The public load methods set the loading sprite, the static
 * LoadingMap and the join flags. They then start a coroutine that waits a second before loading
 * the scene asynchronously. While one game load is already running (loadingScene), a second
 * request is ignored whole.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuOverlayManager : MonoBehaviour
{
    public OkWindow okWindow;

    [Space]
    public LevelsData_SO levelsData;

    [Space]
    public Image loadingScreenImage;

    [Space]
    public OverlayScreen connectingOverlayScreen;
    [Space]
    public OverlayScreen loadingOverlayScreen;
    [Space]
    public OverlayScreen disconnectedOverlayScreen;
    [Space]
    public OverlayScreen ReconnectPanelOverlayScreen;
    [Space]
    public OverlayScreen TutorialOverlayScreen;

    string sceneToLoad;
    bool loadingScene;

    /// <summary>
    /// Being static, it keeps its value across the scene load that follows; SetLoadingImage sets it
    /// to the map whose loading screen is showing.
    /// </summary>
    public static GameRoom.Map LoadingMap;
    
    void Awake()
    {
        //All this complicated mess is to start the scene with the desired screen visible
        // Normal screens --> loadingScreen
        loadingScreenImage.gameObject.SetActive(false);
        disconnectedOverlayScreen.message = InfoContainer.backToMenuReason.ToString();
        // Every case starts with one overlay fully shown and then clears shouldVisible, so from
        // the first frame the overlay is handed to the per-frame alpha update; every case except
        // none and the default also resets the reason, so opening the menu again does not repeat
        // the pop-up.
        switch (InfoContainer.backToMenuReason)
        {
            case InfoContainer.BackToMenuReason.none:
                loadingOverlayScreen.StartWithThisScreen();
                loadingOverlayScreen.shouldVisible = false;
                break;

            case InfoContainer.BackToMenuReason.intentional:
                disconnectedOverlayScreen.StartWithThisScreen();
                disconnectedOverlayScreen.shouldVisible = false;
                InfoContainer.backToMenuReason = InfoContainer.BackToMenuReason.none;
                break;

            case InfoContainer.BackToMenuReason.disconnected:
                disconnectedOverlayScreen.StartWithThisScreen();
                disconnectedOverlayScreen.shouldVisible = false;
                DisconnectedInLastGame();
                InfoContainer.backToMenuReason = InfoContainer.BackToMenuReason.none;
                break;
            
            case InfoContainer.BackToMenuReason.tooLate:
                disconnectedOverlayScreen.StartWithThisScreen();
                disconnectedOverlayScreen.shouldVisible = false;
                GameLoadedTooLate();
                InfoContainer.backToMenuReason = InfoContainer.BackToMenuReason.none;
                break;

            case InfoContainer.BackToMenuReason.matchEnded:
                disconnectedOverlayScreen.StartWithThisScreen();
                disconnectedOverlayScreen.shouldVisible = false;
                ShowMatchEndResults();
                InfoContainer.backToMenuReason = InfoContainer.BackToMenuReason.none;
                break;

            default:
                loadingOverlayScreen.StartWithThisScreen();
                loadingOverlayScreen.shouldVisible = false;
                break;
        }

    }

    // Update is called once per frame
    void Update()
    {
        // Called for every overlay each frame; the rest of the class only sets shouldVisible and
        // leaves the visible change to these calls.
        connectingOverlayScreen.UpdateScreenAlpha();
        loadingOverlayScreen.UpdateScreenAlpha();
        disconnectedOverlayScreen.UpdateScreenAlpha();
        ReconnectPanelOverlayScreen.UpdateScreenAlpha();
        TutorialOverlayScreen.UpdateScreenAlpha();
    }

    void DisconnectedInLastGame()
    {
        // If the window is already open, the existing message is kept rather than replaced.
        if (!okWindow.gameObject.activeSelf)
        {
            okWindow.gameObject.SetActive(true);
            okWindow.SetText("You got disconnected in the last game");
        }
    }

    void GameLoadedTooLate()
    {
        // Unlike the disconnect message, this always opens the window and overwrites any text
        // already there.
        okWindow.gameObject.SetActive(true);
        okWindow.SetText("It took you too long to join the game, try stopping all the background processes !");
    }
    void ShowMatchEndResults()
    {
        // The visualiser is found by type during Awake; if none exists in the scene,
        // FindObjectOfType returns null and the call throws.
        FindObjectOfType<MatchEndResultsVisualiser>()._VisualiseResults();
    }

    public void LoadGameScene(GameRoom.Map map)
    {
        if (loadingScene) return;
        SetLoadingImage(map);
        // These static flags tell the loaded scene whether to join a named room; here joining is
        // off, while LoadGameSceneThenJoin turns it on and stores the room name.
        InfoContainer.lateJoinToOpenRoom = false;
        StartLoadingTheScene(map);
    }

    public void LoadGameSceneThenJoin(string roomName, GameRoom.Map map)
    {
        if (loadingScene) return;
        SetLoadingImage(map);
        InfoContainer.lateJoinToOpenRoom = true;
        InfoContainer.joiningRoomName = roomName;
        StartLoadingTheScene(map);
    }

    public void LoadTutorialScene()
    {
        // Uses the tutorial overlay and a fixed scene name, and neither checks nor sets
        // loadingScene.
        TutorialOverlayScreen.shouldVisible = true;
        sceneToLoad = "Map Tutorial";
        StartCoroutine(LoadTheScene());
    }

    void StartLoadingTheScene(GameRoom.Map map)
    {
        // The first call wins: loadingScene is never reset in this class, so later calls in this
        // scene are ignored.
        if (!loadingScene)
        {
            loadingScene = true;
            loadingOverlayScreen.shouldVisible = true;
            sceneToLoad = GameRoom.GetMapName(map);
            StartCoroutine(LoadTheScene());
        }
    }

    IEnumerator LoadTheScene()
    {
        // Before loading begins, the overlay the caller made visible gets a second of Update
        // calls.
        yield return new WaitForSeconds(1f);
        // The Application loads the Scene in the background as the current Scene runs.

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneToLoad);

        // Wait until the asynchronous scene fully loads
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }

    void SetLoadingImage(GameRoom.Map map)
    {
        LoadingMap = map;
        loadingScreenImage.gameObject.SetActive(true);
        loadingScreenImage.sprite = levelsData.GetMapLoadingScreen(map);
        BgMusicManager.instance.fadeOut = true;
    }
}
