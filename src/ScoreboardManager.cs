/*
 * Builds and refreshes the in-game scoreboard from Photon room custom properties. Awake hides both
 * boards and polls once a second until a room exists, then caches the "GameType" property and
 * shows either the deathmatch-style or the survival-style board. After that, each room property
 * update walks every key starting with "#", fetches that UID's stats from KD_Tracker, and adds or
 * rewrites a UI row paired with a ScoreBoardEntry in scoreBoardEntries. Rows are then re-sorted in
 * place and, in team modes, team totals and the leading team are shown; survival modes also check
 * for game over and can drop a player's row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;

public class ScoreboardManager : MonoBehaviourPunCallbacks
{
    /// <summary>
    /// Assigned in Awake, so it refers to whichever instance awoke last.
    /// </summary>
    public static ScoreboardManager instance;

    public ScoreBoard DM_ScoreBoard;
    [Space]
    public ScoreBoard SU_ScoreBoard;

    [Space]
    public GameTypeProperties_SO GameTypeData;

    /// <summary>
    /// Set once in GetGameType; every switch below depends on it, so gotGameType stays false until
    /// then and OnRoomPropertiesUpdate ignores updates meanwhile.
    /// </summary>
    private GameRoom.GameType gameType;
    private bool gotGameType = false;

    /// <summary>
    /// Taken from the same GameObject in Awake; the survival game-over checks call its
    /// GameOverEvents.
    /// </summary>
    private InGameTimeManager inGameTimeManager;

    /// <summary>
    /// Holds one entry per UID seen, each with the last stats copied in and the transform of its UI
    /// row; the update and remove methods find a row through its index in this list.
    /// </summary>
    public List<ScoreBoardEntry> scoreBoardEntries = new List<ScoreBoardEntry>();

    private void Awake()
    {
        instance = this;

        inGameTimeManager = GetComponent<InGameTimeManager>();

        // Both boards start hidden; SetScoreBoardActive later shows only the one matching the game
        // type.
        DisableAllScoreBoards();
        
        StartCoroutine(GetGameType());
    }

    private void DisableAllScoreBoards()
    {
        DM_ScoreBoard.mainContainerObject.SetActive(false);
        SU_ScoreBoard.mainContainerObject.SetActive(false);
    }

    public void _ToggleScoreboard_Button()
    {
        // Flips the overlay flag; on showing, team totals are recomputed after 0.05 seconds
        // through Invoke by method name, so the string must stay equal to SetTeamPositions' name.
        InGameOverlayManager.instance.ScoreboardOverlayScreen.shouldVisible = !InGameOverlayManager.instance.ScoreboardOverlayScreen.shouldVisible;
        if (InGameOverlayManager.instance.ScoreboardOverlayScreen.shouldVisible)
        {
            Invoke("SetTeamPositions", 0.05f);
        }
    }

    private IEnumerator GetGameType()
    {
        if(PhotonNetwork.CurrentRoom != null)
        {
            // The room's GameType property holds the enum's int value.
            gameType = (GameRoom.GameType)((int)PhotonNetwork.CurrentRoom.CustomProperties["GameType"]);

            gotGameType = true;

            SetScoreBoardActive();
        }
        else
        {
            // No room yet: wait a second and start a fresh coroutine to try again, repeating until
            // a room exists.
            yield return new WaitForSeconds(1);

            StartCoroutine(GetGameType());
        }
    }

    public override void OnRoomPropertiesUpdate(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
    {
        Debug.Log("ISee");
        // Updates that arrive before the game type is known are dropped; any later update rebuilds
        // from the full property set anyway.
        if (!gotGameType)
        {
            return;
        }

        // Scans all current room properties, not only propertiesThatChanged, so every tracked
        // player is refreshed on each update. Keys shaped "#<UID>" mark players; "#42" gives UID
        // 42.
        foreach (string key in PhotonNetwork.CurrentRoom.CustomProperties.Keys)
        {
            if (key.ToString()[0].ToString() == "#")
            {
                int UID = int.Parse(key.Substring(1));

                int entry_index = scoreBoardEntries.FindIndex(x => x.UID == UID);

                // An unknown UID gets a new row; a known one has its existing row rewritten.
                if (entry_index == -1)
                {
                    AddListItem(UID);
                }
                else
                {
                    UpdateListItem(UID, entry_index);
                }
            }
        }
        
        // Sorting and team totals run only after all rows hold current values.
        SortList();
        
        SetTeamPositions();
    }

    private void AddListItem(int UID)
    {
        // The stats come from KD_Tracker, not from the property value itself.
        PlayerKD info = KD_Tracker.GetPlayerInfoByUID(UID);

        Debug.Log(UID.ToString() + " _Team : " + info.t);

        ScoreBoardEntry scoreBoardEntry = PlayerKDToSBEntry(UID, info);
        
        scoreBoardEntries.Add(scoreBoardEntry);
        
        // The four deathmatch variants share the DM board and the two survival variants the SU
        // board; any other enum value adds no row, though the entry stays in the list.
        switch (gameType)
        {
            case GameRoom.GameType.Deathmatch:
                AddItemToDM_ScoreBoard(scoreBoardEntry);
                break;
            case GameRoom.GameType.TeamDeathmatch:
                AddItemToDM_ScoreBoard(scoreBoardEntry);
                break;
            case GameRoom.GameType.OpenDeathmatch:
                AddItemToDM_ScoreBoard(scoreBoardEntry);
                break;
            case GameRoom.GameType.OpenTeamDeathmatch:
                AddItemToDM_ScoreBoard(scoreBoardEntry);
                break;
            case GameRoom.GameType.Survival:
                AddItemToSU_ScoreBoard(scoreBoardEntry);
                break;
            case GameRoom.GameType.TeamSurvival:
                AddItemToSU_ScoreBoard(scoreBoardEntry);
                break;
        }
    }

    /// <summary>
    /// Builds a fresh entry from current stats and writes it into the row at entryIndex; the fresh
    /// entry is not stored, and only chosen fields are copied back by the board-specific updater.
    /// </summary>
    private void UpdateListItem(int UID, int entryIndex)
    {
        PlayerKD info = KD_Tracker.GetPlayerInfoByUID(UID);

        ScoreBoardEntry scoreBoardEntry = PlayerKDToSBEntry(UID, info);
        switch (gameType)
        {
            case GameRoom.GameType.Deathmatch:
                UpdateItemToDM_ScoreBoard(scoreBoardEntry, entryIndex);
                break;
            case GameRoom.GameType.TeamDeathmatch:
                UpdateItemToDM_ScoreBoard(scoreBoardEntry, entryIndex);
                break;
            case GameRoom.GameType.OpenDeathmatch:
                UpdateItemToDM_ScoreBoard(scoreBoardEntry, entryIndex);
                break;
            case GameRoom.GameType.OpenTeamDeathmatch:
                UpdateItemToDM_ScoreBoard(scoreBoardEntry, entryIndex);
                break;
            case GameRoom.GameType.Survival:
                UpdateItemToSU_ScoreBoard(scoreBoardEntry, entryIndex);
                break;
            case GameRoom.GameType.TeamSurvival:
                UpdateItemToSU_ScoreBoard(scoreBoardEntry, entryIndex);
                break;
        }
    }

    /// <summary>
    /// DM rows are ordered by kills minus deaths, SU rows by lives.
    /// </summary>
    private void SortList()
    {
        switch (gameType)
        {
            case GameRoom.GameType.Deathmatch:
                SortListDM_ScoreBoard();
                break;
            case GameRoom.GameType.TeamDeathmatch:
                SortListDM_ScoreBoard();
                break;
            case GameRoom.GameType.OpenDeathmatch:
                SortListDM_ScoreBoard();
                break;
            case GameRoom.GameType.OpenTeamDeathmatch:
                SortListDM_ScoreBoard();
                break;
            case GameRoom.GameType.Survival:
                SortListSU_ScoreBoard();
                break;
            case GameRoom.GameType.TeamSurvival:
                SortListSU_ScoreBoard();
                break;
        }
    }

    /// <summary>
    /// Shows the matching board and heading; the team-names holder appears only for the team
    /// variants.
    /// </summary>
    private void SetScoreBoardActive()
    {
        switch (gameType)
        {
            case GameRoom.GameType.Deathmatch:
                SetScoreboardProperties(DM_ScoreBoard, "Deathmatch", false);
                break;
            case GameRoom.GameType.TeamDeathmatch:
                SetScoreboardProperties(DM_ScoreBoard, "Team Deathmatch", true);
                break;
            case GameRoom.GameType.OpenDeathmatch:
                SetScoreboardProperties(DM_ScoreBoard, "Deathmatch", false);
                break;
            case GameRoom.GameType.OpenTeamDeathmatch:
                SetScoreboardProperties(DM_ScoreBoard, "Team Deathmatch", true);
                break;
            case GameRoom.GameType.Survival:
                SetScoreboardProperties(SU_ScoreBoard, "Survival", false);
                break;
            case GameRoom.GameType.TeamSurvival:
                SetScoreboardProperties(SU_ScoreBoard, "Team Survival", true);
                break;
        }
    }

    /// <summary>
    /// Team standings exist only for team variants; free-for-all modes leave the team widgets
    /// untouched.
    /// </summary>
    private void SetTeamPositions()
    {
        switch (gameType)
        {
            case GameRoom.GameType.Deathmatch:
                break;
            case GameRoom.GameType.TeamDeathmatch:
                DM_SetTeamPositions();
                break;
            case GameRoom.GameType.OpenDeathmatch:
                break;
            case GameRoom.GameType.OpenTeamDeathmatch:
                DM_SetTeamPositions();
                break;
            case GameRoom.GameType.Survival:
                break;
            case GameRoom.GameType.TeamSurvival:
                SU_SetTeamPositions();
                break;
        }
    }

    ///<summary>
    /// Deathmatch ScoreBoard
    ///</summary>
    private void AddItemToDM_ScoreBoard(ScoreBoardEntry scoreBoardEntry)
    {
        GameObject entry = Instantiate(DM_ScoreBoard.listItemPrefab);
        entry.transform.SetParent(DM_ScoreBoard.listHolder);
        // SetParent keeps world placement by default, so the scale is reset to one after
        // reparenting.
        entry.transform.localScale = Vector3.one;

        int index = 0;

        // Column order is shared with the rest of the class: child 0 name, 1 kills, 2 deaths, 3
        // kills minus deaths (7 kills and 2 deaths show 5). SortListDM_ScoreBoard parses child 3,
        // and UpdateItemToDM_ScoreBoard writes the same indices.
        entry.transform.GetChild(index++).GetComponent<Text>().text = scoreBoardEntry.name;
        entry.transform.GetChild(index++).GetComponent<Text>().text = scoreBoardEntry.kills.ToString();
        entry.transform.GetChild(index++).GetComponent<Text>().text = scoreBoardEntry.deaths.ToString();
        entry.transform.GetChild(index++).GetComponent<Text>().text = (scoreBoardEntry.kills - scoreBoardEntry.deaths).ToString();

        SetBgIfHasTeams(entry, scoreBoardEntry);

        // Storing the row transform on the entry lets later updates and removals reach it through
        // scoreBoardEntries.
        scoreBoardEntry.reference = entry.transform;
    }

    private void AddItemToSU_ScoreBoard(ScoreBoardEntry scoreBoardEntry)
    {
        GameObject entry = Instantiate(SU_ScoreBoard.listItemPrefab);
        entry.transform.SetParent(SU_ScoreBoard.listHolder);
        entry.transform.localScale = Vector3.one;

        // SU rows put the name in child 0 and lives in child 1, which SortListSU_ScoreBoard
        // parses.
        entry.transform.GetChild(0).GetComponent<Text>().text = scoreBoardEntry.name;
        entry.transform.GetChild(1).GetComponent<Text>().text = scoreBoardEntry.lives.ToString();

        // At zero or fewer lives the lives text is hidden and child 2 is shown in its place.
        if(scoreBoardEntry.lives <= 0)
        {
            entry.transform.GetChild(1).gameObject.SetActive(false);
            entry.transform.GetChild(2).gameObject.SetActive(true);
        }

        SetBgIfHasTeams(entry, scoreBoardEntry);

        scoreBoardEntry.reference = entry.transform;
    }

    private void UpdateItemToDM_ScoreBoard(ScoreBoardEntry scoreBoardEntry, int entryIndex)
    {
        // The row comes from the stored entry, so entryIndex must still match the position found
        // in OnRoomPropertiesUpdate.
        Transform entry = scoreBoardEntries[entryIndex].reference;

        entry.transform.GetChild(0).GetComponent<Text>().text = scoreBoardEntry.name;
        entry.transform.GetChild(1).GetComponent<Text>().text = scoreBoardEntry.kills.ToString();
        entry.transform.GetChild(2).GetComponent<Text>().text = scoreBoardEntry.deaths.ToString();
        entry.transform.GetChild(3).GetComponent<Text>().text = (scoreBoardEntry.kills - scoreBoardEntry.deaths).ToString();

        // Only kills and deaths are copied back; DM_SetTeamPositions and GetMyRank read these
        // stored values.
        scoreBoardEntries[entryIndex].kills = scoreBoardEntry.kills;
        scoreBoardEntries[entryIndex].deaths = scoreBoardEntry.deaths;
    }

    private void UpdateItemToSU_ScoreBoard(ScoreBoardEntry scoreBoardEntry, int entryIndex)
    {
        Transform entry = scoreBoardEntries[entryIndex].reference;

        entry.transform.GetChild(0).GetComponent<Text>().text = scoreBoardEntry.name;
        entry.transform.GetChild(1).GetComponent<Text>().text = scoreBoardEntry.lives.ToString();

        if (scoreBoardEntry.lives <= 0)
        {
            entry.transform.GetChild(1).gameObject.SetActive(false);
            entry.transform.GetChild(2).gameObject.SetActive(true);
        }

        // The stored lives feed SU_SetTeamPositions and the game-over count, which runs after
        // every survival update.
        scoreBoardEntries[entryIndex].lives = scoreBoardEntry.lives;

        CheckForSurvivalGameOver();
    }

    public void RemoveScoreboardEntry(int UID)
    {
        if(PhotonNetwork.CurrentRoom == null)
        {
            return;
        }

        int entry_index = scoreBoardEntries.FindIndex(x => x.UID == UID);

        if (entry_index != -1)
        {

            // The game type is read from the room property here, not from the cached field; only
            // the survival variants drop the row, and deathmatch variants leave row and entry in
            // place.
            switch ((int)PhotonNetwork.CurrentRoom.CustomProperties["GameType"])
            {
                case (int)GameRoom.GameType.OpenDeathmatch:
                    break;
                case (int)GameRoom.GameType.OpenTeamDeathmatch:
                    break;
                case (int)GameRoom.GameType.Deathmatch:
                    break;
                case (int)GameRoom.GameType.TeamDeathmatch:
                    break;
                case (int)GameRoom.GameType.Survival:
                    RemoveItemFromSU_ScoreBoard(entry_index);
                    break;
                case (int)GameRoom.GameType.TeamSurvival:
                    RemoveItemFromSU_ScoreBoard(entry_index);
                    break;
            }

        }
    }

    private void RemoveItemFromSU_ScoreBoard(int entryIndex)
    {
        Transform entry = scoreBoardEntries[entryIndex].reference;
        // The UI row is destroyed and its entry removed, so every later entry's index shifts down
        // by one.
        Destroy(entry.gameObject);

        scoreBoardEntries.Remove(scoreBoardEntries[entryIndex]);

        // With one player fewer, the alive count is checked again.
        CheckForSurvivalGameOver();
    }

    private void SortListDM_ScoreBoard()
    {
        // Bubble sort over the rows' sibling order, descending by the number shown in column 3;
        // after pass i the i+1 smallest values sit at the bottom. The text is parsed at each
        // comparison, so that column must hold an integer.
        int index = 3;

        // With 0 or 1 rows the outer loop doesn't run.
        for (int i = 0; i < DM_ScoreBoard.listHolder.childCount - 1; i++)
        {
            for(int j = 0; j < DM_ScoreBoard.listHolder.childCount - i - 1; j++)
            {
                if(int.Parse(DM_ScoreBoard.listHolder.GetChild(j).GetChild(index).GetComponent<Text>().text) < int.Parse(DM_ScoreBoard.listHolder.GetChild(j + 1).GetChild(index).GetComponent<Text>().text))
                {
                    // Swapping sibling indices changes what GetChild returns, so the next
                    // comparison at j+1 sees the row that just moved down.
                    Swap(DM_ScoreBoard.listHolder.GetChild(j), DM_ScoreBoard.listHolder.GetChild(j + 1));
                }
            }
        }
    }

    private void SortListSU_ScoreBoard()
    {
        // Same descending bubble sort, keyed on column 1 (lives).
        int index = 1;

        for (int i = 0; i < SU_ScoreBoard.listHolder.childCount - 1; i++)
        {
            for (int j = 0; j < SU_ScoreBoard.listHolder.childCount - i - 1; j++)
            {
                if (int.Parse(SU_ScoreBoard.listHolder.GetChild(j).GetChild(index).GetComponent<Text>().text) < int.Parse(SU_ScoreBoard.listHolder.GetChild(j + 1).GetChild(index).GetComponent<Text>().text))
                {
                    Swap(SU_ScoreBoard.listHolder.GetChild(j), SU_ScoreBoard.listHolder.GetChild(j + 1));
                }
            }
        }
    }

    /// <summary>
    /// Sums kills minus deaths per team, and entries on a team other than 0 or 1 count for neither.
    /// Example: team 0 rows with 5/2 and 1/3 give 3 + (-2) = 1.
    /// </summary>
    private void DM_SetTeamPositions()
    {
        int t0 = 0;
        int t1 = 0;

        for (int i = 0; i < scoreBoardEntries.Count; i++)
        {
            if (scoreBoardEntries[i].team == 0)
            {
                t0 += scoreBoardEntries[i].kills - scoreBoardEntries[i].deaths;
            }
            else if (scoreBoardEntries[i].team == 1)
            {
                t1 += scoreBoardEntries[i].kills - scoreBoardEntries[i].deaths;
            }
        }

        DM_ScoreBoard.score_t0.text = t0.ToString();
        DM_ScoreBoard.score_t1.text = t1.ToString();

        // On a tie only the tie icon changes and the animator's firstTeam keeps its old value;
        // otherwise firstTeam is set to the leading team's id.
        if(t0 == t1)
        {
            DM_ScoreBoard.tieIcon.SetActive(true);
        }
        else if (t0 > t1)
        {
            DM_ScoreBoard.tieIcon.SetActive(false);
            DM_ScoreBoard.TeamNameAnimator.SetInteger("firstTeam", 0);
        }
        else
        {
            DM_ScoreBoard.tieIcon.SetActive(false);
            DM_ScoreBoard.TeamNameAnimator.SetInteger("firstTeam", 1);
        }
    }

    /// <summary>
    /// Same layout as DM_SetTeamPositions but totals lives, and it also counts members per team so
    /// that a team with no players is never taken as wiped out.
    /// </summary>
    private void SU_SetTeamPositions()
    {
        int t0 = 0;
        int t1 = 0;
        int n0 = 0;
        int n1 = 0;

        for (int i = 0; i < scoreBoardEntries.Count; i++)
        {
            if (scoreBoardEntries[i].team == 0)
            {
                t0 += scoreBoardEntries[i].lives;
                n0++;
            }
            else if (scoreBoardEntries[i].team == 1)
            {
                t1 += scoreBoardEntries[i].lives;
                n1++;
            }
        }

        SU_ScoreBoard.score_t0.text = t0.ToString();
        SU_ScoreBoard.score_t1.text = t1.ToString();

        if (t0 == t1)
        {
            SU_ScoreBoard.tieIcon.SetActive(true);
        }
        else if (t0 > t1)
        {
            SU_ScoreBoard.tieIcon.SetActive(false);
            SU_ScoreBoard.TeamNameAnimator.SetInteger("firstTeam", 0);
        }
        else
        {
            SU_ScoreBoard.tieIcon.SetActive(false);
            SU_ScoreBoard.TeamNameAnimator.SetInteger("firstTeam", 1);
        }

        ///   Check Game over : survival, when a team with players has no lives left
        if((n0 > 0 && t0 == 0) || (n1 > 0 && t1 == 0))
        {
            // Reached, for example, when team 0 has two players both at 0 lives (n0 = 2, t0 = 0).
            inGameTimeManager.GameOverEvents();
        }
    }

    private ScoreBoardEntry PlayerKDToSBEntry(int UID, PlayerKD info)
    {
        // Maps the tracker's fields n, k, d, l and t to name, kills, deaths, lives and team;
        // reference stays null until a row is made.
        return new ScoreBoardEntry() { UID = UID, name = info.n, kills = info.k, deaths = info.d, lives = info.l, team = info.t };
    }

    private void Swap(Transform s1, Transform s2)
    {
        // Only called with adjacent siblings: with s1 at 2 and s2 at 3, s1 moves to 3, pushing s2
        // to 2, and s2 is then set to 2, where it already is.
        int index = s1.GetSiblingIndex();
        s1.SetSiblingIndex(s2.GetSiblingIndex());
        s2.SetSiblingIndex(index);
    }

    private void SetBgIfHasTeams(GameObject entry, ScoreBoardEntry sb)
    {
        // Colors the row's own Image by team: 0 blue, 1 red, and any other value keeps the prefab
        // color.
        Image bg = entry.GetComponent<Image>();

        if(sb.team == 0)
        {
            bg.color = InfoContainer.color_TeamBlue;
        }
        if (sb.team == 1)
        {
            bg.color = InfoContainer.color_TeamRed;
        }

        ///  Blink for player team or individual
        if (GameTypeData.GetGameTypeProperties((GameRoom.GameType)((int)PhotonNetwork.CurrentRoom.CustomProperties["GameType"])).hasTeams)
        {
            // In team modes every row's background joins the overlay's images list.
            InGameOverlayManager.instance.ScoreboardOverlayScreen.images.Add(bg);
        }
        else
        {
            // Without teams only the local player's row is added and turned green; every other row
            // loses its background.
            if(sb.UID == InfoContainer.MyUID)
            {
                InGameOverlayManager.instance.ScoreboardOverlayScreen.images.Add(bg);
                bg.color = InfoContainer.color_GoodGreen;
            }
            else
            {
                bg.enabled = false;
            }
        }
    }

    /// <summary>
    /// Shows a board, sets its heading, and shows the team names only when showTeams is true.
    /// </summary>
    private void SetScoreboardProperties(ScoreBoard scoreBoard, string heading, bool showTeams)
    {
        scoreBoard.mainContainerObject.SetActive(true);
        scoreBoard.ScoreBoardHeading.text = heading;
        scoreBoard.TeamNamesHolder.SetActive(showTeams);
    }

    /// <summary>
    /// Counts entries with lives above 0 and ends the game once one or none remain. Example: lives
    /// 2, 0, 0 give alive_count 1 and call GameOverEvents. This also runs in team survival, next to
    /// the team check.
    /// </summary>
    private void CheckForSurvivalGameOver()
    {
        int alive_count = 0;

        for (int i = 0; i < scoreBoardEntries.Count; i++)
        {
            if (scoreBoardEntries[i].lives > 0)
            {
                alive_count++;
            }
        }

        if (alive_count <= 1)
        {
            inGameTimeManager.GameOverEvents();
        }
    }

    ///<summary>
    /// Methods for Accomplishments
    ///</summary>
    public int GetMyRank()
    {
        // Rank is 1 plus the number of other tracked players with a strictly higher kills minus
        // deaths, so ties share a rank. Example: with my 3 and others at 5, 3 and 1, rank is 2. An
        // entry for the local UID must exist.
        int rank = 1;

        int myUID = InfoContainer.MyUID;

        int my_kills = scoreBoardEntries.Find(x => x.UID == myUID).kills;
        int my_deaths = scoreBoardEntries.Find(x => x.UID == myUID).deaths;
        int my_diff = my_kills - my_deaths;

        // Walks the room's "#" keys but counts only UIDs that also have an entry, skipping the
        // local player.
        foreach (string key in PhotonNetwork.CurrentRoom.CustomProperties.Keys)
        {
            if (key.ToString()[0].ToString() == "#")
            {
                int UID = int.Parse(key.Substring(1));

                int entry_index = scoreBoardEntries.FindIndex(x => x.UID == UID);

                if (entry_index != -1 && UID != myUID)
                {
                    int kills = scoreBoardEntries.Find(x => x.UID == UID).kills;
                    int deaths = scoreBoardEntries.Find(x => x.UID == UID).deaths;
                    int diff = kills - deaths;

                    if (my_diff < diff)
                    {
                        rank++;
                    }
                }
            }
        }

        return rank;
    }

    public int GetMyKills()
    {
        // Reads the stored entry for InfoContainer.MyUID, which must exist, as it must in
        // GetMyDeaths.
        int myUID = InfoContainer.MyUID;

        return scoreBoardEntries.Find(x => x.UID == myUID).kills;
    }

    public int GetMyDeaths()
    {
        int myUID = InfoContainer.MyUID;

        return scoreBoardEntries.Find(x => x.UID == myUID).deaths;
    }

    public int GetPlayersWereInRoom()
    {
        // Counts every "#<UID>" key in the room properties, whether or not a row was made for it.
        int count = 0;
        foreach (string key in PhotonNetwork.CurrentRoom.CustomProperties.Keys)
        {
            if (key.ToString()[0].ToString() == "#")
            {
                count++;
            }
        }

        return count;
    }
}
