/*
 * Shows up to notifSize colored messages in one text field, oldest at the top. A new message fills
 * the first empty lane. When all lanes are full, the oldest is pushed out and the new one goes
 * last. Every clear re-schedules itself, so messages keep scrolling out one at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

public class NotificationManager : MonoBehaviour
{
    public static NotificationManager instance;
    [Space]
    public Text NotifText;
    public InGameOverlayManager inGameOverlayManager;

    public float defaultClearTime = 5;
    string[] notifs;
    public int notifSize = 3;

    void Awake()
    {
        instance = this;
        // Empty strings mark free lanes; GetEmptyNotifLaneIdx searches for them.
        notifs = new string[notifSize];
        for (int i = 0; i < notifSize; i++) {
            notifs[i] = string.Empty;
        }
    }

    public void SetNotification(string msg, Color col, float duration) {

        int idx = GetEmptyNotifLaneIdx();

        if (idx == -1)
        {
            ClearOldestNotif();
            // For example, with lanes [A, B, C] full, ClearOldestNotif shifts them to [B, C,
            // empty] and the new message takes the last lane.
            notifs[notifs.Length - 1] = "<color=#" + ColorUtility.ToHtmlStringRGB(col) + ">" + msg + "</color>";
        } else {
            notifs[idx] = "<color=#" + ColorUtility.ToHtmlStringRGB(col) + ">" + msg + "</color>";
        }

        inGameOverlayManager.NotificationOverlayScreen.shouldVisible = true;

        // Each new message restarts the clear timer with its own duration.
        CancelInvoke("ClearOldestNotif");
        Invoke("ClearOldestNotif", duration);

        UpdateNotifString();
    }

    void UpdateNotifString() {
        string finalNotifString = string.Empty;

        for (int i = 0; i < notifs.Length; i++) {
            if (i != notifs.Length - 1) {
                finalNotifString += notifs[i] + "\n";
            } else {
                finalNotifString += notifs[i];
            }
        }

        NotifText.text = finalNotifString;
    }

    int GetEmptyNotifLaneIdx() {
        for (int i = 0; i < notifs.Length; i++) {
            if (notifs[i] == string.Empty) {
                return i;
            }
        }
        return -1;
    }
    void ClearOldestNotif()
    {
        for (int i = 0; i < notifs.Length - 1; i++)
        {
            notifs[i] = notifs[i + 1];
        }
        notifs[notifs.Length - 1] = string.Empty;

        UpdateNotifString();

        // Schedules the next clear after defaultClearTime, even when every lane is already empty.
        Invoke("ClearOldestNotif", defaultClearTime);
    }
}
