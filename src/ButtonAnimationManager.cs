/*
 * Plays one of five entry animations on the attached Animator when the object is enabled, chosen
 * by animToPlay from 0 to 4, then restarts that same clip from its first frame every Update until
 * delay seconds have passed. The clip therefore holds at its start for delay seconds and only runs
 * through after DisableLoopAnim clears the flag.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class ButtonAnimationManager : MonoBehaviour
{
    private Animator anim;
    /// <summary>
    /// State hashes are computed once in Awake, so Play never hashes the names on each call.
    /// </summary>
    private int PopUp_Hash;
    private int ButtonSlideIn_L2R_Hash;
    private int ButtonSlideIn_L2R_2_Hash;
    private int ButtonSlideIn_R2L_Hash;
    private int ButtonSlideIn_R2L_2_Hash;
    public AudioClip buttonAudio;
    public int animToPlay;
    public float delay;

    bool loopAnim = true;
    private void Awake()
    {
        PopUp_Hash = Animator.StringToHash("PopUp");
        ButtonSlideIn_L2R_Hash = Animator.StringToHash("ButtonSlideIn_L2R");
        ButtonSlideIn_L2R_2_Hash = Animator.StringToHash("ButtonSlideIn_L2R_2");
        ButtonSlideIn_R2L_Hash = Animator.StringToHash("ButtonSlideIn_R2L");
        ButtonSlideIn_R2L_2_Hash = Animator.StringToHash("ButtonSlideIn_R2L_2");

        anim = GetComponent<Animator>();
    }
    void OnEnable()
    {
        // Values outside 0 to 4 match no case, so nothing is played here or in Update.
        switch (animToPlay)
        {
            case 0:
                anim.Play(PopUp_Hash, -1, 0f);
                break;
            case 1:
                anim.Play(ButtonSlideIn_L2R_Hash, -1, 0f);
                break;
            case 2:
                anim.Play(ButtonSlideIn_L2R_2_Hash, -1, 0f);
                break;
            case 3:
                anim.Play(ButtonSlideIn_R2L_Hash, -1, 0f);
                break;
            case 4:
                anim.Play(ButtonSlideIn_R2L_2_Hash, -1, 0f);
                break;
        }
        // Reset on every enable so a re-shown button is held at its start again; Invoke then ends
        // the hold after delay seconds.
        loopAnim = true;
        Invoke("DisableLoopAnim", delay);
    }
    void DisableLoopAnim()
    {
        loopAnim = false;
    }

    private void Update()
    {
        // Calling Play with normalized time 0 each frame rewinds the clip, so it cannot advance
        // while loopAnim is true.
        if(loopAnim)
            switch (animToPlay)
            {
                case 0:
                    anim.Play(PopUp_Hash, -1, 0f);
                    break;
                case 1:
                    anim.Play(ButtonSlideIn_L2R_Hash, -1, 0f);
                    break;
                case 2:
                    anim.Play(ButtonSlideIn_L2R_2_Hash, -1, 0f);
                    break;
                case 3:
                    anim.Play(ButtonSlideIn_R2L_Hash, -1, 0f);
                    break;
                case 4:
                    anim.Play(ButtonSlideIn_R2L_2_Hash, -1, 0f);
                    break;
            }
    }
}
