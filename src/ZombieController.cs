/*
 * Drives one zombie's movement on a Rigidbody. A coroutine runs every 0.2 s to refresh the range
 * checks and the flat direction to the shared static target. Each frame, Update turns the body,
 * pushes it along the skin's forward axis, watches for ledges and landings, and starts an emerge
 * sequence once the path ahead has been blocked long enough. The animatingEmerge and isDead flags
 * gate Update: while emerging, the body is kinematic with its collider off, and while dead it is
 * not moved. After a kill, ZombieRagdoll starts RespawnWait on this component, which relocates the
 * body near the target and hands control back.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;
using TMPro;

public class ZombieController : MonoBehaviour
{
    public float moveSpeed = 10;
    public float followRange = 20;
    public float attackRange = 1;
    public float blockedWait = 5;
    public float jumpVelocity = 5;

    public float respawnTime = 5;

    public float lookLerpSpeed = 5;

    public ZombieRagdoll zombieRagdoll;
    public Collider attackHand;
    public IntervalSoundPlayer intervalSoundPlayer;
    
    /// <summary>
    /// ZombieRagdoll and ZombieHazardManager set this on death, and it is cleared on respawn; while
    /// it is true, Update moves nothing.
    /// </summary>
    [HideInInspector]
    public bool isDead;

    // Refernces
    public static Transform mainTarget;
    public Transform skinTransform;
    public LayerMask blockingCheckLayer;
    
    public GameObject emergePs;

    private Rigidbody rb;
    private Collider mainCollider;
    private ZombieAnimator zombieAnimator;
    private float heightDifference;
    private bool targetInRange;

    private bool shouldAttack;

    private bool animatingEmerge;

    /// <summary>
    /// Counts seconds in which the forward ray was blocked. It is not cleared when the path frees
    /// up, so separate blocked spells add up: with blockedWait 5, 3 s and then 2.1 s trigger an
    /// emerge.
    /// </summary>
    private float blockedTime;

    private bool onGround;

    /// <summary>
    /// Set by a jump or a ledge drop, and cleared only when the feet ray finds ground while
    /// vertical speed is below 1; emerging is refused while it is set.
    /// </summary>
    private bool falling;

    /// <summary>
    /// Records whether ground lay within about 2 units below at the last check; its change from
    /// true to false is what detects walking off a ledge.
    /// </summary>
    private bool closeToGround;

    /// <summary>
    /// Flat unit vector from the zombie toward the target, refreshed every 0.2 s.
    /// </summary>
    private Vector3 dirToLook;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        mainCollider = GetComponent<Collider>();
        zombieAnimator = GetComponent<ZombieAnimator>();
        StartCoroutine(SlowUpdate());
    }

    void Update()
    {
        // The body is held kinematic with its collider off every frame of an emerge, so physics
        // does not disturb the teleport in EmergeNearPlayer or RespawnWait.
        if (animatingEmerge)
        {
            SetZombieStatic(true);
        }
        else if (!isDead)
        {
            if (mainTarget != null)
            {
                CheckFeetCollision();
                FollowPlayer();
                CheckWhenToEmerge();
                // Restores a dynamic, colliding body on every active frame, undoing the hold
                // applied while emerging.
                SetZombieStatic(false);
            }
        }


        if (shouldAttack && !animatingEmerge && !isDead)
        {
            zombieAnimator.AnimateAttack();
        }

        // The hand collider follows shouldAttack every frame, so it is live only while the zombie
        // is alive and the last range check put the target within attackRange.
        attackHand.enabled = shouldAttack && !isDead;
        emergePs.SetActive(animatingEmerge);

        // DEBUG ---
        if (Input.GetKeyDown(KeyCode.L))
        {
            MakeJump();
        }
    }

    private void FollowPlayer()
    {
        // Turning pauses while attacking or when the target is out of range. Yaw eases toward
        // atan2(z, -x) of dirToLook: for example, (0,0,1) gives 90 degrees and (-1,0,0) gives 0.
        if (targetInRange && !shouldAttack)
        {
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x,
                Mathf.LerpAngle(transform.eulerAngles.y, Mathf.Atan2(dirToLook.z, -dirToLook.x) * Mathf.Rad2Deg,
                    Time.deltaTime * lookLerpSpeed), transform.eulerAngles.z);
        }

        // Movement follows the skin's facing rather than dirToLook, and it runs even out of range
        // or while attacking. Only horizontal velocity is replaced, so gravity and jumps keep
        // their vertical speed.
        Vector3 dir = skinTransform.forward.normalized;
        Vector3 vel = (moveSpeed) * dir;
        rb.velocity = new Vector3(vel.x, rb.velocity.y, vel.z);
    }

    private void UpdatePlayerDirection()
    {
        // Heights are zeroed so the direction stays level; a target directly overhead yields a
        // zero vector.
        var flatDir = new Vector3(transform.position.x, 0, transform.position.z) -
                      new Vector3(mainTarget.position.x, 0, mainTarget.position.z);
        dirToLook = -flatDir.normalized;
    }

    private void CheckFollowRange()
    {
        // Compares the squared 3D distance, height included, with followRange squared: 20 gives
        // 400.
        targetInRange = (transform.position - mainTarget.position).sqrMagnitude < followRange * followRange;
    }

    private void CheckAttackRange()
    {
        // Unlike the follow check, this ignores height, so a target on a ledge just above still
        // counts as in reach.
        var player = new Vector3(mainTarget.position.x, 0, mainTarget.position.z);
        var zombie = new Vector3(transform.position.x, 0, transform.position.z);
        shouldAttack = (zombie - player).sqrMagnitude < attackRange * attackRange;
    }

    private void SetZombieStatic(bool state)
    {
        rb.isKinematic = state;
        mainCollider.enabled = !state;
    }

    private bool SomethingBlocking()
    {
        // Casts 2 units forward from 1 unit above the skin origin against blockingCheckLayer.
        return Physics.Raycast(skinTransform.position + Vector3.up, skinTransform.forward, 2f, blockingCheckLayer);
    }

    void CheckWhenToEmerge()
    {
        if (blockedTime < blockedWait)
        {
            if (SomethingBlocking())
            {
                blockedTime += Time.deltaTime;
                // Starting the emerge resets the counter at once. EmergeNearPlayer ignores the
                // request if an emerge is already running or the zombie is falling.
                if (blockedTime > blockedWait)
                {
                    StartCoroutine(EmergeNearPlayer());
                    blockedTime = 0;
                }
            }
        }
    }

    private IEnumerator EmergeNearPlayer()
    {
        if (!animatingEmerge && !falling)
        {
            animatingEmerge = true;

            zombieAnimator.SetOnGround(false);

            // The 4.8 s wait here and the 4.2 s wait below bracket the relocation, between
            // SetOnGround(false) and SetOnGround(true).
            yield return new WaitForSeconds(4.8f);

            bool foundLoc = false;
            Vector3 emergeLoc = Vector3.zero;

            // Each try samples a point within 1 unit of the target horizontally and casts down 2
            // units from 1 unit above its height, so only ground within 1 unit of the target's
            // level is accepted. Tries repeat once per second until one hits while not falling.
            while (!foundLoc || falling)
            {
                var rand = Random.insideUnitCircle;
                foundLoc = Physics.Raycast(mainTarget.position + new Vector3(rand.x, 0, rand.y) + Vector3.up,
                    Vector3.down, out RaycastHit hit, 2f, blockingCheckLayer);
                emergeLoc = hit.point;

                yield return new WaitForSeconds(1);
            }

            transform.position = emergeLoc;
            zombieAnimator.SetOnGround(true);

            yield return new WaitForSeconds(4.2f);
            animatingEmerge = false;
        }
    }

    void CheckFeetCollision()
    {
        // Ground counts as under the feet when a hit lies within 0.1 unit below the origin.
        if (Physics.Raycast(transform.position + Vector3.up * 0.1f, Vector3.down, 0.2f))
        {
            if (!onGround || falling)
            {
                onGround = true;
                
                if (falling)
                {
                    // Falling ends on the first frame with ground under the feet and vertical
                    // speed under 1; a faster contact is checked again on the next frames.
                    if (rb.velocity.y < 1)
                    {
                        falling = false;
                        
                        zombieAnimator.AnimateJump(2);

                    }
                }
            }
        }
        else
        {
            if (onGround)
            {
                onGround = false;

            }
        }

        // Ledge detection is skipped while falling. After landing, closeToGround turning false
        // means the ground below dropped by more than about 2 units, which triggers a jump and
        // jump phase 1.
        if (!falling)
        {
            if (Physics.Raycast(transform.position + Vector3.up * 0.1f, Vector3.down, 2.1f))
            {
                if (!closeToGround)
                {
                    closeToGround = true;
                }
            }
            else
            {
                if (closeToGround)
                {
                    MakeJump();
                    closeToGround = false;
                    falling = true;
                    zombieAnimator.AnimateJump(1);
                }
            }
        }
    }

    public void MakeJump()
    {
        if (mainTarget == null)
        {
            return;
        }

        // Keeps horizontal velocity and overwrites vertical speed, so a jump while falling
        // replaces the fall with an upward jumpVelocity.
        rb.velocity = new Vector3(rb.velocity.x, jumpVelocity, rb.velocity.z);
        onGround = false;
        falling = true;
        zombieAnimator.AnimateJump(-1);
    }

    public IEnumerator RespawnWait()
    {
        intervalSoundPlayer.StopIntervalSounds();

        // Waits respawnTime plus up to 5 random seconds, so the default gives 5 to 10 s.
        yield return new WaitForSeconds(respawnTime + Random.value * 5);

        // If zombie mode was switched off during the wait, the object is destroyed instead of
        // respawning.
        if (!ZombieModeManager.instance.zombieModeEnabled)
        {
            Destroy(this.gameObject);
            yield break;
        }

        bool foundLoc = false;
        Vector3 emergeLoc = Vector3.zero;

        while (!foundLoc)
        {
            // Uses the same search as EmergeNearPlayer, but within 5 units of the target and
            // without the falling check.
            var rand = Random.insideUnitCircle * 5;
            foundLoc = Physics.Raycast(mainTarget.position + new Vector3(rand.x, 0, rand.y) + Vector3.up,
                Vector3.down, out RaycastHit hit, 2f, blockingCheckLayer);
            emergeLoc = hit.point;

            yield return new WaitForSeconds(1);
        }


        // isDead is cleared and animatingEmerge set before the ragdoll is reversed, so Update
        // holds the body static through the 4.2 s respawn animation.
        isDead = false;
        animatingEmerge = true;

        zombieRagdoll.ReverseRagdoll(emergeLoc);
        zombieAnimator.AnimateRespawn();

        yield return new WaitForSeconds(4.2f);
        intervalSoundPlayer.ResumeIntervalSounds();
        animatingEmerge = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        // MakeRagdoll sets isDead on this path. Unlike the hazard deaths, it does not call
        // OnZombieKilled.
        if (other.tag == "KillCollider")
        {
            zombieRagdoll.KillZombie(rb.velocity);
        }
    }
    
    private IEnumerator SlowUpdate()
    {
        // These checks run only every 0.2 s, so Update acts on values up to 0.2 s old; they keep
        // running while dead.
        if (mainTarget != null)
        {
            CheckFollowRange();
            CheckAttackRange();
            UpdatePlayerDirection();
            zombieAnimator.UpdateMovementAnim();
        }
        yield return new WaitForSeconds(0.2f);
        
        // Each pass starts a fresh coroutine instead of looping, and the current one then ends.
        StartCoroutine(SlowUpdate());
    }
}
