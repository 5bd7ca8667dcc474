/*
 * Keeps a shield for 20 seconds, plays its shrink animation for one second, then lets the owner
 * remove it over the network; one second later any copy still present is destroyed locally.
 */
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShieldGrenade : MonoBehaviour
{
    private PhotonView photonView;
    private Animator anim;
    void Start()
    {
        photonView = GetComponent<PhotonView>();
        anim = GetComponent<Animator>();
        StartCoroutine(ShieldTimer());
    }


    private IEnumerator ShieldTimer()
    {
        yield return new WaitForSeconds(20f);
        anim.SetTrigger("shrink");
        yield return new WaitForSeconds(1);

        if (photonView.IsMine)
            PhotonNetwork.Destroy(gameObject);

        yield return new WaitForSeconds(1f);
        if (this.gameObject != null)
            Destroy(gameObject);
    }
}
