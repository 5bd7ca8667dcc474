/*
 * Moves a Rigidbody character. The owning player reads stick, jump and jet input, while every copy
 * applies rawInput and jetpack thrust each frame. An owner-only ground-ray state machine tracks
 * onGround, closeToGround and falling. canMove switches between full ground control and weak air
 * steering. Take-off, falling and landing are reported to the animation and network managers. A
 * repeating ray picks footstep clips, and jetpack fuel drains while thrusting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CnControls;

/// <summary>
/// jetpackFuel counts seconds of thrust left; GetJetpack refills it to TotalFuel.
/// </summary>
[System.Serializable]
public class JetpackSettings
{
    public bool HasJetpack;
    public JetpackHandler jetpackHandler;
    [HideInInspector]
    public float jetpackFuel;
    public float TotalFuel = 5;
    public float jetpackUpwardForce = 1250;
    public float jetpackForwardMultiplier = 0.3f;
    public float jetpackDrag = 1;
    public float extraThrustMaxVel = 5;
    public float extraThrust = 1.5f;
}

[RequireComponent(typeof(Rigidbody))]
public class CharacterMovement : MonoBehaviour
{
    [HideInInspector]
    public Rigidbody rb;
    public JetpackSettings jetpackSettings;
    [HideInInspector]
    public Vector2 inputDir;
    [HideInInspector]
    public Vector2 rawInput;

    [HideInInspector]
    public bool usingJetpack;

    public bool onGround;

    public bool closeToGround;

    public bool falling;
    public bool jumpWait;
    public float speed = 10;
    public float jumpVelocity = 5;
    public float InAirMoveForce = 0.011f;
    public float jumpVelMultiplier = 0.8f;
    /// <summary>
    /// True on the ground. In the air it is false, and movement becomes small velocity nudges.
    /// </summary>
    public bool canMove = true;

    CharacterNetworkManager characterNetworkManager;
    CharacterAnimationManager characterAnimationManager;
    public SkinnedMeshRenderer skinnedMeshRenderer;
    public FootstepsSounds footstepsSounds;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        characterNetworkManager = GetComponent<CharacterNetworkManager>();
        characterAnimationManager = GetComponent<CharacterAnimationManager>();
        StartCoroutine(FootstepsSoundHandler());
        FS_ClipListInitialize();
    }

    // Update is called once per frame
    void Update()
    {
        if (characterNetworkManager.isMine)
        {
            rawInput = GetInput();
            JumpInput();
            JetPackInput();
        }

        // Runs on every copy, so remote characters keep moving with their last rawInput.
        MoveByInput(rawInput);
        HandleJetpackFunctions();
    }

    Vector2 GetInput()
    {
        Vector2 playerInput = new Vector2(CnInputManager.GetAxis("Horizontal"), CnInputManager.GetAxis("Vertical"));
        playerInput = PlayerStaticFunctions.GetClampedInput(playerInput);
        return playerInput;
    }

    public void MoveByInput(Vector2 inp)
    {
        if (canMove)
        {
            inputDir = inp;
            Vector3 moveDir = new Vector3(inp.x, 0, inp.y);
            Vector3 newVelocity = speed * transform.TransformDirection(moveDir);
            // Replaces horizontal velocity outright and keeps the vertical part for gravity and
            // jumps. Full forward at speed 10 gives 10 units/s along the facing.
            rb.velocity = new Vector3(newVelocity.x, rb.velocity.y, newVelocity.z);
        }
        else
        {
            if (!usingJetpack)
            {
                inputDir = inp;
                Vector3 moveDir = new Vector3(inp.x, 0, inp.y);
                Vector3 adjustVel = speed * transform.TransformDirection(moveDir);
                // Adds a per-frame fraction of the ground velocity. Full input with the defaults
                // adds 0.11 units/s each frame.
                rb.velocity += new Vector3(adjustVel.x, 0, adjustVel.z) * InAirMoveForce;
            }
        }
    }


    private void FixedUpdate()
    {
        if (characterNetworkManager.isMine)
            CheckFeetCollision();
    }

    void CheckFeetCollision()
    {
        // The ray starts 0.1 above the pivot and ends 0.1 below it, so the feet must be within 0.1
        // of a collider.
        if (Physics.Raycast(transform.position + Vector3.up * 0.1f, Vector3.down, 0.2f))
        {
            if (!onGround || falling)
            {
                onGround = true;
                if (falling)
                {
                    // A landing counts only when the character is not rising fast. Right after a
                    // jump the rays still hit, but the upward speed of 5 blocks a false landing; the
                    // check runs again on each step while the ray hits and the character falls.
                    if (rb.velocity.y < 1)
                    {
                        falling = false;
                        // Blocks a new jump for 0.1 s after landing.
                        jumpWait = true;
                        canMove = true;
                        Invoke("OverJumpWait", 0.1f);
                        characterAnimationManager.AnimateJump(2);

                        CallForSyncFallState(2);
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


        // Skipped while falling, so a jump does not also trigger the walk-off fall.
        if (!falling)
        {
            // Nothing within about 2 units below means the character walked off an edge. It then
            // counts as falling and sends state 1 without a jump.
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
                    closeToGround = false;
                    falling = true;
                    canMove = false;
                    CallForSyncFallState(1);
                    characterAnimationManager.AnimateJump(1);
                }
            }
        }
    }


    void OverJumpWait()
    {
        jumpWait = false;
    }


    void JumpInput()
    {
        if (CnInputManager.GetButtonDown("Jump"))
            MakeJump();
    }

    public void MakeJump()
    {
        if (canMove && !jumpWait)
        {
            // Horizontal speed is scaled and vertical speed is set outright. With the defaults, 10
            // forward becomes 8, rising at 5.
            rb.velocity = new Vector3(rb.velocity.x * jumpVelMultiplier, jumpVelocity, rb.velocity.z * jumpVelMultiplier);
            onGround = false;
            falling = true;
            canMove = false;
            characterAnimationManager.AnimateJump(-1);
            CallForSyncFallState(-1);
        }
    }

    public void CallForSyncFallState(int animationState)
    {
        // State codes are -1 for a jump, 1 for a fall and 2 for a landing.
        characterNetworkManager.CallSyncInAirState(canMove, transform.position, rb.velocity, animationState);
    }

    void FS_ClipListInitialize()
    {
        footstepsSounds.SetClipsList(footstepsSounds.footsteps_SO.GetClipsList(WalkSurfaceTypeDefiner.SurfaceType.wood));
    }

    IEnumerator FootstepsSoundHandler()
    {
        // Uses the same 0.2 ray as the ground check every 0.1 s. Clips change only when the
        // surface type below differs from the current one.
        if (Physics.Raycast(this.transform.position + Vector3.up * 0.1f, Vector3.down, out RaycastHit hit, 0.2f))
        {
            WalkSurfaceTypeDefiner walkSurfaceTypeDefiner = hit.transform.GetComponent<WalkSurfaceTypeDefiner>();
            if (walkSurfaceTypeDefiner != null)
            {
                if (footstepsSounds.currentSurface != walkSurfaceTypeDefiner.surfaceType)
                {
                    footstepsSounds.SetClipsList(footstepsSounds.footsteps_SO.GetClipsList(walkSurfaceTypeDefiner.surfaceType));
                    footstepsSounds.currentSurface = walkSurfaceTypeDefiner.surfaceType;
                }
            }
        }
        yield return new WaitForSeconds(0.1f);
        // Starts a fresh copy after each wait, so the check repeats for the object's lifetime.
        StartCoroutine(FootstepsSoundHandler());
    }

    void JetPackInput()
    {
        if (jetpackSettings.HasJetpack)
        {
            if (CnInputManager.GetButtonDown("jet"))
            {
                // Jumps only when canMove is true and jumpWait is false, but the jetpack sync is
                // sent regardless.
                MakeJump();
                characterNetworkManager.CallJetpackSync(true);
            }
            else if (CnInputManager.GetButtonUp("jet"))
            {
                characterNetworkManager.CallJetpackSync(false);
            }
        }
    }

    void HandleJetpackFunctions()
    {
        if (usingJetpack)
        {
            rb.drag = jetpackSettings.jetpackDrag;
            // Below extraThrustMaxVel upward speed the force is multiplied by extraThrust: 1875
            // per second with the defaults instead of 1250. The forward share adds 0.3 of that
            // along the facing.
            if (rb.velocity.y < jetpackSettings.extraThrustMaxVel)
                rb.AddForce((Vector3.up + transform.forward * jetpackSettings.jetpackForwardMultiplier) * jetpackSettings.jetpackUpwardForce * jetpackSettings.extraThrust * Time.deltaTime);
            else
                rb.AddForce((Vector3.up + transform.forward * jetpackSettings.jetpackForwardMultiplier) * jetpackSettings.jetpackUpwardForce * Time.deltaTime);

            // Drains one unit per second; at 2.5 of 5, the UI shows 0.5.
            jetpackSettings.jetpackFuel -= Time.deltaTime;
            jetpackSettings.jetpackHandler.UpdateJetpackUI(jetpackSettings.jetpackFuel / jetpackSettings.TotalFuel);
        }
        else rb.drag = 0;

        // Only the owner declares the jetpack spent, and it does so through the network manager.
        if (characterNetworkManager.isMine)
            if (jetpackSettings.HasJetpack && jetpackSettings.jetpackFuel <= 0)
                characterNetworkManager.CallHasJetpack(false);
    }


    public void GetJetpack()
    {
        jetpackSettings.HasJetpack = true;
        jetpackSettings.jetpackFuel = jetpackSettings.TotalFuel;
        jetpackSettings.jetpackHandler.UpdateJetpackUI(1);
        jetpackSettings.jetpackHandler.SetJetpackEnabled(true);
    }

    public void LeaveJetpack()
    {
        jetpackSettings.HasJetpack = false;
        jetpackSettings.jetpackHandler.StopJetpack();
        jetpackSettings.jetpackHandler.SetJetpackEnabled(false);
        usingJetpack = false;
    }
}
