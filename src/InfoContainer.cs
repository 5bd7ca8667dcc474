/*
 * Static state shared across scenes for the local player and the last match: UID and team start at
 * -1, plus match results, experience, why the menu was reopened and which room is being joined.
 * Colours are 0 to 255 channel values divided by 255 to fit Unity's 0 to 1 range.
 */
using UnityEngine;

public class InfoContainer
{
    public static int MyUID   = -1;
    public static int MyTeam  = -1;
    public static MatchStats lastMatchStats;
    public static int lastExp;
    public static int currentExp;

    public enum BackToMenuReason
    {
        none,
        intentional,
        disconnected,
        tooLate,
        matchEnded,
    }


    public const int RoomTTL = 30000;
    public const double MatchStartTime = 12.0f;  
    public static BackToMenuReason backToMenuReason;
    public static bool lateJoinToOpenRoom = false;
    public static string joiningRoomName;
    public static string lastMatchRoomName;

    public static Color color_TeamBlue = new Color(0/255f, 165/255f, 81/255f);
    public static Color color_TeamRed = new Color(236/255f, 28/255f, 36/255f);
    public static Color color_BadRed = new Color(237/255f, 28/255f, 36/255f);
    public static Color color_GoodGreen = new Color(57/255f, 181/255f, 74/255f);
    public static Color color_NeutralWhite = new Color(255 / 255f, 255 / 255f, 255 / 255f);

}
