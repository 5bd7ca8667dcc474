/*
 * At Start, turns the object once to face along the rigidbody's current velocity.
 */
using UnityEngine;

public class LookAtVelocity : MonoBehaviour
{
    public Rigidbody rb;

    private void Start()
    {
        transform.rotation = Quaternion.LookRotation(rb.velocity);
    }
}
