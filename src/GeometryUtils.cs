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

    public struct Line
    {
        public Vector3 point1;
        public Vector3 point2;
    }

    /// <summary>The segments joining the points in order.</summary>
    public static IEnumerable<Line> GetLines(Vector3[] points)
    {
        for (int i = 0; i + 1 < points.Length; i++)
            yield return new Line { point1 = points[i], point2 = points[i + 1] };
    }

    /// <summary>The curve as that many segments, over t from 0 to 1.</summary>
    public static IEnumerable<Line> GetLines(ICurve curve, int segments)
    {
        for (int i = 0; i < segments; i++)
            yield return new Line { point1 = curve.Evaluate((float)i / segments), point2 = curve.Evaluate((float)(i + 1) / segments) };
    }
}
