/*
 * Extension helpers that return a changed copy of a Vector3; because Vector3 is a struct passed by
 * value, the caller's vector is never modified.
 */
using UnityEngine;

/// <summary>
/// Copies of a vector with one component replaced (Merge/ReplacedBy) or shifted (Add).
/// </summary>
public static class Vector3Utils
{
    public static Vector3 MergeX(this Vector3 v, float x) { v.x = x; return v; }
    public static Vector3 MergeY(this Vector3 v, float y) { v.y = y; return v; }
    public static Vector3 MergeZ(this Vector3 v, float z) { v.z = z; return v; }
    /// <summary>
    /// The ReplacedBy forms call the Merge forms, so both give the same result.
    /// </summary>
    public static Vector3 XReplacedBy(this Vector3 v, float x) { return v.MergeX(x); }
    public static Vector3 YReplacedBy(this Vector3 v, float y) { return v.MergeY(y); }
    public static Vector3 ZReplacedBy(this Vector3 v, float z) { return v.MergeZ(z); }
    /// <summary>
    /// For example, (1, 2, 3).AddX(5) gives (6, 2, 3).
    /// </summary>
    public static Vector3 AddX(this Vector3 v, float x) { v.x += x; return v; }
    public static Vector3 AddY(this Vector3 v, float y) { v.y += y; return v; }
    public static Vector3 AddZ(this Vector3 v, float z) { v.z += z; return v; }
    public static Vector3 Add(this Vector3 v, Vector3 w) { return v + w; }

    public static Vector3 ProjectOnPlane(this Vector3 v, Vector3 planeNormal)
    {
        // Removes the part along the normal: (1, 2, 3) with normal (0, 1, 0) gives (1, 0, 3).
        return Vector3.ProjectOnPlane(v, planeNormal);
    }
}
