/*
 * Orbits the camera around a target from touch drags on the right part of the screen and turns the
 * player to match the camera's yaw. Each frame it takes the first touch beyond a screen fraction
 * and adds its movement to yaw and pitch, scaled by the settings' sensitivity. It then clamps the
 * pitch and places the camera's pivot (its parent) a fixed distance from the target at that rotation.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
	[HideInInspector] public Transform target;
	[HideInInspector] public Transform playerTransform;

	private Transform camTransform;

	private float currentX = 0f;
	private float currentY = 0f;

	public float yMin = -89f;
	public float yMax = 89f;

	[Range(0f, 10f)] public float dist = 5f;

	[Range(0f, 5f)] public float sensitivityX = 4f;
	[Range(0f, 5f)] public float sensitivityY = 1f;

	// The settings' sensitivity; at its default of 7 the drag speeds above apply unscaled.
	public static float senstivity = 7f;

	public float screenWidthDivision = 3f;

	void Start()
	{
		// The camera's parent is the pivot that the player's look rotation reads.
		camTransform = transform.parent != null ? transform.parent : transform;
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
			currentX += touch.deltaPosition.x * sensitivityX * senstivity / 7f;
			currentY -= touch.deltaPosition.y * sensitivityY * senstivity / 7f;
		}

		currentY = Mathf.Clamp(currentY, yMin, yMax);

		if (target == null)
		{
			return;
		}

		// Rotating (0, 0, -dist) by pitch and yaw puts the camera dist units from the target, on
		// the far side from where it looks.
		Vector3 dir = new Vector3(0, 0, -dist);
		Quaternion rotation = Quaternion.Euler(currentY, currentX, 0);
		camTransform.position = target.position + rotation * dir;
		camTransform.LookAt(target.position);
		// Only the player's yaw follows the camera; its x and z angles are kept. playerTransform
		// must be set whenever target is.
		playerTransform.rotation = Quaternion.Euler(playerTransform.rotation.eulerAngles.x, camTransform.rotation.eulerAngles.y, playerTransform.rotation.eulerAngles.z);
	}
}
