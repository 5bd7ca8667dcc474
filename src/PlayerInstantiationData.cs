/*
 * Unpacks spawn data into named fields. The array must hold head, body, colour, team, teams flag
 * and uid in that order, and a shorter array or mismatched types throw.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using Photon.Pun;

public class PlayerInstantiationData
{
    public int headType;
    public int bodyType;
    public int color;
    public int team;
    public bool teamsEnabled;
    public int uid;

    public static PlayerInstantiationData PrepareDataObject(object[] data)
    {
        return new PlayerInstantiationData()
        {
            headType = (int)data[0],
            bodyType = (int)data[1],
            color = (int)data[2],
            team = (int)data[3],
            teamsEnabled = (bool)data[4],
            uid = (int)data[5]
        };
    }
}
