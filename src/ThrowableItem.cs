/*
 * Drives a thrown item across clients: on enable it applies the launch velocity from
 * InstantiationData index 0 and, if an ItemExplosionTimer is attached, passes it the owner flag
 * and starts its fuse with the time from index 1. Trigger contacts after the allowed count is used
 * up make the owner send position and velocity to the others, and a tumble sound plays on each
 * sync.
 */
using UnityEngine;
using Photon.Pun;

public class ThrowableItem : MonoBehaviour
{
    public LayerMask groundLayermask;

    PhotonView photonView;
    Rigidbody rb;
    bool velocityReduced = false;
    public AudioSource audioSource;

    public int allowedCollsionCount = 0;
    ItemExplosionTimer itemExplosionTimer;

    void OnEnable()
    {
        GetReferences();
        SyncProperties();
    }

    void GetReferences()
    {
        photonView = GetComponent<PhotonView>();
        rb = GetComponent<Rigidbody>();
        itemExplosionTimer = GetComponent<ItemExplosionTimer>();
    }

    void SyncProperties()
    {
        rb.velocity = (Vector3)photonView.InstantiationData[0];
        if(itemExplosionTimer != null)
        {
            itemExplosionTimer.isMine = photonView.IsMine;
            itemExplosionTimer.StartCoroutine(itemExplosionTimer.ExplosionTimeCounter((float)photonView.InstantiationData[1]));
        }
    }

    void FixedUpdate()
    {
        CheckForGround();
    }

    void CheckForGround()
    {
        Debug.DrawRay(transform.position, Vector3.down * .2f);
        RaycastHit hit;
        if (Physics.Raycast(transform.position, Vector3.down, out hit, .2f, groundLayermask))
        {
            // Only a ground hit on layer 8 slows the item, and only once, to 60% of its velocity.
            if(hit.transform.gameObject.layer == 8)
            {
                ReduceVelocity();
            }
        }
    }
    void ReduceVelocity()
    {
        if (!velocityReduced)
        {
            rb.velocity = rb.velocity * .6f;
            velocityReduced = true;
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        // The first allowedCollsionCount trigger contacts are only counted down; each later one
        // makes the owner schedule a sync 0.1 seconds on.
        if(allowedCollsionCount == 0)
        {
            if (photonView.IsMine)
            {
                Invoke("CallSyncRPC", .1f);
            }
        }
        else
        {
            allowedCollsionCount -= 1;
        }
    }
    public void CallSyncRPC()
    {
        PlayTumbleSoundEffect();
        if (photonView.IsMine)
        {
            photonView.RPC("SyncPath", RpcTarget.Others, transform.position, rb.velocity);
        }

    }
    [PunRPC]
    void SyncPath(Vector3 position, Vector3 velocity)
    {
        PlayTumbleSoundEffect();
        if (!photonView.IsMine)
        {
            transform.position = position;
            rb.velocity = velocity;
        }
    }
    void PlayTumbleSoundEffect()
    {
        // Pitch varies between 0.95 and 1.05.
        audioSource.pitch = Random.value * .1f + .95f;
        audioSource.Play();
    }
}
