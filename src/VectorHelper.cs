using System;
using System.Collections.Generic;
using UnityEngine;

public static class VectorHelper
{
    /// <summary>
    /// The twist of q about axis (swing-twist decomposition): the part of the rotation that turns
    /// about axis, normalized. Identity when q has no turn about axis (e.g. a half turn about a
    /// perpendicular axis) or axis is zero.
    /// </summary>
    public static Quaternion AlignedComponent(Quaternion q, Vector3 axis)
    {
        Vector3 n = axis.normalized;
        Vector3 p = Vector3.Dot(new Vector3(q.x, q.y, q.z), n) * n;
        return Normalized(new Quaternion(p.x, p.y, p.z, q.w));
    }

    /// <summary>
    /// Signed angle in degrees from `from` to `to`, measured on the plane perpendicular to up;
    /// positive when the turn is clockwise looking down along up (forward to right about
    /// Vector3.up gives +90).
    /// </summary>
    public static float Angle(Vector3 from, Vector3 to, Vector3 up)
    {
        Vector3 n = up.normalized;
        Vector3 f = from - Vector3.Dot(from, n) * n;
        Vector3 t = to - Vector3.Dot(to, n) * n;
        return (float)(Math.Atan2(Vector3.Dot(Vector3.Cross(f, t), n), Vector3.Dot(f, t)) * 180.0 / Math.PI);
    }

    /// <summary>
    /// The normalized component-wise average, each rotation's sign flipped where needed to lie on
    /// the same side as the first (q and -q are the same rotation). Identity when empty.
    /// </summary>
    public static Quaternion Average(IEnumerable<Quaternion> rotations)
    {
        bool first = true;
        Quaternion reference = Quaternion.identity;
        float x = 0f, y = 0f, z = 0f, w = 0f;
        foreach (Quaternion r in rotations)
        {
            if (first)
            {
                reference = r;
                first = false;
            }
            float s = Quaternion.Dot(reference, r) < 0f ? -1f : 1f;
            x += s * r.x;
            y += s * r.y;
            z += s * r.z;
            w += s * r.w;
        }
        return Normalized(new Quaternion(x, y, z, w));
    }

    static Quaternion Normalized(Quaternion q)
    {
        float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
        if (m < 1e-6f)
            return Quaternion.identity;
        return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
    }
}
