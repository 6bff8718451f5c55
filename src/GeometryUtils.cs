using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Geometry over point sets and curves.
/// </summary>
public static class GeometryUtils
{
    /// <summary>The middle of the points' bounding box; zero for no points.</summary>
    public static Vector3 GetMiddlePoint(Vector3[] points)
    {
        if (points.Length == 0) return Vector3.zero;
        Vector3 min, max;
        CreateAABBFromPoints(points, out min, out max);
        return (min + max) * 0.5f;
    }

    public static void CreateAABBFromPoints(IEnumerable<Vector3> points, out Vector3 min, out Vector3 max)
    {
        min = Vector3.one * float.MaxValue;
        max = Vector3.one * float.MinValue;
        foreach (var p in points)
        {
            min = Vector3.Min(min, p);
            max = Vector3.Max(max, p);
        }
    }

    /// <summary>The eight corners of the box.</summary>
    public static IEnumerable<Vector3> CreateAABBVertices(Bounds bounds)
    {
        Vector3 min = bounds.min, max = bounds.max;
        for (int i = 0; i < 8; i++)
        {
            yield return new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
        }
    }
}
