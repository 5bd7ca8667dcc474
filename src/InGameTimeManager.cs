/*
 * Drives the match clock from the room's shared StartTime property, so every client counts from
 * the same moment. Update waits until StartTime is nonzero. On first sight it reads the game type,
 * the match length and the team, then shows a 13-second countdown. After that it spawns the local
 * player and runs the remaining-time timer every frame. With 30 seconds left the match is closed,
 * and at zero GameOverEvents saves stats and returns to the lobby 10 seconds later. A pause of
 * more than 30 seconds also sends the player back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using UnityEngine.UI;
using Photon.Realtime;
using System;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class InGameTimeManager : MonoBehaviour
{
    public static InGameTimeManager instance;

    [HideInInspector]
    public bool matchHasBegan;

    [HideInInspector]
    public int matchTimerInt;

    public string timerMessage = "Match Will Begain in : ";
    public string matchStartMessage = "GO !";
    public string matchEndMessage = "Game Over";
    public GameTypeProperties_SO GameTypeData;
    public SpawnPointsManager spawnPointsManager;
    ScoreboardManager scoreboardManager;

    [HideInInspector]
    public double startTime;
    /// <summary>
    /// Makes the one-time setup in Update run only on the first frame with a nonzero StartTime.
    /// </summary>
    bool recievedStartTime;
    double photonTime;

    double matchTimer;
    [HideInInspector]
    public double matchTotalTime;
    bool returnToLobby;

    /// <summary>
    /// Keeps CloseTheMatch from running on every frame once 30 seconds or less remain.
    /// </summary>
    bool matchClosed;

    public Text messageText;

    [SerializeField]
    GameObject playerPrefab;
    public bool matchHaveLives;
    public Text matchTimerText;
    public bool gameOver;

    [HideInInspector]
    public bool playingFromBeginning;

    [HideInInspector]
    public bool teamAssigned;

    [Space]
    public LevelsData_SO levelsData;
    [Space]
    public Image loadingScreenImage;

    [Space]
    public GameObject Ghost;

    ZombieModeManager zombieModeManager;
    GameObject toggledCanvas;

    void Awake()
    {
        instance = this;
        matchTimerText.gameObject.SetActive(false);
        spawnPointsManager = FindObjectOfType<SpawnPointsManager>();
        loadingScreenImage.gameObject.SetActive(true);
        loadingScreenImage.sprite = levelsData.GetMapLoadingScreen(MainMenuOverlayManager.LoadingMap);
        zombieModeManager = GetComponent<ZombieModeManager>();
        scoreboardManager = GetComponent<ScoreboardManager>();
    }

    private void Start()
    {
        InGameOverlayManager.instance.begainTimerOverlayScreen.StartWithThisScreen();
    }

    void Update()
    {
        if (PhotonNetwork.CurrentRoom != null) {
            startTime = (double)PhotonNetwork.CurrentRoom.CustomProperties["StartTime"];
        }

        // A StartTime of zero means the room has not yet provided one, so all match logic below is
        // skipped.
        if (startTime == 0) {
            return;
        }

        if (!recievedStartTime) {
            recievedStartTime = true;

            matchHaveLives = GameTypeData.GetGameTypeProperties((GameRoom.GameType)PhotonNetwork.CurrentRoom.CustomProperties["GameType"]).hasLives;

            // Drops the first character of the RoomTime enum member's name and parses the rest as
            // the match length in seconds.
            matchTotalTime = int.Parse(((GameRoom.RoomTime)PhotonNetwork.CurrentRoom.CustomProperties["RoomTime"]).ToString().Substring(1));
            CheckAndAssignTeams();
        }

        if (PhotonNetwork.CurrentRoom != null) {
            if (!matchHasBegan)
            {
                photonTime = PhotonNetwork.Time;
                // For example, with StartTime 1000 and Photon time 1005.4, the elapsed time is 5.4
                // and the countdown shows 7 seconds; once more than 13 seconds have passed, the
                // match begins.
                if (photonTime - startTime > 13) {
                    matchHasBegan = true;
                    MatchStartEvents();
                } else {
                    CountTime((int)(13 - (photonTime- startTime)));
                }
            }
            // Runs every frame while in a room, even during the countdown. GameOverEvents only
            // acts after matchHasBegan is true.
            CountTime();
        }

        if (Input.GetKeyDown(KeyCode.Backspace))
        {
            // Finds the first canvas once and caches it. Each Backspace press then toggles both
            // that canvas and the cursor.
            if (toggledCanvas == null) toggledCanvas = FindObjectOfType<Canvas>().gameObject;
            toggledCanvas.SetActive(!toggledCanvas.activeSelf);
            Cursor.visible = !Cursor.visible;
        }

        // Spawns one Ghost at the main camera's pose, and only while no GhostModeController
        // exists.
        if (Input.GetKeyDown(KeyCode.Keypad4) && FindObjectOfType<GhostModeController>() == null)
        {
            Instantiate(Ghost, Camera.main.transform.position, Camera.main.transform.rotation);
        }
    }

    void CountTime(int t) {
        // Uses the singular "second" for counts of 1 and below.
        if (t > 1)
        {
            messageText.text = timerMessage + t + " seconds";
        }
        else {
            messageText.text = timerMessage + t + " second";
        }
    }

    void MatchStartEvents()
    {
        messageText.text = matchStartMessage;

        // The countdown and team overlays stay visible for 2 seconds after "GO !" before
        // FadeOutScreens hides them.
        Invoke("FadeOutScreens", 2);
        TestInstantiation();

        if (!matchHaveLives)
        {
            matchTimerText.gameObject.SetActive(true);
        }

        if (zombieModeManager != null)
        {
            zombieModeManager.GameStartedCheck();
        }
    }
    void FadeOutScreens() {
        InGameOverlayManager.instance.begainTimerOverlayScreen.shouldVisible = false;
        InGameOverlayManager.instance.AssignedTeamOverlayScreen.shouldVisible = false;

        loadingScreenImage.gameObject.SetActive(false);
    }

    int assignedTeam;   // the local "team" property changes only when the server's update arrives

    void CheckAndAssignTeams() {
        assignedTeam = (int)PhotonNetwork.LocalPlayer.CustomProperties["team"];

        // A late joiner picks the team with fewer players and writes it to its own player
        // properties. Other joiners keep the team already stored in those properties.
        if (InfoContainer.lateJoinToOpenRoom) {
            TeamManager.teamsEnabled = GameTypeData.GetGameTypeProperties((GameRoom.GameType)PhotonNetwork.CurrentRoom.CustomProperties["GameType"]).hasTeams;

            Hashtable teamProp = new Hashtable();
            assignedTeam = GetTeamToBalance();
            teamProp.Add("team", assignedTeam);
            PhotonNetwork.LocalPlayer.SetCustomProperties(teamProp);
            Debug.Log("team Assigned !");
            
        }
        teamAssigned = true;

        ShowTeamMessage();
    }

    void ShowTeamMessage() {
        if (TeamManager.teamsEnabled) {
            int team = assignedTeam;

            InGameOverlayManager.instance.AssignedTeamOverlayScreen.shouldVisible = true;
            InGameOverlayManager.instance.AssignedTeamOverlayScreen.message = "You are in team " + ((team == 0) ? "Blue" : "Red");
            InGameOverlayManager.instance.AssignedTeamOverlayScreen.messageText.color = (team == 0) ? InfoContainer.color_TeamBlue : InfoContainer.color_TeamRed;
        }
    }

    void TestInstantiation()
    {
        int team = assignedTeam;
        // The instantiation data order is head, body and color from PlayerPrefs (each defaulting
        // to 0), then team, the teams flag and InfoContainer.MyUID.
        object[] data = new object[] { PlayerPrefs.GetInt("head", 0), PlayerPrefs.GetInt("body", 0), PlayerPrefs.GetInt("color", 0), team, TeamManager.teamsEnabled, InfoContainer.MyUID };
        if (TeamManager.teamsEnabled)
        {
            PhotonNetwork.Instantiate(playerPrefab.name, spawnPointsManager.GetTeamSpawnLocation(team), Quaternion.identity, 0, data);
        }
        else
        {
            PhotonNetwork.Instantiate(playerPrefab.name, spawnPointsManager.GetRandomSpawnLocation(), Quaternion.identity, 0, data);
        }

        InGameOverlayManager.instance.ScoreboardOverlayScreen.shouldVisible = false;
        MainMenuAdManager.ShownAd = false;
    }


    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // Stores the pause moment as whole seconds since the Unix epoch, so the check survives
            // while the app is suspended.
            PlayerPrefs.SetInt("AppPauseTime", GetEpochTime());
        }
        else
        {
            int pauseTime = PlayerPrefs.GetInt("AppPauseTime", 0);
            int currentTime = GetEpochTime();
            // If no pause time was ever stored, pauseTime is 0, the difference is very large, and
            // the player is also sent back.
            if ((currentTime - pauseTime) > 30)
            {
                if (PhotonNetwork.CurrentRoom != null)
                {
                    // Removes the local player's networked objects before leaving the room.
                    PhotonNetwork.DestroyPlayerObjects(PhotonNetwork.LocalPlayer);
                    PhotonNetwork.LeaveRoom(false);
                }
                FindObjectOfType<InGameConnection>().SendBackToLobby(InfoContainer.BackToMenuReason.disconnected);
            }
        }
    }

    int GetEpochTime()
    {
        System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        return (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
    }

    int GetTeamToBalance() {
        int TeamBlue = 0;
        int TeamRed = 0;
        // Counts only the other players. For example, with 2 on team 0 and 3 on team 1 this
        // returns 0. With equal counts it picks a team at random.
        foreach (Player p in PhotonNetwork.PlayerListOthers) {
            if ((int)p.CustomProperties["team"] == 0 ) {
                TeamBlue += 1;
            } else if ((int)p.CustomProperties["team"] == 1) {
                TeamRed += 1;
            }
        }

        if (TeamBlue == TeamRed)
        {
            return UnityEngine.Random.value > 0.5f ? 0 : 1;
        }
        else if (TeamBlue < TeamRed)
        {
            return 0;
        }
        return 1;
    }

    void CountTime() {
        // Remaining seconds: StartTime, plus the match length, plus InfoContainer.MatchStartTime,
        // minus the current Photon time.
        matchTimer = startTime + matchTotalTime + InfoContainer.MatchStartTime - PhotonNetwork.Time;
        matchTimerInt = (int)matchTimer;
        int mins = (int)(((float)matchTimer / 60));
        // For example, 125.7 remaining gives mins 2 and secs 5, shown as "02 : 05".
        int secs = (int)(((float)matchTimer % 60));
        string timer = (mins < 10 ? "0" : string.Empty) + mins + " : " + (secs < 10 ? "0" : string.Empty) + secs;

        if (matchTimerInt <= 30)
        {
            if (!matchClosed)
            {
                CloseTheMatch();
            }
            if (matchTimerInt <= 0)
            {
                GameOverEvents();
            }
        }

        matchTimerText.text = timer;
    }

    public void CloseTheMatch() {
        if (PhotonNetwork.IsMasterClient) {
            // Only the master client writes RoomState. Every client marks the match closed locally
            // so the call is not repeated.
            PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable {{ "RoomState", (int)GameRoom.GameState.none }});
        }
        matchClosed = true;
    }

    public void GameOverEvents() {
        // The gameOver flag makes these steps run once, even though CountTime keeps calling this
        // method while the time is at or below zero.
        if (!gameOver && matchHasBegan) {
            gameOver = true;
            SaveStats();
            messageText.text = matchEndMessage;
            InGameOverlayManager.instance.begainTimerOverlayScreen.shouldVisible = true;
            matchTimerText.gameObject.SetActive(false);

            InGameOverlayManager.instance.ScoreboardOverlayScreen.shouldVisible = true;

            StartCoroutine(CallReturnToLobby());
        }
    }

    void SaveStats()
    {
        MatchStats CompletedMatch = new MatchStats();

        CompletedMatch.completed = playingFromBeginning;
        CompletedMatch.kills = scoreboardManager.GetMyKills();
        CompletedMatch.deaths = scoreboardManager.GetMyDeaths();
        // A win needs at least two players in the room and first rank. A solo match never counts
        // as won.
        if (scoreboardManager.GetPlayersWereInRoom() >= 2 && scoreboardManager.GetMyRank() == 1)
        {
            CompletedMatch.winner = true;
        }
        
        MatchStats.SaveMatchProgress(CompletedMatch);
    }

    IEnumerator CallReturnToLobby() {
        yield return new WaitForSeconds(10);
        ReturnToLobbyEvents();
    }

    void ReturnToLobbyEvents() {
        returnToLobby = true;
        
        Debug.Log("ReturnToLobbyEvents()");
        if (PhotonNetwork.CurrentRoom != null)
        {
            PhotonNetwork.LeaveRoom(false);
        }

        FindObjectOfType<InGameConnection>().SendBackToLobby(InfoContainer.BackToMenuReason.matchEnded);
    }

    void ReconnectInLobbyCode()
    {
        if (PhotonNetwork.CurrentRoom != null)
        {
            // EmptyRoomTtl is in milliseconds, so the room stays alive 15 seconds after it
            // empties. The room name is stored in InfoContainer.lastMatchRoomName, and RoomState
            // is set to seasoned.
            PhotonNetwork.CurrentRoom.EmptyRoomTtl = 15000;
            PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable { { "RoomState", (int)GameRoom.GameState.seasoned } });
            InfoContainer.lastMatchRoomName = PhotonNetwork.CurrentRoom.Name;
        }

        FindObjectOfType<InGameConnection>().SendBackToLobby(InfoContainer.BackToMenuReason.matchEnded);
    }
}
