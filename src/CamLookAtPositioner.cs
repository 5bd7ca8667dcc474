/*
 * Keeps the owning player's camera look-at target out of baked geometry. Each frame it casts a ray
 * from this object toward the target against bakedLayermask. On a hit it eases the target almost
 * onto this object; otherwise it eases the target back to its starting local position.
 */
using UnityEngine;

public class CamLookAtPositioner : MonoBehaviour
{
    public Transform CamLookAt;
    public LayerMask bakedLayermask;
    public float lerpSpeed = 10f;
    public CharacterNetworkManager characterNetworkManager;
    Vector3 camLookAtLocalPos;
    float maxDist;
    // Start is called before the first frame update
    void Start()
    {
        enabled = characterNetworkManager.isMine;
        camLookAtLocalPos = CamLookAt.localPosition;
        // Measured once at start. The extra unit lets the ray reach slightly past the target's
        // rest position.
        maxDist = Vector3.Distance(transform.position, CamLookAt.position) + 1;
    }

    // Update is called once per frame
    void Update()
    {
        if (!characterNetworkManager.isDead)
        {
            Debug.Log(transform.root.gameObject.GetInstanceID());
            Vector3 lookAtDir = (CamLookAt.position - transform.position).normalized;
            lookAtDir = lookAtDir * maxDist;
            Debug.DrawRay(transform.position, lookAtDir, Color.magenta);
            if (Physics.Raycast(transform.position, lookAtDir, maxDist, bakedLayermask))
            {
                // lookAtDir already has length maxDist, so the goal sits 1% of maxDist from this
                // object along the ray.
                CamLookAt.position = Vector3.Lerp(CamLookAt.position, transform.position + lookAtDir * 0.01f, Time.deltaTime * lerpSpeed);
            }
            else
            {
                CamLookAt.localPosition = Vector3.Lerp(CamLookAt.localPosition, camLookAtLocalPos, Time.deltaTime * lerpSpeed);
            }
        }
    }
}
