/*
 * Pushes nearby items with an explosion force on every client and, on the owning client only,
 * gives characters and zombies in line of sight an impulse rather than killing them: characters
 * through CallImpulseThrowSync whatever their team, zombies through ImpuseEffect. It plays the
 * clip already set on audioSource at a random pitch and does no camera shake or tutorial events.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
public class ImpulseEffectManager : MonoBehaviour
{
    public LayerMask ItemLayermask;
    public LayerMask PlayerLayerMask;
    public LayerMask explosionRaycastFilter;
    public float effectRadius;
    public float explosionRadius;
    public float explosionForce;
    public float upwardsModifier;
    public AudioSource audioSource;
    PhotonView photonView;
    // Start is called before the first frame update
    void Start()
    {
        MakeExplosionSound();
        photonView = GetComponent<PhotonView>();
        ApplyForceOnItems();
        // Character and zombie impulses are sent only from the owner so each blast is applied once
        // across the network.
        if (photonView.IsMine)
        {
            ExplosionNetworkEffect();
        }
    }

    void ApplyForceOnItems()
    {
        Collider[] cols = Physics.OverlapSphere(transform.position, explosionRadius, ItemLayermask);
        List<Rigidbody> hitRigidBodies = new List<Rigidbody>();
        foreach (var col in cols)
        {
            Rigidbody rb = col.GetComponent<Rigidbody>();
            // Deduplicated because several colliders may share one Rigidbody.
            if (!hitRigidBodies.Contains(rb))
            {
                hitRigidBodies.Add(rb);
            }
        }

        foreach (var item in hitRigidBodies)
        {
            item.AddExplosionForce(explosionForce, transform.position, explosionRadius, upwardsModifier);
            // The 0.1 second delay lets the push take effect before the item's state is sent to
            // other clients.
            item.GetComponent<ThrowableItem>().Invoke("CallSyncRPC", 0.1f);
        }
    }
    void ExplosionNetworkEffect()
    {
        Collider[] cols = Physics.OverlapSphere(transform.position, effectRadius, PlayerLayerMask);
        var filteredCols = RaycastFilter(cols);
        List<GameObject> hitObjects = new List<GameObject>();
        List<PhotonView> hitPhotonViews = new List<PhotonView>();
        List<PhotonView> hitCharacterPhotonViews = new List<PhotonView>();
        List<CharacterNetworkManager> hitCharacterNetworkManagers = new List<CharacterNetworkManager>();
        List<ZombieRagdoll> hitZombieRagdolls = new List<ZombieRagdoll>();

        foreach (var col in filteredCols)
        {
            if (!hitObjects.Contains(col.gameObject))
            {
                hitObjects.Add(col.gameObject);
            }
        }
        foreach (var hitObject in hitObjects)
        {
            PhotonView pv = hitObject.GetComponent<PhotonView>();
            CharacterNetworkManager cnm = hitObject.GetComponent<CharacterNetworkManager>();

            if (pv != null)
            {
                if (cnm == null)
                {
                    hitPhotonViews.Add(pv);
                }
                else
                {
                    hitCharacterPhotonViews.Add(pv);
                    hitCharacterNetworkManagers.Add(cnm);
                }
            }

            // Zombies are expected to carry their ZombieRagdoll on the first child.
            if (hitObject.GetComponent<ZombieController>() != null)
            {
                hitZombieRagdolls.Add(hitObject.transform.GetChild(0).GetComponent<ZombieRagdoll>());
            }
        }
        // Every character in reach is affected, whatever its team.
        foreach (var hitCharacter in hitCharacterNetworkManagers)
        {
            hitCharacter.CallImpulseThrowSync(explosionForce, transform.position, explosionRadius, upwardsModifier);
        }
        foreach (var zombie in hitZombieRagdolls)
        {
            zombie.ImpuseEffect(explosionForce, transform.position, explosionRadius, upwardsModifier);
        }
    }
    List<Collider> RaycastFilter(Collider[] cols)
    {
        List<Collider> filteredCols = new List<Collider>();
        foreach (var col in cols)
        {
            RaycastHit hit;
            Vector3 offset = Vector3.zero;
            // Layer 10 colliders are aimed 1.8 units above their pivot.
            if (col.gameObject.layer == 10)
            {
                offset = Vector3.up * 1.8f;
            }
            Physics.Raycast(transform.position, col.transform.position + offset - transform.position, out hit, 100.0f, explosionRaycastFilter);
            // A collider counts only if it is the first thing the ray meets within 100 units.
            if (hit.collider == col)
            {
                filteredCols.Add(col);
            }
        }
        return filteredCols;
    }
    void MakeExplosionSound()
    {
        // Pitch varies between 0.7 and 1.3.
        audioSource.pitch = (Random.value * .6f) + .7f;
        audioSource.Play();
    }
}
