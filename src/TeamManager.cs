/*
 * Holds the fixed team count and a static teams-enabled flag.
 */
using Photon.Pun;
using UnityEngine;

public class TeamManager : MonoBehaviourPunCallbacks
{
    public const int TotalTeams = 2;

    public static bool teamsEnabled = false;
}
