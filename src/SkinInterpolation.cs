/*
 * Makes a skin object trail its parent: Awake records the parent as target, registers this
 * transform as the CharacterAnimationManager's skin and unparents itself. Update eases rotation
 * toward the target and moves position toward it, snapping when farther than distanceLimit.
 */
using UnityEngine;

public class SkinInterpolation : MonoBehaviour
{
    [HideInInspector]
    public Transform target;
    public CharacterNetworkManager characterNetworkManager;
    public CharacterMovement characterMovement;
    public float syncSpeed;
    public float inAirSyncSpeed;
    float speed;
    public float distanceLimit = 1.0f;

    void Awake()
    {
        speed = syncSpeed;
        // The owning client uses a speed of 9999, so its skin effectively keeps pace with the
        // target each frame.
        if (characterNetworkManager.isMine) speed = 9999f;

        target = transform.parent;
        transform.parent.GetComponent<CharacterAnimationManager>().skin = transform;
        
        transform.parent = null; 
    }

    void Update()
    {
        if (target == null)
        {
            Destroy(gameObject);
            return;
        }
        if (target != null)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, target.rotation, 10.0f * Time.deltaTime);
        }

        if (Vector3.Distance(transform.position, target.position) < distanceLimit)
        {
            transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
        }
        else
        {
            transform.position = target.position;
        }

        if (!characterNetworkManager.isMine)
        {
            // Remote copies follow at syncSpeed while moving or using the jetpack, otherwise at
            // inAirSyncSpeed.
            if (characterMovement.canMove || characterMovement.usingJetpack) speed = syncSpeed;
            else speed = inAirSyncSpeed;
        }
    }
}
