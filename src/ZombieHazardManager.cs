/*
 * Builds up fire and stab damage on a zombie and kills it when either meter reaches 1. Trigger
 * callbacks count overlapping fire volumes and add a fixed amount per stab. Update, which runs
 * only while the zombie is alive, fills the fire meter during exposure and drains both meters over
 * time. A kill notifies ZombieModeManager, ragdolls the body through ZombieRagdoll and marks the
 * controller dead.
 */
using UnityEngine;

public class ZombieHazardManager : MonoBehaviour
{
    [Space]
    public GameObject BloodParticleSystem;
    public AudioClip stabSound;

    /// <summary>
    /// Number of fire triggers currently overlapped, incremented on enter and decremented on exit
    /// so that overlapping fires are counted.
    /// </summary>
    private int inFire;
    public float fireCatchSpeed = 1f;
    public float fireCoolSpeed = 0.2f;
    private float fireMeter;

    [Space]
    public float bleedCatchSpeed = .5f;
    public float bleedCoolSpeed = 0.2f;
    private float bleedMeter;

    private ZombieController zombieController;
    private ZombieRagdoll zombieRagdoll;
    private Vector3 lastStabDirection;

    void Start()
    {
        zombieController = GetComponent<ZombieController>();
        zombieRagdoll = zombieController.zombieRagdoll;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "fire")
        {
            inFire++;
        }
        if (other.tag == "bleeder")
        {
            // Stabs from an object whose root is on layer 14 are ignored.
            if (other.transform.root.gameObject.layer == 14)
            {
                return;
            }
            // With 0.5 per stab, two quick stabs reach 1. With the 0.2-per-second drain, a second
            // stab 1 s after the first only reaches 0.8.
            bleedMeter += bleedCatchSpeed;
            // Direction from the stabbing object's root toward the zombie, later scaled by 8 as
            // the ragdoll's launch velocity.
            lastStabDirection = (transform.position - other.transform.root.position).normalized;

            Instantiate(BloodParticleSystem, other.transform.position, other.transform.rotation);
            AudioSource.PlayClipAtPoint(stabSound, other.transform.position);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "fire")
        {
            inFire--;
        }
    }

    private void Update()
    {
        if (!zombieController.isDead)
        {
            HandleFireEvents();
            HandleBleedEvents();
        }
    }

    void HandleFireEvents()
    {
        if (inFire != 0)
        {
            // With the defaults, 1 s of continuous fire kills, and a full meter drains in 5 s out
            // of the fire.
            fireMeter += Time.deltaTime * fireCatchSpeed;
            if (fireMeter >= 1)
            {
                ZombieModeManager.instance.OnZombieKilled();
                zombieRagdoll.KillZombie(zombieRagdoll.mainRigidBody.velocity);

                zombieController.isDead = true;

                fireMeter = 0;
                inFire = 0;
            }
        }
        else
        {
            fireMeter -= Time.deltaTime * fireCoolSpeed;
        }

        fireMeter = Mathf.Clamp(fireMeter, 0, 1);
    }

    void HandleBleedEvents()
    {
        // The meter is checked before draining, so a stab that pushed it to 1 or above kills on
        // the next frame.
        if (bleedMeter >= 1)
        {
            ZombieModeManager.instance.OnZombieKilled();
            zombieRagdoll.KillZombie(lastStabDirection * 8f);
            zombieController.isDead = true;

            bleedMeter = 0;
        }

        bleedMeter -= Time.deltaTime * bleedCoolSpeed;
        bleedMeter = Mathf.Clamp(bleedMeter, 0, 1);
    }
}
