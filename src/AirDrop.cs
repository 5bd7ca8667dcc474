using UnityEngine;
using Photon.Pun;

public class AirDrop : MonoBehaviour
{
    public AirDropData_SO airDropData;

    PhotonView photonView;
    Rigidbody rb;
    bool landed;
    bool jetpackGiven;

    void Awake()
    {
        photonView = GetComponent<PhotonView>();
        rb = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        // The landing counts only in the room, so a drop that lands while its owner is out of
        // it releases the pickups once the owner is back.
        if (!landed && PhotonNetwork.InRoom && rb.IsSleeping())
        {
            landed = true;
            if (photonView.IsMine)
            {
                ReleasePickups();
            }
        }
    }

    void ReleasePickups()
    {
        int count = airDropData.airDropModes[0].numberOfPickups;
        for (int i = 0; i < count; i++)
        {
            Vector3 around = Quaternion.Euler(0, 360f * i / count, 0) * Vector3.forward * 2;
            PhotonNetwork.Instantiate(airDropData.PickupItemResource.name, transform.position + around, Quaternion.identity, 0);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        CharacterNetworkManager c = other.GetComponent<CharacterNetworkManager>();

        if (landed && !jetpackGiven && c != null && c.isMine)
        {
            jetpackGiven = true;
            c.CallHasJetpack(true);
            photonView.RPC("DestroyMe", RpcTarget.MasterClient);
        }
    }
}
