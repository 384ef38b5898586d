using UnityEngine;

public static class VectorExtensions
{
    public static Vector3 XY(this Vector3 v, float z)
    {
        return new Vector3(v.x, v.y, z);
    }

    /// <summary>
    /// Rotates counter-clockwise by the angle in radians.
    /// </summary>
    public static Vector2 Rotate(this Vector2 v, float radians)
    {
        float sin = Mathf.Sin(radians);
        float cos = Mathf.Cos(radians);
        return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
    }
}
