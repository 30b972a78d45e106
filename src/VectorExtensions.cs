/*
 * Adds ToVector2, which keeps the x and y of a Vector3.
 */
using UnityEngine;

public static class VectorExtensions
{
    /// <summary>
    /// Drops z.
    /// </summary>
    public static Vector2 ToVector2(this Vector3 vector)
    {
        return new Vector2(vector.x, vector.y);
    }
}
