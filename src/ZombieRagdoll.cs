/*
 * Switches a zombie between an animated body and a physics ragdoll made of its child colliders and
 * rigidbodies. Awake caches those parts and leaves them disabled and kinematic. KillZombie turns
 * them on with a launch velocity, starts the controller's RespawnWait and plays the death clip;
 * ReverseRagdoll later restores the animated state at a new position. The main collider and the
 * limb colliders are always switched to opposite states, and the Animator is off while ragdolled.
 */
using System.Collections.Generic;
using LostPolygon.SwiftShadows;
using UnityEngine;

public class ZombieRagdoll : MonoBehaviour
{
    private List<Collider> colliders;
    private List<Rigidbody> rigidbodies;

    private ZombieController zombieController;

    public Rigidbody mainRigidBody;
    
    public SwiftShadow blobShadow;

    public IntervalSoundPlayer intervalSoundPlayer;

    public AudioClip zombieDeathClip;

    private void Update()
    {
        // DEBUG ---
        if (Input.GetKeyDown(KeyCode.H))
        {
            MakeRagdoll(mainRigidBody.velocity);
        }

        if (Input.GetKeyDown(KeyCode.J))
        {
            ReverseRagdoll(mainRigidBody.transform.position);
        }
    }

    private void Awake()
    {
        colliders = new List<Collider>();
        rigidbodies = new List<Rigidbody>();

        // The controller is found on the main rigidbody's object, not on this one.
        zombieController = mainRigidBody.GetComponent<ZombieController>();
        
        GetAllColliders();
        GetAllRigidbodies();

        // Starts in the animated state, with limb colliders off and limbs kinematic.
        SetCollidersActive(false);
        SetRigidbodiesKinamatic(true, Vector3.zero);
    }

    public void KillZombie(Vector3 velocity)
    {
        MakeRagdoll(velocity);
        // The respawn coroutine runs on the controller; it stops the interval sounds before its
        // first wait, so the death clip below plays alone.
        zombieController.StartCoroutine(zombieController.RespawnWait());

        
        intervalSoundPlayer.audioSource.clip = zombieDeathClip;
        intervalSoundPlayer.audioSource.Play();
    }

    public void MakeRagdoll(Vector3 velocity)
    {
        zombieController.isDead = true;

        // The main body is frozen and its collider turned off so only the limbs collide. The
        // Animator is disabled so it no longer drives the bones.
        mainRigidBody.GetComponent<Collider>().enabled = false;
        mainRigidBody.isKinematic = true;
        GetComponent<Animator>().enabled = false;

        SetCollidersActive(true);
        SetRigidbodiesKinamatic(false, velocity);
        
        blobShadow.enabled = false;
    }

    public void ReverseRagdoll(Vector3 spawnPosition)
    {
        zombieController.isDead = false;

        mainRigidBody.GetComponent<Collider>().enabled = true;
        mainRigidBody.isKinematic = false;
        mainRigidBody.transform.position = spawnPosition;
        GetComponent<Animator>().enabled = true;

        SetCollidersActive(false);
        SetRigidbodiesKinamatic(true, Vector3.zero);
        
        blobShadow.enabled = true;

        // Returns this object to zero local position relative to its parent once the limbs are
        // kinematic again.
        transform.localPosition = Vector3.zero;
    }

    public void AddExplosiveForce(float explosionForce, Vector3 position, float radius, float upwardsModifier)
    {
        // Counts a kill but does not ragdoll the body. Explosion forces move only non-kinematic
        // limbs, so they take effect only after MakeRagdoll.
        ZombieModeManager.instance.OnZombieKilled();

        foreach (Rigidbody rb in rigidbodies)
        {
            rb.AddExplosionForce(explosionForce, position, radius, upwardsModifier);
        }
    }

    public void ImpuseEffect(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
    {
        // Jumping first marks the zombie as falling, and the explosion force then pushes the main
        // body.
        zombieController.MakeJump();
        mainRigidBody.AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier);
    }

    private void GetAllColliders()
    {
        colliders = new List<Collider>();

        // GetComponentsInChildren includes this object's own colliders and skips inactive
        // children.
        Collider[] cols = GetComponentsInChildren<Collider>();

        foreach (Collider col in cols)
        {
            colliders.Add(col);
        }
    }

    public void GetAllRigidbodies()
    {
        rigidbodies = new List<Rigidbody>();

        Rigidbody[] rbs = GetComponentsInChildren<Rigidbody>();

        foreach (Rigidbody rb in rbs)
        {
            rigidbodies.Add(rb);
        }
    }

    public void SetRigidbodiesKinamatic(bool state, Vector3 vel)
    {
        foreach (Rigidbody rb in rigidbodies)
        {
            rb.isKinematic = state;
            // Velocity is applied only when the limbs become dynamic and vel is non-zero; a zero
            // vector leaves each limb's current velocity.
            if (!state)
            {
                if (vel != Vector3.zero)
                {
                    rb.velocity = vel;
                }
            }
        }
    }

    public void SetCollidersActive(bool state)
    {
        foreach (Collider col in colliders)
        {
            col.enabled = state;
        }
    }

    private void ApplyRigidbodyProperties(Rigidbody prb)
    {
        // Copies drag from prb to every limb and switches them to interpolated, continuous dynamic
        // collision.
        foreach (Rigidbody rb in rigidbodies)
        {
            rb.drag = prb.drag;
            rb.interpolation = RigidbodyInterpolation.Interpolate;
            rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        }
    }

    private void SetCollidersIsTrigger(bool state)
    {
        foreach (Collider col in colliders)
        {
            col.isTrigger = state;
        }
    }
}
