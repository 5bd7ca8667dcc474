using UnityEngine;
using CnControls;

// The spectator ghost of a player out of lives: the camera follows it and the joystick flies it
// along the camera's facing.
public class GhostModeController : MonoBehaviour
{
    public float speed = 8f;

    void Start()
    {
        CameraController cameraController = Camera.main.GetComponent<CameraController>();
        cameraController.target = transform;
        cameraController.playerTransform = transform;
    }

    void Update()
    {
        Vector2 input = PlayerStaticFunctions.GetClampedInput(new Vector2(CnInputManager.GetAxis("Horizontal"), CnInputManager.GetAxis("Vertical")));
        Transform cam = Camera.main.transform;
        transform.position += (cam.forward * input.y + cam.right * input.x) * speed * Time.deltaTime;
    }
}
