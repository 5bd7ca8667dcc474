/*
 * Spins the object around its local axes by RotationSpeed degrees per second.
 */
using UnityEngine;

public class AxisRotator : MonoBehaviour
{
    public Vector3 RotationSpeed;

    void Update()
    {
        transform.localRotation *= Quaternion.Euler(RotationSpeed * Time.deltaTime);
    }
}
