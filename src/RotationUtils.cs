/*
 * Yaw helpers: the Y angle in degrees facing a point from the origin, and a reversed angle between
 * two vectors.
 */
using UnityEngine;

public class RotationUtils
{
    public static float GetYRotationToPosition(Vector3 targetPosition)
    {
        return GetYRotationToPosition(new Vector2(targetPosition.x, targetPosition.z));
    }

    public static float GetYRotationToPosition(Vector2 targetPosition)
    {
        // Atan2(x, z) measures from +Z toward +X, so the point (1, 1) gives 45.
        return Mathf.Atan2(targetPosition.x, targetPosition.y) * Mathf.Rad2Deg;
    }

    public static float CheckAngleBetweenVectors(Vector3 input, Vector3 direction)
    {
        var angle = Vector3.Angle(input, direction);
        // Parallel vectors give 180 and opposite ones give 0.
        return 180 - angle;
    }
}
