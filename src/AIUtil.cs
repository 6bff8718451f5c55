using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Helpers of the monsters' AI: delayed calls, marked areas, turning toward targets, and free
/// points on the stage.
/// </summary>
public static class AIUtil
{
    public static int PLAYER_LAYER_MASK { get { return 1 << Layers.GetLayer("StageObject"); } }

    public static Coroutine InvokeAfterSeconds(MonoBehaviour behaviour, Action action, float seconds)
    {
        return behaviour.InvokeAfterSeconds(seconds, action);
    }

    public static Coroutine InvokeAfterCoroutine(MonoBehaviour behaviour, Action action, object wait)
    {
        return behaviour.InvokeAfterCoroutine(wait, action);
    }

    /// <summary>A fan area on the ground under the owner, turning with it.</summary>
    public static FanArea CreateFanArea(StageObjectBase owner, bool show = true)
    {
        var area = new GameObject("FanArea").AddComponent<FanArea>();
        area.transform.parent = owner.CacheTrans;
        area.transform.localPosition = Vector3.zero;
        area.transform.localRotation = Quaternion.identity;
        if (show) area.Show(); else area.Hide();
        return area;
    }

    public static StraightArea CreateStraightArea()
    {
        return new GameObject("StraightArea").AddComponent<StraightArea>();
    }

    /// <summary>The areas are built in code, so there is nothing to load ahead.</summary>
    public static void PreloadFanAreaPrefab()
    {
    }

    public static void PreloadStraightAreaPrefab()
    {
    }

    public static IEnumerable<StageObjectBase> StageObjectsIntersectsWith(AreaBase area)
    {
        return area.StageObjectsIntersectsWith();
    }

    /// <summary>Turns the owner on the ground plane to face the target over the duration.</summary>
    public static Coroutine LookAtTarget(CharacterBase owner, StageObjectBase target, float duration = 0.3f)
    {
        Vector3 dir = owner.DirectionForTarget(target);
        if (dir == Vector3.zero) return null;
        return owner.StartCoroutine(RotateToAngle(owner.CacheTrans, owner.CacheTrans.rotation, Quaternion.LookRotation(dir), duration, 0f, null));
    }

    /// <summary>Turns the transform from one rotation to the other after the delay, then calls back.</summary>
    public static IEnumerator RotateToAngle(Transform transform, Quaternion from, Quaternion to, float duration, float delay, Action onComplete)
    {
        if (delay > 0f) yield return new WaitForSeconds(delay);
        for (float t = 0f; t < duration; t += Time.deltaTime)
        {
            transform.rotation = Quaternion.Slerp(from, to, t / duration);
            yield return null;
        }
        transform.rotation = to;
        if (onComplete != null) onComplete();
    }

    public static float NextFloat(this System.Random random, float min, float max)
    {
        return min + (float)random.NextDouble() * (max - min);
    }

    public static Vector3 onUnitSphere(System.Random random)
    {
        float z = NextFloat(random, -1f, 1f);
        float a = NextFloat(random, 0f, Mathf.PI * 2f);
        float r = Mathf.Sqrt(1f - z * z);
        return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
    }

    /// <summary>
    /// Points of a grid over the stage floor, gridSize apart and at least margin inside the walls;
    /// each is moved by up to randomness times half a cell.
    /// </summary>
    /// <summary>
    /// Rows of points one unit apart covering the field's bounding rectangle, inside the walls or
    /// not.
    /// </summary>
    public static IEnumerable<Vector3[]> GridPoints(Stage stage)
    {
        var polygon = stage.CalculateFoldWallPoints();
        if (polygon.Length == 0) yield break;
        for (float z = Mathf.Ceil(polygon.Min(p => p.z)); z <= polygon.Max(p => p.z); z += 1f)
        {
            var row = new List<Vector3>();
            for (float x = Mathf.Ceil(polygon.Min(p => p.x)); x <= polygon.Max(p => p.x); x += 1f)
                row.Add(new Vector3(x, 0f, z));
            yield return row.ToArray();
        }
    }

    public static IEnumerable<Vector3> GridPoints(Stage stage, float gridSize, float margin = 0f, float randomness = 0f, System.Random random = null)
    {
        var polygon = stage.CalculateFoldWallPoints(margin);
        if (polygon.Length == 0) yield break;
        random = random ?? new System.Random(0);
        float minX = polygon.Min(p => p.x), maxX = polygon.Max(p => p.x);
        float minZ = polygon.Min(p => p.z), maxZ = polygon.Max(p => p.z);
        for (float x = minX + gridSize * 0.5f; x < maxX; x += gridSize)
        {
            for (float z = minZ + gridSize * 0.5f; z < maxZ; z += gridSize)
            {
                var point = new Vector3(x, 0f, z);
                if (randomness > 0f)
                {
                    point += new Vector3(NextFloat(random, -1f, 1f), 0f, NextFloat(random, -1f, 1f)) * (gridSize * 0.5f * randomness);
                }
                if (stage.IsInnerPointXZ(point, polygon)) yield return point;
            }
        }
    }

    /// <summary>Grid points where a sphere of the radius touches no stage object.</summary>
    public static IEnumerable<Vector3> GridPointsSpherePlacable(Stage stage, float gridSize, float radius, float randomness = 0f, System.Random random = null)
    {
        return GridPoints(stage, gridSize, radius, randomness, random)
            .Where(p => !new Sphere(p, radius).StageObjectsIntersectsWith().Any())
            .ToArray();
    }

    /// <summary>Up to count of the free grid points, chosen at random.</summary>
    public static Vector3[] GridPointsSpherePlacableRandTake(Stage stage, float gridSize, float radius, float randomness, System.Random random, int count)
    {
        return GridPointsSpherePlacable(stage, gridSize, radius, randomness, random)
            .OrderBy(p => random.Next()).Take(Math.Max(count, 0)).ToArray();
    }

    /// <summary>Where the ray leaves the stage walls (a sphere of the radius stays inside).</summary>
    public static bool IntersectsWithWall(Ray ray, float radius, out Vector3 point)
    {
        var polygon = Stage.I.CalculateFoldWallPoints(radius);
        Vector3 origin = ray.origin, dir = ray.direction;
        origin.y = 0f; dir.y = 0f;
        float best = float.MaxValue;
        for (int i = 0; i < polygon.Length; i++)
        {
            Vector3 a = polygon[i], b = polygon[(i + 1) % polygon.Length];
            Vector3 e = b - a;
            float denom = dir.x * e.z - dir.z * e.x;
            if (Mathf.Abs(denom) < 1e-6f) continue;
            Vector3 d = a - origin;
            float t = (d.x * e.z - d.z * e.x) / denom;
            float u = (d.x * dir.z - d.z * dir.x) / denom;
            if (t >= 0f && u >= 0f && u <= 1f && t < best) best = t;
        }
        point = best < float.MaxValue ? origin + dir * best : Vector3.zero;
        return best < float.MaxValue;
    }

    public static bool IntersectsWithWall(Ray ray, out Vector3 point)
    {
        return IntersectsWithWall(ray, 0f, out point);
    }

    /// <summary>The corner markers of the field, found by name under the stage.</summary>
    public static Transform[] FindFieldCorners()
    {
        return Stage.I.GetComponentsInChildren<Transform>(true).Where(t => t.name.StartsWith("FieldCorner")).ToArray();
    }
}
