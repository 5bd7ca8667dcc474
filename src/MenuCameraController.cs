using UnityEngine;

// Keeps the menu camera turned toward the menu character while Follow is set (customising).
public class MenuCameraController : MonoBehaviour
{
    public Transform target;
    [HideInInspector] public bool Follow;

    void LateUpdate()
    {
        if (Follow && target != null)
        {
            transform.LookAt(target);
        }
    }
}
