/*
 * Runs one explosion when the object starts: a random sound, tutorial target events, physics force
 * on nearby items, then, on the owning client only, ragdoll kills and forces on characters and
 * zombies in reach, and finally a camera shake. Items are pushed on every client, while character
 * and zombie hits are decided only where the PhotonView is mine and passed on through
 * CharacterNetworkManager. Characters and zombies count only if a ray from the blast centre
 * reaches them before any other collider in explosionRaycastFilter.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class ExplosionEffectManager : MonoBehaviour
{
    public LayerMask ItemLayermask;
    public LayerMask PlayerLayerMask;
    public LayerMask explosionRaycastFilter;
    /// <summary>
    /// effectRadius bounds the search for characters and zombies; explosionRadius bounds the item
    /// push, the force falloff and the tutorial search.
    /// </summary>
    public float effectRadius;
    public float explosionRadius;
    public float explosionForce;
    public float upwardsModifier;
    public AudioSource audioSource;
    public AudioClip[] explosionSounds;
    PhotonView photonView;

    void Start()
    {
        MakeExplosionSound();
        photonView = GetComponent<PhotonView>();
        if (TutorialLauncher.isTutorial)
        {
            ApplyTargetActions();
        }

        ApplyForceOnItems();
        if (photonView.IsMine)
        {
            ExplosionNetworkEffect();
        }
        CameraShake.cameraShake.Shake(transform.position);
    }

    void ApplyForceOnItems()
    {
        Collider[] cols = Physics.OverlapSphere(transform.position, explosionRadius, ItemLayermask);

        // Several colliders can share one Rigidbody, so bodies are collected without duplicates
        // and each is pushed once.
        List<Rigidbody> hitRigidBodies = new List<Rigidbody>();
        foreach (var col in cols)
        {
            Rigidbody rb = col.GetComponent<Rigidbody>();
            if (!hitRigidBodies.Contains(rb))
            {
                hitRigidBodies.Add(rb);
            }
        }

        foreach (var item in hitRigidBodies)
        {
            item.AddExplosionForce(explosionForce, transform.position, explosionRadius, upwardsModifier);
            // The sync is delayed 0.1 seconds so the position and velocity sent by CallSyncRPC
            // already include the push.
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

            // A PhotonView with a CharacterNetworkManager marks a character; objects with a
            // ZombieController are expected to hold a ZombieRagdoll on their first child.
            if(pv != null)
            {
                if(cnm == null)
                {
                    hitPhotonViews.Add(pv);
                }
                else
                {
                    hitCharacterPhotonViews.Add(pv);
                    hitCharacterNetworkManagers.Add(cnm);
                }
            }

            if(hitObject.GetComponent<ZombieController>() != null)
            {
                hitZombieRagdolls.Add(hitObject.transform.GetChild(0).GetComponent<ZombieRagdoll>());
            }
        }
        foreach (var hitCharacter in hitCharacterNetworkManagers)
        {
            // A character is killed when the local team is -1, when it is on another team, or when
            // its isMine flag is set, so other teammates are spared.
            if (InfoContainer.MyTeam == -1 || InfoContainer.MyTeam != hitCharacter.Team || hitCharacter.isMine)
            {
                hitCharacter.ragDollManager.KillPlayer(Vector3.zero, -1);
                hitCharacter.ragDollManager.AddExplosiveForce(explosionForce, transform.position, explosionRadius, upwardsModifier);
                hitCharacter.CallSyncedRagdollExplosion(explosionForce, transform.position, explosionRadius, upwardsModifier);
            }
           
        }
        foreach (var zombie in hitZombieRagdolls)
        {
            zombie.KillZombie(Vector3.zero);
            zombie.AddExplosiveForce(explosionForce, transform.position, explosionRadius, upwardsModifier);
        }
    }
    List<Collider> RaycastFilter(Collider[] cols)
    {
        List<Collider> filteredCols = new List<Collider>();
        foreach (var col in cols)
        {
            RaycastHit hit;
            Vector3 offset = Vector3.zero;
            // Colliders on layer 10 are aimed at 1.8 units above their pivot instead of the pivot
            // itself.
            if (col.gameObject.layer == 10)
            {
                offset = Vector3.up * 1.8f;
            }
            Physics.Raycast(transform.position, col.transform.position + offset - transform.position, out hit, 100.0f, explosionRaycastFilter);
            // Kept only when the first collider the ray meets is this one; a blocked or missed ray
            // leaves a different or null collider.
            if (hit.collider == col)
            {
                filteredCols.Add(col);
            }
        }
        return filteredCols;
    }
    void MakeExplosionSound()
    {
        // Pitch falls between 0.7 and 1.3; the clip is picked uniformly from explosionSounds.
        audioSource.pitch = (Random.value * .6f) + .7f;
        audioSource.clip = explosionSounds[Random.Range(0, explosionSounds.Length)];
        audioSource.Play();
    }
    private void ApplyTargetActions()
    {
        // No layer mask here, so any collider in explosionRadius with TriggerEvents fires its
        // event.
        Collider[] cols = Physics.OverlapSphere(transform.position, explosionRadius);
        foreach (var item in cols)
        {
            if(item.GetComponent<TriggerEvents>() != null)
            {
                item.GetComponent<TriggerEvents>().TriggerTheEvent();
            }
        }
    }
}
