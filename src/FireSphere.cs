/*
 * One burning patch of a molotov: it flickers its light for about eight seconds, fades, hides
 * itself far below and is then removed over the network by its owner. InstantiationData supplies
 * whether this sphere has light and sound (index 0) and the owner's UID (index 1). The owning
 * client also freezes the sphere in place on all clients once its rigidbody comes to rest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
public class FireSphere : MonoBehaviour
{
    [HideInInspector]
    public int ownerUID = -1;
    public Transform fireParticleTransform;
    public new Light light;
    float radius = 3;
    float positionChangeInterval = .5f;
    Vector3 originalPosition;
    float maxLightIntensity;
    float lightIntensity;
    bool hasLight = false;

    AudioSource audioSource;

    PhotonView photonView;
    Rigidbody rb;
    private void OnEnable()
    {
        maxLightIntensity = light.intensity;
        light.intensity = 0;
        photonView = GetComponent<PhotonView>();
        hasLight = (bool)photonView.InstantiationData[0];
        ownerUID = (int)photonView.InstantiationData[1];
        StartCoroutine(LightGLow());
        light.enabled = hasLight;
        audioSource.enabled = hasLight;
    }
    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        // Awake runs before OnEnable, so audioSource is set before OnEnable toggles it.
        originalPosition = fireParticleTransform.localPosition;
        StartCoroutine(ChangePosition());
        rb = GetComponent<Rigidbody>();
    }

    IEnumerator ChangePosition()
    {
        Vector2 rand = Random.insideUnitCircle;
        // Offsets the fire particles up to half the radius (1.5 units) on the horizontal plane,
        // re-rolled every 0.5 to 1.5 seconds.
        fireParticleTransform.localPosition = originalPosition + new Vector3(rand.x, 0, rand.y) * radius / 2;
        yield return new WaitForSeconds(positionChangeInterval + Random.value);
        StartCoroutine(ChangePosition());
    }

    IEnumerator LightGLow()
    {
        yield return new WaitForSeconds(.5f);
        // 32 steps of 0.25 seconds give 8 seconds of flicker between 0.5 and 1.0 of full
        // intensity.
        for (int i = 0; i < 32; i++)
        {
            yield return new WaitForSeconds(.25f);
            if (hasLight)
            {
                lightIntensity = Random.value * 0.5f + .5f;
            }
        }
        lightIntensity = 0;
        yield return new WaitForSeconds(.3f);
        if (hasLight)
        {
            // Detached before the sphere moves away so the light fades in place during its last 2
            // seconds.
            light.transform.SetParent(null);
            Destroy(light.gameObject, 2f);
        }
        transform.position = Vector3.down * 999;
        yield return new WaitForSeconds(2f);
        if (photonView.IsMine)
        {
            PhotonNetwork.Destroy(gameObject);
        }
    }

    void Update()
    {
        if (hasLight)
        {
            light.intensity = Mathf.Lerp(light.intensity, maxLightIntensity * lightIntensity, Time.deltaTime * 5);
            audioSource.volume = light.intensity / maxLightIntensity;
        }
        // SyncPosition makes the body kinematic, so this RPC is sent only when the body first
        // sleeps.
        if(photonView.IsMine && !rb.isKinematic && rb.IsSleeping())
        {
            photonView.RPC("SyncPosition", RpcTarget.All, transform.position);
        }
        
    }
    [PunRPC]
    void SyncPosition(Vector3 pos)
    {
        transform.position = pos;
        rb.isKinematic = true;
    }
}
