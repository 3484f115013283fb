/*
 * Rotates a vector about the X, Y or Z axis by an angle in radians; Vector3 is a struct, so the
 * caller gets a rotated copy.
 */
using UnityEngine;

public static class Vector3Ext
{
    public static Vector3 RotateX(this Vector3 v, float radian) {
        float sin = Mathf.Sin(radian);
        float cos = Mathf.Cos(radian);

        float ty = v.y;
        float tz = v.z;
        v.y = (cos * ty) - (sin * tz);
        v.z = (cos * tz) + (sin * ty);

        return v;
    }

    public static Vector3 RotateY(this Vector3 v, float radian) {
        float sin = Mathf.Sin(radian);
        float cos = Mathf.Cos(radian);

        float tx = v.x;
        float tz = v.z;
        v.x = (cos * tx) + (sin * tz);
        v.z = (cos * tz) - (sin * tx);

        return v;
    }

    /// <summary>
    /// Example: RotateZ((1,0,0), π/2) gives x = cos·1 − sin·0 ≈ 0 and y = cos·0 + sin·1 = 1, so
    /// about (0,1,0).
    /// </summary>
    public static Vector3 RotateZ(this Vector3 v, float radian) {
        float sin = Mathf.Sin(radian);
        float cos = Mathf.Cos(radian);

        float tx = v.x;
        float ty = v.y;
        v.x = (cos * tx) - (sin * ty);
        v.y = (cos * ty) + (sin * tx);

        return v;
    }
}
