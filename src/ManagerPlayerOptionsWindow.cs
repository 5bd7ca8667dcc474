/*
 * A pop-up panel for acting on one lobby player. Awake caches the first child as the window and
 * hides it, a player's name button opens it for that player, and the kick button closes
 * actionPlayer's connection through PhotonNetwork and hides the panel again. FindPlayerByActorNumber searches the spawner's avatar slots for the player with
 * a given actor number.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Photon.Pun;
using Photon.Realtime;

public class ManagerPlayerOptionsWindow : MonoBehaviour
{
    public RoomLobbyPlayerSpawner roomLobbyPlayerSpawner;

    PlayerAvatar playerAvatar;

    GameObject window;

    Player actionPlayer;

    RectTransform rectTransform;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        window = transform.GetChild(0).gameObject;
        ShowWindow(false);
    }

    public void PlayerNameButtonHit(int actorNumber)
    {
        playerAvatar = FindPlayerByActorNumber(actorNumber);
        actionPlayer = playerAvatar.player;
        ShowWindow(true);
    }

    public void _KickPlayer_Button()
    {
        PhotonNetwork.CloseConnection(actionPlayer);
        ShowWindow(false);
    }
    public void ShowWindow(bool state)
    {
        window.SetActive(state);

    }

    PlayerAvatar FindPlayerByActorNumber(int id)
    {
        foreach (PlayerAvatarPosition position in roomLobbyPlayerSpawner.playerAvatarPositions)
        {
            // Empty slots and slots whose avatar has no player are skipped; if nothing matches, an
            // error is logged and null is returned.
            if (position.playerAvatar!= null && position.playerAvatar.player != null)
            {
                if(position.playerAvatar.player.ActorNumber == id)
                    return position.playerAvatar;
            }
        }
        
        Debug.LogError("Yeah this should not happen either !!!!!!!");
        return null;
    }
}
