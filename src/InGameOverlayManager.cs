/*
 * Holds the in-game overlay screens behind a static instance and advances each screen's alpha
 * every frame. Awake starts on the loading screen and then clears its shouldVisible flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameOverlayManager : MonoBehaviour
{
    public static InGameOverlayManager instance;

    public OverlayScreen connectingOverlayScreen;
    [Space]
    public OverlayScreen loadingOverlayScreen;
    [Space]
    public OverlayScreen disconnectedOverlayScreen;
    [Space]
    public OverlayScreen begainTimerOverlayScreen;
    [Space]
    public OverlayScreen AssignedTeamOverlayScreen;
    [Space]
    public OverlayScreen NotificationOverlayScreen;
    [Space]
    public OverlayScreen ScoreboardOverlayScreen;

    private void Awake()
    {
        // The static instance is set to whichever manager runs Awake last.
        instance = this;
        loadingOverlayScreen.StartWithThisScreen();
        loadingOverlayScreen.shouldVisible = false;
    }

    /// <summary>
    /// All seven screens get UpdateScreenAlpha every frame, visible or not, so a new screen field
    /// needs its own call here.
    /// </summary>
    private void Update()
    {
        loadingOverlayScreen.UpdateScreenAlpha();
        connectingOverlayScreen.UpdateScreenAlpha();
        disconnectedOverlayScreen.UpdateScreenAlpha();
        begainTimerOverlayScreen.UpdateScreenAlpha();
        AssignedTeamOverlayScreen.UpdateScreenAlpha();
        NotificationOverlayScreen.UpdateScreenAlpha();
        ScoreboardOverlayScreen.UpdateScreenAlpha();
    }
}
