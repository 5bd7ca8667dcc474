/*
 * Holds one lobby player's name as a plain public field.
 */
using UnityEngine;

public class LobbyPlayer
{
    public string playerName;
}
