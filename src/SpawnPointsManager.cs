/*
 * Gives spawn positions from the children of two holders, blue for team 0 and red for team 1,
 * raised above the chosen marker. Marker meshes are hidden in Awake.
 */
using UnityEngine;

public class SpawnPointsManager : MonoBehaviour
{
    public Transform BlueSpawnsHolder;
    public Transform RedSpawnsHolder;

    /// <summary>
    /// Added as world up to every returned point.
    /// </summary>
    private const float upwardsModifier = 8f;

    private void Awake()
    {
        MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer r in renderers)
        {
            r.enabled = false;
        }
    }

    public Vector3 GetRandomSpawnLocation()
    {
        if (Random.value > 0.5f)
        {
            // Each holder is picked about half the time, then any child index from 0 to
            // childCount-1, as the int Random.Range excludes its upper bound.
            return BlueSpawnsHolder.GetChild(Random.Range(0, BlueSpawnsHolder.childCount)).position + Vector3.up * upwardsModifier;
        }
        else
        {
            return RedSpawnsHolder.GetChild(Random.Range(0, RedSpawnsHolder.childCount)).position + Vector3.up * upwardsModifier;
        }
    }

    public Vector3 GetTeamSpawnLocation(int teamId)
    {
        switch (teamId)
        {
            case 0:
                return BlueSpawnsHolder.GetChild(Random.Range(0, BlueSpawnsHolder.childCount)).position + Vector3.up * upwardsModifier;
            case 1:
                return RedSpawnsHolder.GetChild(Random.Range(0, RedSpawnsHolder.childCount)).position + Vector3.up * upwardsModifier;
            default:
                // Unknown team ids log an error and return Vector3.zero.
                Debug.LogError("Well you messed up with the spawns !");
                break;
        }

        return Vector3.zero;
    }
}
