/*
 * Destroys its GameObject over Photon after destroyTime seconds or on a DestroyMe call or RPC;
 * only the owner or master client issues the destroy, and the check repeats every second while the
 * object exists.
 */
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyFromNetwork : MonoBehaviour
{
    public float destroyTime = -1;

    private void OnEnable()
    {
        // -1 turns the timer off.
        if (destroyTime != -1)
        {
            Invoke("DestroyMe", destroyTime);
        }
    }

    [PunRPC]
    public void DestroyMe()
    {
        StartCoroutine(DestroyChecker());
    }

    private IEnumerator DestroyChecker()
    {
        if(GetComponent<PhotonView>().IsMine || PhotonNetwork.IsMasterClient)
        {
            if (gameObject != null)
            {
                PhotonNetwork.Destroy(gameObject);
            }
        }

        yield return new WaitForSeconds(1);
        if (gameObject != null)
        {
            StartCoroutine(DestroyChecker());
        }
    }
}
