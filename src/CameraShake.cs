/*
 * Shakes the camera after nearby explosions. Shake turns the distance into a strength and starts a
 * coroutine that picks a new random offset and roll every shakeinterval. While shaking is set,
 * Update eases the local position and z rotation toward that target. After the last step the
 * target returns to zero, the camera eases back for two seconds, and then the pose is snapped to
 * rest.
 */
using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour
{

    /// <summary>
    /// Holds the instance that awoke last, so other scripts can reach it without a reference.
    /// </summary>
    public static CameraShake cameraShake;
    public float shakeAmount = 0.5f;
    public int shakeTimes = 8;
    public float shakeinterval = 0.02f;
    public float catchSpeed = 10f;
    public float effectiveDistance = 30f;
    public int maxRotationAngle = 5;

    private bool shaking;
    private float distance;
    private float amplitude;

    private Vector2 targetPos;
    private float targetRotation;

    void Awake()
    {
        cameraShake = this;
    }

    public void Shake(Vector3 explosionLocation)
    {
        distance = Vector3.Distance(transform.position, explosionLocation);
        // Falls linearly from 1 at the camera to 0 at effectiveDistance. For example, 15 units
        // away with the default 30 gives 0.5.
        amplitude = 1f - distance / effectiveDistance;

        if (distance < effectiveDistance)
        {
            // A new shake replaces the one still running, so its ending cannot cut this one short.
            StopAllCoroutines();
            StartCoroutine(CamShakeLoop());
        }
    }

    IEnumerator CamShakeLoop()
    {
        shaking = true;

        for (int i = 0; i < shakeTimes; i++)
        {
            targetPos = Random.insideUnitSphere.normalized * shakeAmount * amplitude;
            // The integer overload of Range excludes its upper bound, so the +1 makes both ends
            // reachable: whole degrees from -5 to 5 with the default, then scaled by amplitude.
            targetRotation = Random.Range(-maxRotationAngle, maxRotationAngle + 1) * amplitude;

            yield return new WaitForSeconds(shakeinterval);
        }

        targetPos = Vector2.zero;
        targetRotation = 0f;

        yield return new WaitForSeconds(2f);

        shaking = false;

        // Keeps z so that only the x/y shake offset is reset.
        transform.localPosition = new Vector3(0f, 0f, transform.localPosition.z);
        transform.localRotation = Quaternion.identity;

    }

    void Update()
    {
        if (shaking)
        {
            transform.localPosition = Vector3.Lerp(transform.localPosition,
            new Vector3(targetPos.x, targetPos.y, transform.localPosition.z), catchSpeed * Time.deltaTime);
            transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles.x, transform.localRotation.eulerAngles.y,
            Mathf.LerpAngle(transform.localRotation.eulerAngles.z, targetRotation, catchSpeed * Time.deltaTime));
        }
    }
}
