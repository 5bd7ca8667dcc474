/*
 * Orbits the camera around a target from touch drags on the right part of the screen and turns the
 * player to match the camera's yaw. Each frame it takes the first touch beyond a screen fraction
 * and adds its movement to yaw and pitch. It then clamps the pitch and places the camera a fixed
 * distance from the target at that rotation.
 */
using UnityEngine;

public class ThirdPersonCamera : MonoBehaviour
{
	[HideInInspector] public Transform lookAt;
	[HideInInspector] public Transform playerTransform;

	private Transform camTransform;

	private float currentX = 0f;
	private float currentY = 0f;

	public float yMin = -89f;
	public float yMax = 89f;

	[Range(0f, 10f)] public float dist = 5f;

	[Range(0f, 5f)] public float sensitivityX = 4f;
	[Range(0f, 5f)] public float sensitivityY = 1f;

	public float screenWidthDivision = 3f;

	void Start()
	{
		camTransform = transform;
	}

	void Update()
	{
		// A default Touch has phase Began, so when no touch qualifies the angles are left
		// unchanged.
		Touch touch = new Touch();

		foreach (Touch targetTouch in Input.touches)
		{
			// With division 3 on a 1920-pixel-wide screen, only touches right of x = 640 steer the
			// camera, leaving the left third free.
			if (targetTouch.position.x > Screen.width / screenWidthDivision)
			{
				touch = targetTouch;
				break;
			}
		}

		if (touch.phase == TouchPhase.Moved)
		{
			currentX += touch.deltaPosition.x * sensitivityX;
			currentY -= touch.deltaPosition.y * sensitivityY;
		}

		currentY = Mathf.Clamp(currentY, yMin, yMax);

		if (lookAt == null)
		{
			return;
		}

		// Rotating (0, 0, -dist) by pitch and yaw puts the camera dist units from the target, on
		// the far side from where it looks.
		Vector3 dir = new Vector3(0, 0, -dist);
		Quaternion rotation = Quaternion.Euler(currentY, currentX, 0);
		camTransform.position = lookAt.position + rotation * dir;
		camTransform.LookAt(lookAt.position);
		// Only the player's yaw follows the camera; its x and z angles are kept. playerTransform
		// must be set whenever lookAt is.
		playerTransform.rotation = Quaternion.Euler(playerTransform.rotation.eulerAngles.x, camTransform.rotation.eulerAngles.y, playerTransform.rotation.eulerAngles.z);
	}
}
