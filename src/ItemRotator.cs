/*
 * Spins the object about a random axis at maxSpeed degrees per second, only while the parent
 * rigidbody moves faster than 0.002 units per second.
 */
using UnityEngine;

public class ItemRotator : MonoBehaviour
{
    public Rigidbody parentRigidbody;
    private Vector3 rotDir;
    public float maxSpeed = 5.0f;

    private void Start()
    {
        rotDir = Random.onUnitSphere * maxSpeed;
    }

    void Update()
    {
        if(parentRigidbody.velocity.magnitude > 0.002f)
        {
            transform.Rotate(rotDir * Time.deltaTime);
        }
        
    } 
}
