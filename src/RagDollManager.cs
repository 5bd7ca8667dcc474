/*
 * Switches a character skin between animated and ragdoll physics. Awake gathers the colliders and
 * rigidbodies under this object and keeps them off and kinematic while the Animator drives the
 * pose. KillPlayer turns on the ragdoll with the hit velocity, reports the death, schedules a
 * respawn on the owning client and clears death-time UI and held items. ReverseRagdoll undoes each
 * switch at a spawn point and restores the death camera anchor from the pose saved in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using LostPolygon.SwiftShadows;

public class RagDollManager : MonoBehaviour
{
    List<Collider> colliders;
    List<Rigidbody> rigidbodies;
    public Transform deathCamLookAt;
    public Transform spine;
    public SwiftShadow blobShadow;

    Transform  CamLookAtPreviousParent;
    Vector3    CamLookAtLocalPos;
    Quaternion CamLookAtLocalRotation;

    [HideInInspector]
    public SkinInterpolation skinInterpolation;
    [HideInInspector]
    public CharacterNetworkManager characterNetworkManager;
    public CharacterAnimationManager characterAnimationManager;

    public float respawnTime = 4.0f;

    private void Update()
    {
        // The target is the character object this skin follows; once it is destroyed the detached
        // skin removes itself too.
        if(skinInterpolation.target == null)
        {
            Destroy(this.gameObject);
        }
    }


    void Awake()
    {
        skinInterpolation = GetComponent<SkinInterpolation>();
        // characterNetworkManager must already be assigned when Awake runs, since its
        // CharacterAnimationManager is read here.
        characterAnimationManager = characterNetworkManager.GetComponent<CharacterAnimationManager>();

        colliders = new List<Collider>();
        rigidbodies = new List<Rigidbody>();

        GetAllColliders();
        GetAllRigidbodies();
        SetCollidersActive(false);
        SetRigidbodiesKinamatic(true, Vector3.zero);
    }

    void Start()
    {
        // ReverseRagdoll restores these values after MakeRagdoll reparents the anchor onto the
        // spine.
        CamLookAtPreviousParent = deathCamLookAt.parent;
        CamLookAtLocalPos = deathCamLookAt.localPosition;
        CamLookAtLocalRotation = deathCamLookAt.localRotation;
    }

    public void KillPlayer(Vector3 velocity, int killerUID = -1)      //defualt to =-1 
    {
        // The ragdoll is made before DeathEvents, so isDead is already true when the death is
        // reported.
        MakeRagdoll(velocity);
        characterNetworkManager.DeathEvents(killerUID);
        RespawnAfterDeath();

        characterNetworkManager.uIManager.doorActionButton.onClick.RemoveAllListeners();
        characterNetworkManager.uIManager.doorActionButton.gameObject.SetActive(false);

        characterNetworkManager.CallHasJetpack(false);

        // Destroy the stuff that has been picked
        characterAnimationManager.DestroymodelRight();
    }

    public void MakeRagdoll(Vector3 velocity)
    {
        characterNetworkManager.isDead = true;

        GetComponent<Animator>().enabled                    = false;
        // The target's own collider and rigidbody are frozen so physics no longer moves the
        // followed body while the limbs fall.
        skinInterpolation.target.GetComponentInChildren<Collider>().enabled       = false;
        skinInterpolation.target.GetComponentInChildren<Rigidbody>().isKinematic  = true;
        skinInterpolation.enabled                           = false;

        SetCollidersActive(true);
        SetRigidbodiesKinamatic(false,velocity);
        
        deathCamLookAt.SetParent(spine);
        deathCamLookAt.localPosition = Vector3.zero;
        blobShadow.enabled = false;
    }

    public void ReverseRagdoll(Vector3 spawnPosition)
    {
        characterNetworkManager.isDead = false;

        // The target moves before SkinInterpolation is re-enabled; if the spawn point is farther
        // than distanceLimit, the skin jumps there instead of gliding.
        skinInterpolation.target.position = spawnPosition;
        GetComponent<Animator>().enabled                    = true;
        skinInterpolation.target.GetComponentInChildren<Collider>().enabled       = true;
        skinInterpolation.target.GetComponentInChildren<Rigidbody>().isKinematic  = false;
        skinInterpolation.enabled                           = true;

        SetCollidersActive(false);
        SetRigidbodiesKinamatic(true, Vector3.zero);

        deathCamLookAt.SetParent(CamLookAtPreviousParent);
        deathCamLookAt.localPosition = CamLookAtLocalPos;
        deathCamLookAt.localRotation = CamLookAtLocalRotation;
        blobShadow.enabled = true;
    }

    void RespawnAfterDeath()
    {
        // This local variable hides the field and is taken from the target; only the owning client
        // starts the respawn countdown.
        CharacterNetworkManager characterNetworkManager = skinInterpolation.target.GetComponent<CharacterNetworkManager>();
        if (characterNetworkManager.isMine)
        {
            characterNetworkManager.StartCoroutine(characterNetworkManager.CallRespawnCharacterCorot(respawnTime));
        }

    }

    public void AddExplosiveForce(float explosionForce, Vector3 position, float radius, float upwardsModifier)
    {
        foreach (Rigidbody rb in rigidbodies)
        {
            rb.AddExplosionForce(explosionForce, position, radius, upwardsModifier);
        }
    }


    // ------------        Helping Functions         ------------

    void GetAllColliders()
    {
        colliders = new List<Collider>();

        // Iterates over all collider in the game object and its childerens
        foreach (Collider c in GetComponentsInChildren<Collider>())
        {
            colliders.Add(c);
        }
    }

    public void GetAllRigidbodies()
    {
        rigidbodies = new List<Rigidbody>();

        // Iterates over all rigidbodies in the game object and its childerens
        foreach (Rigidbody rb in GetComponentsInChildren<Rigidbody>())
        {
            rigidbodies.Add(rb);
        }
    }

    public void SetRigidbodiesKinamatic(bool state, Vector3 vel)
    {
        // Velocity is set only when switching to non-kinematic with a non-zero vector, so passing
        // Vector3.zero leaves current velocities as they are.
        foreach (Rigidbody rb in rigidbodies)
        {
            rb.isKinematic = state;
            if (state == false && vel != Vector3.zero)
            {
                rb.velocity = vel;
            }
        }
    }

    public void SetCollidersActive(bool state)
    {
        foreach (Collider c in colliders)
        {
            c.enabled = state;
        }
    }

    /// <summary>
    /// Copies drag from the given body to every ragdoll part and sets interpolation and continuous
    /// dynamic collision on each.
    /// </summary>
    private void ApplyRigidbodyProperties(Rigidbody prb)
    {
        foreach (Rigidbody rb in rigidbodies)
        {
            rb.drag = prb.drag;
            rb.interpolation = RigidbodyInterpolation.Interpolate;
            rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        }
    }

    private void SetCollidersIsTrigger(bool state)
    {
        foreach (Collider c in colliders)
        {
            c.isTrigger = state;
        }
    }

}
