using System.Collections;
using UnityEngine;
using Photon.Pun;

public class AirDropManager : MonoBehaviour
{
    public AirDropData_SO airDropData;

    void Start()
    {
        StartCoroutine(DropAirDrops());
    }

    // Only the master client drops, so a new master carries on after the old one leaves.
    IEnumerator DropAirDrops()
    {
        AirdropMode mode = airDropData.airDropModes[0];

        while (!InGameTimeManager.instance.matchHasBegan)
        {
            yield return null;
        }

        if (!mode.startWithDrop)
        {
            yield return new WaitForSeconds(mode.frequency);
        }

        while (true)
        {
            if (PhotonNetwork.IsMasterClient)
            {
                PhotonNetwork.Instantiate(airDropData.AirDropResource.name, InGameTimeManager.instance.spawnPointsManager.GetRandomSpawnLocation(), Quaternion.identity, 0);
            }
            yield return new WaitForSeconds(mode.frequency);
        }
    }
}
