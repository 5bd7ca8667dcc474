/*
 * One row of the room's player list; SetPlayerDetails copies the lobby player's name into the
 * row's text.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerListItem : MonoBehaviour
{
    public Text playerName;

    public void SetPlayerDetails(LobbyPlayer lobbyPlayer)
    {
        playerName.text = lobbyPlayer.playerName;
    }
}
