/*
 * Places lobby players into a fixed array of slots, each with a spawn point and a name button.
 * Adding a player takes the first free slot, shows that slot's button with name and rank icon, and
 * spawns an avatar above the spot that drops down. Removing a player clears the slot, destroys the
 * avatar and hides the button. Skins and team or colour come from the player's custom properties,
 * and UpdatePlayerSkins reapplies them to every filled slot. The slot index links the position
 * array to the button holder's children, so both must be in the same order.
 */
using System.Collections;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using TMPro;

[System.Serializable]
public class PlayerAvatar
{
    public Player player;
    public GameObject UI;
    public GameObject avatar;
}

[System.Serializable]
public class PlayerAvatarPosition
{
    public Transform location;
    public PlayerAvatar playerAvatar;
}


public class RoomLobbyPlayerSpawner : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so it stays null until this object's Start has run.
    /// </summary>
    public static RoomLobbyPlayerSpawner instance;

    GameObject myPlayerAvatar;
    public ProgressionInfo_SO progressionData;

    [Space]
    public PlayerAvatarPosition[] playerAvatarPositions;

    [Space]
    public Transform playerNameButtonHolder;
    public Transform myPlayerLocation;
    public GameObject playerAvatarPrefab;

    public float dropHeight;
    public float dropvelocity = 5;

    [Space]
    public ManagerPlayerOptionsWindow managerPlayerOptionsWindow; 

    // Start is called before the first frame update
    void Start()
    {
        instance = this;

    }

    public void AddPlayerAvatar(Player player)
    {
        PlayerAvatar playerAvatar = new PlayerAvatar();
        playerAvatar.player = player;

        int vacentLocationIndex = FindVacentLocation();

        playerAvatar.UI = playerNameButtonHolder.GetChild(vacentLocationIndex).gameObject;
        // The spawn height grows with the slot index: for slot 2 with dropHeight 10, the avatar
        // starts 10 + 2 × 5 = 20 units above its spot before getting a downward velocity of
        // dropvelocity.
        playerAvatar.avatar = Instantiate(
            playerAvatarPrefab,
            playerAvatarPositions[vacentLocationIndex].location.position + Vector3.up * dropHeight + Vector3.up * vacentLocationIndex * 5,
            Quaternion.identity
            );
        playerAvatar.avatar.GetComponent<Rigidbody>().velocity = Vector3.down * dropvelocity;

        playerAvatarPositions[vacentLocationIndex].playerAvatar = playerAvatar;

        SetAvatarSkin(playerAvatar.player, playerAvatar.avatar);

        SetUI(playerAvatar.player, playerAvatar.UI);
    }

    public void RemovePlayerAvatar(Player player)
    {
        foreach (PlayerAvatarPosition position in playerAvatarPositions)
        {
            if (position.playerAvatar != null && position.playerAvatar.player == player)
            {
                Destroy(position.playerAvatar.avatar);
                RemoveUI(position.playerAvatar.UI);
                position.playerAvatar = null;
            }
        }
    }
    public void RemoveAll()
    {
        foreach (PlayerAvatarPosition position in playerAvatarPositions)
        {
            if (position.playerAvatar != null)
            {
                Destroy(position.playerAvatar.avatar);
                RemoveUI(position.playerAvatar.UI);
            }
                
            // Clears every slot, including those already empty.
            position.playerAvatar = null;
        }

    }

    public void AddMyPlayer(Player player)
    {

    }

    public void UpdatePlayerSkins()
    {
        foreach (PlayerAvatarPosition position in playerAvatarPositions)
        {
            if (position != null && position.playerAvatar != null && position.playerAvatar.player != null)
            {
                SetAvatarSkin(position.playerAvatar.player, position.playerAvatar.avatar);
            }
        }
    }

    void SetAvatarSkin(Player player, GameObject avatarObject)
    {
        CharacterAttributesManager attributeManager = avatarObject.GetComponent<CharacterAttributesManager>();
        // head and body must be ints on every player; team is read when teams are enabled, and
        // color otherwise.
        attributeManager.SetHeadType((int)player.CustomProperties["head"]);
        attributeManager.SetBodyType((int)player.CustomProperties["body"]);
        if (TeamManager.teamsEnabled)
        {
            attributeManager.SetCharacterTeam((int)player.CustomProperties["team"]);
        }
        else
        {
            attributeManager.SetCharacterColor((int)player.CustomProperties["color"]);
        }
    }

    private void SetUI(Player player, GameObject UI)
    {
        UI.SetActive(true);

        // Listeners are cleared first because the same button object is reused by whichever player
        // takes this slot next.
        UI.GetComponent<Button>().onClick.RemoveAllListeners();
        UI.GetComponent<Button>().onClick.AddListener(() => managerPlayerOptionsWindow.PlayerNameButtonHit(player.ActorNumber) );
        UI.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = player.NickName;

        // If exp is missing, the rank icon keeps its previous sprite and only a log line is
        // written.
        if (player.CustomProperties["exp"] != null)
        {
            int exp = (int)player.CustomProperties["exp"];
            int level = progressionData.GetLevelByExp(exp);

            UI.transform.GetChild(1).GetComponent<Image>().sprite = progressionData.GetRankDetailsAtLevel(level).simple;
        }
        else
        {
            Debug.Log("error in recieving exp");
        }
    }

    void RemoveUI(GameObject UI)
    {
        if(UI != null)
        {
            UI.SetActive(false);
        }
        
    }

    /// <summary>
    /// Returns the first free slot; when all slots are filled, it logs an error and returns 0, so
    /// the new player overwrites slot 0's record.
    /// </summary>
    int FindVacentLocation() 
    {
        for (int i = 0; i < playerAvatarPositions.Length; i++)
        {
            if (playerAvatarPositions[i].playerAvatar == null)
            {
                return i;
            }
            else if (playerAvatarPositions[i].playerAvatar.player == null)
            {
                return i;
            }
        }

        Debug.LogError("Mannn this was not suppoed to happen !!!!!!");
        return 0; 
    }
}
