using UnityEngine;

public static class PlayerStaticFunctions
{
    // Keeps the joystick input within length 1, so diagonals are no faster than straight moves.
    public static Vector2 GetClampedInput(Vector2 input)
    {
        float length = input.magnitude;
        return length > 1f ? input * (1f / length) : input;
    }
}
