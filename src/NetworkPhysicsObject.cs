/*
 * On the owning client, each trigger enter or exit schedules CallSyncRPC 0.1 seconds later, which
 * sends position, rotation and both velocities to all other clients. Their SyncPhysics overwrites
 * local state with those values, while the owner ignores the call.
 */
using UnityEngine;
using Photon.Pun;

public class NetworkPhysicsObject : MonoBehaviour
{
    PhotonView photonView;
    Rigidbody rb;

    void Awake()
    {
        photonView = GetComponent<PhotonView>();
        rb = GetComponent<Rigidbody>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (photonView.IsMine)
        {
            // Invoke finds the method by its name string, so renaming CallSyncRPC stops this
            // without a compile error.
            Invoke("CallSyncRPC", 0.1f);
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (photonView.IsMine)
        {
            Invoke("CallSyncRPC", 0.1f);
        }
    }

    public void CallSyncRPC()
    {
        photonView.RPC("SyncPhysics", RpcTarget.Others, transform.position, transform.rotation, rb.velocity, rb.angularVelocity);
    }

    [PunRPC]
    void SyncPhysics(Vector3 position, Quaternion rotation, Vector3 velocity, Vector3 angularVelocity)
    {
        if (!photonView.IsMine)
        {
            transform.position = position;
            transform.rotation = rotation;
            rb.velocity = velocity;
            rb.angularVelocity = angularVelocity;
        }
    }

}
