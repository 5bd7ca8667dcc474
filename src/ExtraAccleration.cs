using UnityEngine;

public class ExtraAccleration : MonoBehaviour
{
    public float force;
    Rigidbody rb;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        rb.AddForce(Vector3.down * force);
    }
}
