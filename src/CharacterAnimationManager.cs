/*
 * Drives the character's body animation and sounds. Update feeds a signed speed to the Animator.
 * The throw, melee and jump calls set animator values and schedule swoosh sounds and the removal
 * of hand weapon models. LateUpdate bends the chest and head toward a smoothed vertical look angle
 * on top of the animated pose. skin must be assigned before Start, which looks up bones by path.
 */
using UnityEngine;

public class PlayerBodyParts
{
    public Transform chestTransform;
    public Quaternion chestDefaultRot;
    public Transform headTransform;
    public Quaternion headDefaultRot;
}

public class CharacterAnimationManager : MonoBehaviour
{
    public Animator animator;
    public AudioSource audioSource;
    public AudioClip swooshClip;
    public AudioClip jumpClip;
    public AudioClip landClip;

    [HideInInspector]
    public Transform skin;
    [HideInInspector]
    public float targetLookRotation;
    [HideInInspector]
    public Transform pivot;
    CookingManager cookingManager;
    CharacterMovement characterMovement;
    CharacterNetworkManager characterNetworkManager;
    int speed_hash;

    int inAir_hash;
    float speedAnimVal;

    PlayerBodyParts PlayerBodyParts;

    float currentLookRotation;

    private void Awake()
    {
        cookingManager = GetComponent<CookingManager>();
    }
    void Start()
    {
        speed_hash = Animator.StringToHash("speed");
        inAir_hash = Animator.StringToHash("inAir");
        characterMovement = GetComponent<CharacterMovement>();
        characterNetworkManager = GetComponent<CharacterNetworkManager>();

        PlayerBodyParts = new PlayerBodyParts();
        // Find returns null if the rig's bone names differ, and then the rotation reads below
        // throw.
        PlayerBodyParts.chestTransform = skin.Find("Bip001/Bip001 Pelvis/Bip001 Spine");
        PlayerBodyParts.headTransform = skin.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 Head");

        PlayerBodyParts.chestDefaultRot = PlayerBodyParts.chestTransform.rotation;
        PlayerBodyParts.headDefaultRot = PlayerBodyParts.headTransform.rotation;

        pivot = Camera.main.transform.parent;
    }

    void Update()
    {
        // Stick magnitude times the share of top speed reached, signed by the forward input. For
        // example, input (0,1) at velocity 5 with speed 10 gives 0.5. Mathf.Sign(0) is 1, so pure
        // sideways input counts as forward.
        speedAnimVal = characterMovement.inputDir.magnitude * (characterMovement.rb.velocity.magnitude / characterMovement.speed) * Mathf.Sign(characterMovement.inputDir.y);
        animator.SetFloat(speed_hash, speedAnimVal);
    }

    public void AnimateThrow()
    {
        Invoke("PlaySwooshSound", 0.65f);
        Invoke("DestroymodelRight", 0.6f);
        animator.SetTrigger("throw");
    }

    public void AnimateMeleeAttack(GameObject meleeWeaponPrefab)
    {
        // The copy is parented to the left hand container, swooshes at 0.2 s and is destroyed with
        // all its siblings at 0.6 s.
        GameObject meleeWeapon = Instantiate(meleeWeaponPrefab);
        meleeWeapon.transform.SetParent(cookingManager.weaponModelContainerLeft);
        meleeWeapon.transform.localPosition = Vector3.zero;
        meleeWeapon.transform.localRotation = Quaternion.identity;
        Invoke("PlaySwooshSound", 0.2f);
        Invoke("DestroymodelLeft", 0.6f);
        animator.SetTrigger("melee");
    }

    /// <summary>
    /// State -1 is take-off and 2 is landing, each with its sound. State 1, the start of a fall,
    /// only sets the animator value.
    /// </summary>
    public void AnimateJump(int state)
    {
        if (state == -1)
        {
            audioSource.clip = jumpClip;
            audioSource.Play();
        }
        if (state == 2)
        {
            audioSource.clip = landClip;
            audioSource.Play();
        }
        animator.SetInteger(inAir_hash, state);
    }

    public void DestroymodelRight()
    {
        // Destroy takes effect at the end of the frame, so removing children while iterating the
        // container skips none.
        foreach (Transform item in cookingManager.weaponModelContainerRight)
        {

            Destroy(item.gameObject);
        }
    }
    void DestroymodelLeft()
    {
        foreach (Transform item in cookingManager.weaponModelContainerLeft)
        {

            Destroy(item.gameObject);
        }
    }

    private void LateUpdate()
    {
        currentLookRotation = Mathf.LerpAngle(currentLookRotation, targetLookRotation, Time.deltaTime * 5);
        HandleVerticalLook(currentLookRotation);
    }

    public void HandleVerticalLook(float angle)
    {
        // Maps 0–360 to -180–180 so up and down have opposite signs; 350 becomes -10.
        angle = ((angle > 180) ? angle - 360 : angle);
        float chestAngle = 0;
        // Negative angles bend twice as strongly: -30 gives a chest roll of 20 and a head roll of
        // 10, while 30 gives -10 and -5.
        if (angle < 0)
            chestAngle = -(angle) / 1.5f;
        else
            chestAngle = -(angle) / 3f;
        // LateUpdate runs after the Animator has posed the bones, so the bend is multiplied onto
        // this frame's animated rotation.
        PlayerBodyParts.chestTransform.localRotation *= Quaternion.Euler(0, 0, chestAngle);
        PlayerBodyParts.headTransform.localRotation *= Quaternion.Euler(0, 0, chestAngle / 2f);
    }
    private void PlaySwooshSound()
    {
        audioSource.clip = swooshClip;
        audioSource.Play();
    }
}
