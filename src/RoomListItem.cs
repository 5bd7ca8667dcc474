/*
 * A button for one listed room. SetButtonDetails writes the room's name, game type, map, player
 * count and state into its labels and keeps copies in private fields. The click listener added in
 * Start passes those copies to MainMenuEvents.OnClickSomeRoomButton.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;
using TMPro;

public class RoomListItem : MonoBehaviour
{
    public LevelsData_SO levelsData;

    [Space]
    public Text roomName;
    public Text gameType;
    public Text map;
    public Text playerCount;
    public Text roomState;

    string _roomName;
    GameRoom.Map _map;
    GameRoom.RoomState _roomState;
    int _CurrentPlayers;
    int _MaxPlayers;

    public void SetButtonDetails(GameRoom gameRoom)
    {
        roomName.text = gameRoom.roomName;
        gameType.text = GameRoom.GetGameTypeName(gameRoom.gameType);
        map.text = levelsData.GetMapName(gameRoom.map);
        playerCount.text = gameRoom.currPlayerCount.ToString() +" / " + gameRoom.maxPlayerCount.ToString();
        roomState.text = GameRoom.GetRoomStateName(gameRoom.roomState);

        _roomName = gameRoom.roomName;
        _map = gameRoom.map;
        _roomState = gameRoom.roomState;
        _CurrentPlayers = gameRoom.currPlayerCount;
        _MaxPlayers = gameRoom.maxPlayerCount;
    }

    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => ButtonClicked());
    }
    void ButtonClicked()
    {
        // Looked up by type on every click, so a MainMenuEvents object must exist in the scene;
        // the values sent come from the last SetButtonDetails call.
        FindObjectOfType<MainMenuEvents>().OnClickSomeRoomButton(_roomName, _roomState, _map, _CurrentPlayers, _MaxPlayers);
    }

}
