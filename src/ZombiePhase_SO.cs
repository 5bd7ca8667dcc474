/*
 * Asset listing zombie mode phases, each with a kill count threshold, a count and a maximum speed.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ZombiePhase
{
    public int activationKillCount;
    public int count;
    public int maxSpeed;
}

[CreateAssetMenuAttribute(fileName = "ZombiePhaseData", menuName = "ZombiePhase_scriptableObject", order = 1)]
public class ZombiePhase_SO : ScriptableObject
{
    public List<ZombiePhase> zombieModePhases;
}
