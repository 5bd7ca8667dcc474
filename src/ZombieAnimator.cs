/*
 * Passes a zombie's movement, ground state, jump state, respawn and attack to its Animator through
 * one method per action.
 */
using UnityEngine;

public class ZombieAnimator : MonoBehaviour
{
    public Animator anim;

    private ZombieController zombieController;
    private Rigidbody rb;
    private float lerpedVelMag;
    int speed_hash;
    int attack_hash;

    void Awake()
    {
        // Speed and attack use hashes computed once here; OnGround, inAir and respawn are set by
        // their string names.
        speed_hash = Animator.StringToHash("speed");
        attack_hash = Animator.StringToHash("attack");
        zombieController = GetComponent<ZombieController>();
        rb = GetComponent<Rigidbody>();
    }

    public void UpdateMovementAnim()
    {
       
        // Uses only horizontal velocity, as a fraction of moveSpeed. Moving at 3 with a moveSpeed
        // of 6 gives 0.5; a moveSpeed of 0 gives a non-finite value.
        anim.SetFloat(speed_hash, new Vector3(rb.velocity.x, 0, rb.velocity.z).magnitude / zombieController.moveSpeed);
    }

    public void SetOnGround(bool state)
    {
        anim.SetBool("OnGround", state);
    }

    public void AnimateJump(int state)
    {
        anim.SetInteger("inAir", state);
    }
    public void AnimateRespawn()
    {
        anim.SetTrigger("respawn");
    }
    public void AnimateAttack()
    {
        anim.SetTrigger(attack_hash);
    }
}
