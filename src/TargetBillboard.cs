/*
 * Turns the object each frame to face target, and does nothing while target is unset.
 */
using UnityEngine;

public class TargetBillboard : MonoBehaviour
{
    public Transform target;

    void Update()
    {
        if (target != null)
        {
            transform.LookAt(target);
        }
    }
}
