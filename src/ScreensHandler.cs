/*
 * Shows one menu screen at a time: SetScreen hides every child of MenuScreensHolder and then
 * enables the requested one, and Awake opens the create/join screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScreensHandler : MonoBehaviour
{
    public Transform MenuScreensHolder;

    [Space]
    public GameObject CreateJoinScreen;
    public GameObject CreateRoomScreen;
    public GameObject SelectRoomScreen;
    public GameObject RoomLobbyScreen;
    public GameObject SelectCharacetrScreen;
    public GameObject SettingsScreen;
    public GameObject OfflineModeScreen;
    public GameObject CustomizeControlsScreen;
    public GameObject EnterYourNameScreen;
    public GameObject PlayerInfoScreen;

    private void Awake()
    {
        SetScreen(CreateJoinScreen);
         
    }

    public void SetScreen(GameObject screen)
    {
        foreach (Transform scr in MenuScreensHolder)
        {
            scr.gameObject.SetActive(false);
        }

        // The requested screen is enabled even if it is not a child of the holder.
        screen.SetActive(true);
    }

    

}
