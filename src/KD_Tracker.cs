/*
 * Keeps each player's kills, deaths, lives and team as a JSON string in the room's custom
 * properties. Each key is "#" followed by the player's UID, so every client can rebuild the
 * scoreboard from room properties alone. At start the local player's record is written once the
 * room exists and InGameTimeManager has assigned a team. AddKill and AddDeath each read the stored
 * record, change it and write it back, or create it if it is missing.
 */
using UnityEngine;
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class PlayerKD
{
    public string n;
    public int k;
    public int d;
    public int l;
    /// <summary>
    /// Starts at -1 until a record is built. Every record written here fills t from the player's
    /// "team" property.
    /// </summary>
    public int t = -1;
}

public class KD_Tracker : MonoBehaviour
{
    public static KD_Tracker instance;

    string playerUniqueId;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        playerUniqueId = "#" + InfoContainer.MyUID.ToString();

        StartCoroutine(SetDefaultsAtStart());
    }

    int GetInitialLives()
    {
        // Parses the RoomLives enum member's name without its first character as the starting
        // number of lives.
        return int.Parse(((GameRoom.Lives)PhotonNetwork.CurrentRoom.CustomProperties["RoomLives"]).ToString().Substring(1));
    }

    IEnumerator SetDefaultsAtStart() {
        if (PhotonNetwork.CurrentRoom == null)
        {
            yield return new WaitForSeconds(1);
            // Without a room, starts a fresh copy of this coroutine one second later and lets the
            // current one end.
            StartCoroutine(SetDefaultsAtStart());
        }
        else {
            // Polls every 0.05 seconds because the record includes the team, which exists only
            // after CheckAndAssignTeams.
            while (!InGameTimeManager.instance.teamAssigned) {
                yield return new WaitForSeconds(0.05f);
            }
            Debug.Log("Registered !");
            PlayerKD p = new PlayerKD() { n = PhotonNetwork.LocalPlayer.NickName, l = GetInitialLives(), t = (int)PhotonNetwork.LocalPlayer.CustomProperties["team"] };
            PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable { { playerUniqueId, JsonUtility.ToJson(p) } });
        }
    }

    public void AddKill() {
        if (InGameTimeManager.instance.gameOver) {
            return;
        }

        if (PhotonNetwork.CurrentRoom != null)
        {
            if (PhotonNetwork.CurrentRoom.CustomProperties[playerUniqueId] == null)
            {
                // If no record exists yet, the first kill creates one with one kill and full
                // lives.
                PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable { { playerUniqueId, JsonUtility.ToJson(new PlayerKD() { n = PhotonNetwork.LocalPlayer.NickName, k = 1, d = 0, l = GetInitialLives(), t = (int)PhotonNetwork.LocalPlayer.CustomProperties["team"] }) } });
            }
            else
            {
                PlayerKD p = GetPlayerInfoByUID(InfoContainer.MyUID);
                p.k += 1;
                PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable { { playerUniqueId, JsonUtility.ToJson(p) } });
            }
        }
    }

    public void AddDeath()
    {
        // Deaths are not counted in zombie mode or after the game is over.
        if (ZombieModeManager.instance.zombieModeEnabled || InGameTimeManager.instance.gameOver)
        {
            return;
        }

        if (PhotonNetwork.CurrentRoom != null)
        {
            if (PhotonNetwork.CurrentRoom.CustomProperties[playerUniqueId] == null)
            {
                // A first death with no stored record creates one with one death and one life
                // already taken away.
                PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable { { playerUniqueId, JsonUtility.ToJson(new PlayerKD() { n = PhotonNetwork.LocalPlayer.NickName, k = 0, d = 1, l = GetInitialLives() - 1, t = (int)PhotonNetwork.LocalPlayer.CustomProperties["team"] }) } });
            }
            else
            {
                PlayerKD p = GetPlayerInfoByUID(InfoContainer.MyUID);
                p.d += 1;
                p.l -= 1;
                PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable { { playerUniqueId, JsonUtility.ToJson(p) } });
            }
        }
    }

    public List<PlayerKD> GetScoreList()
    {
        List<PlayerKD> l = new List<PlayerKD>();

        Hashtable roomProp = PhotonNetwork.CurrentRoom.CustomProperties;
        foreach (var i in roomProp.Keys)
        {
            // Only keys starting with "#" hold player records; other room properties are skipped.
            if (i.ToString()[0].ToString() == "#")
            {
                string s = (string)roomProp[i];
                PlayerKD p = JsonUtility.FromJson<PlayerKD>(s);
                l.Add(p);
            }
        }
        return l;
    }

    public static PlayerKD GetPlayerInfoByUID(int UID)
    {
        // Returns null when the room has no record for this UID.
        if (PhotonNetwork.CurrentRoom.CustomProperties["#" + UID.ToString()] == null)
        {
            return null;
        }
        else
        {
            return JsonUtility.FromJson<PlayerKD>((string)PhotonNetwork.CurrentRoom.CustomProperties["#" + UID.ToString()]);
        }
    }

}
