/*
 * Converts between vector types by dropping z or by setting z to 0.
 */
using UnityEngine;

public static class VectorExtensions
{
    public static Vector2 xy(this Vector3 v)
    {
        return new Vector2(v.x, v.y);
    }

    public static Vector3 ToVector3(this Vector2 v)
    {
        return new Vector3(v.x, v.y, 0);
    }
}
