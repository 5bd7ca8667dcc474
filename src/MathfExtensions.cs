/*
 * Static helpers that step speeds by per-second rates scaled with Time.deltaTime, giving
 * frame-rate independent changes, plus an angle clamp.
 */
using UnityEngine;

public static class MathfExtensions
{
    public static float ClampAngle(float angle, float min, float max)
    {
        // Wraps by 360 until the angle is within -360 to 360, then clamps: 725 becomes 365, then
        // 5.
        while(angle < -360 || angle > 360)
        {
            if (angle < -360)
                angle += 360;
            else
                if (angle > 360)
                angle -= 360;
        }
        return Mathf.Clamp(angle, min, max);
    }

    public static float ApplyGravity(float speed, float gravity, float maxSpeed)
    {
        return Mathf.Max(-maxSpeed, speed - gravity * Time.deltaTime);
    }

    public static float AccelerateSpeed(float speed, float acceleration, float maxSpeed , bool negative)     // Applies for both Positive and Negative Speed
    {
        float finalSpeed;

        if (negative)
            finalSpeed = Mathf.Max(-maxSpeed, speed - acceleration * Time.deltaTime);
        else
            finalSpeed = Mathf.Min(maxSpeed, speed + acceleration * Time.deltaTime);

        return finalSpeed;
    }

    public static float DecelerateSpeed(float speed, float deceleration)
    {
        float finalSpeed;

        // For Both Positive and Negative
        if (speed > 0)
        {
            // Moves toward zero and stops there without changing sign; a speed of exactly 0 takes
            // the else branch and stays 0.
            finalSpeed = Mathf.Max(0, speed - deceleration * Time.deltaTime);
        }
        else
        {
            finalSpeed = Mathf.Min(0, speed + deceleration * Time.deltaTime);
        }
        return finalSpeed;

    }
}
