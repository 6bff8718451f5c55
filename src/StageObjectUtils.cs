using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Queries and moves over the stage objects: side filters, nearest opponent, hit tests against
/// the objects' spheres, knock-back and paths.
/// </summary>
public static class StageObjectUtils
{
    private static readonly Dictionary<StageObjectBase, Coroutine> _knockBacks = new Dictionary<StageObjectBase, Coroutine>();

    public static IEnumerable<T> Alive<T>(this IEnumerable<T> objects) where T : StageObjectBase
    {
        return objects.Where(o => o && !o.IsDead);
    }

    public static IEnumerable<T> Enemies<T>(this IEnumerable<T> objects) where T : StageObjectBase
    {
        return objects.Where(o => o.PlayerType == PLAYER_TYPE.ENEMY);
    }

    public static IEnumerable<T> Friends<T>(this IEnumerable<T> objects) where T : StageObjectBase
    {
        return objects.Where(o => o.PlayerType == PLAYER_TYPE.FRIEND);
    }

    /// <summary>The objects on the same side as the owner.</summary>
    public static IEnumerable<T> Friends<T>(this IEnumerable<T> objects, StageObjectBase owner) where T : StageObjectBase
    {
        return objects.Where(o => o.PlayerType == owner.PlayerType);
    }

    /// <summary>The objects on the same side as the owner, the owner left out.</summary>
    public static IEnumerable<T> Allies<T>(this IEnumerable<T> objects, StageObjectBase owner) where T : StageObjectBase
    {
        return objects.Where(o => o != owner && o.PlayerType == owner.PlayerType);
    }

    public static IEnumerable<T> Opponents<T>(this IEnumerable<T> objects, StageObjectBase owner) where T : StageObjectBase
    {
        return objects.Where(o => o.PlayerType != owner.PlayerType);
    }

    /// <summary>The objects nearest to the position first.</summary>
    public static IEnumerable<T> OrderByDistanceFrom<T>(this IEnumerable<T> objects, Vector3 position) where T : StageObjectBase
    {
        return objects.OrderBy(o => (o.CacheTrans.position - position).sqrMagnitude);
    }

    public static IEnumerable<CharacterBase> GetOpponents(this StageObjectBase owner)
    {
        return StageObjectManager.I.Characters.Opponents(owner);
    }

    /// <summary>The nearest living opponent that is on the field, or null.</summary>
    public static CharacterBase NearestOpponent(this StageObjectBase owner)
    {
        return owner.GetOpponents().Where(c => c.gameObject.activeInHierarchy).Alive()
            .OrderBy(c => (c.CacheTrans.position - owner.CacheTrans.position).sqrMagnitude)
            .FirstOrDefault();
    }

    /// <summary>Unit direction on the ground plane from one object toward the other.</summary>
    public static Vector3 DirectionForTarget(this StageObjectBase from, StageObjectBase to)
    {
        Vector3 v = to.CacheTrans.position - from.CacheTrans.position;
        v.y = 0f;
        return v.normalized;
    }

    /// <summary>Distance between the two objects' surfaces on the ground plane.</summary>
    public static float DistanceFromTarget(this StageObjectBase from, StageObjectBase to)
    {
        Vector3 v = to.CacheTrans.position - from.CacheTrans.position;
        v.y = 0f;
        return Mathf.Max(v.magnitude - from.Radius - to.Radius, 0f);
    }

    /// <summary>The stage objects whose hit sphere overlaps the sphere.</summary>
    public static IEnumerable<StageObjectBase> StageObjectsIntersectsWith(this Sphere sphere)
    {
        return StageObjectManager.I.StageObjects
            .Where(o => o.gameObject.activeInHierarchy && (!o.CacheCollider || o.CacheCollider.enabled) && sphere.Intersects(o.GetSphere()))
            .ToArray();
    }

    public static IEnumerable<StageObjectBase> StageObjectsIntersectsWith(this AreaBase area)
    {
        return area.StageObjectsIntersectsWith();
    }

    public static IEnumerable<GameObject> GameObjectsIntersectsWith(Sphere sphere, int layerMask)
    {
        return Physics.OverlapSphere(sphere.center, sphere.radius, layerMask).Select(c => c.gameObject).Distinct();
    }

    public static RaycastHit[] CastToGameObjects(Sphere sphere, Vector3 direction, float distance, int layerMask)
    {
        return Physics.SphereCastAll(sphere.center, sphere.radius, direction, distance, layerMask);
    }

    public static RaycastHit[] CastToStageObjects(Sphere sphere, Vector3 direction, float distance)
    {
        return CastToGameObjects(sphere, direction, distance, 1 << Layers.GetLayer("StageObject"));
    }

    /// <summary>Takes the object off the stage and destroys it.</summary>
    public static void Remove(StageObjectBase stageObject)
    {
        StageObjectManager.I.RemoveStageObject(stageObject);
        Object.Destroy(stageObject.gameObject);
    }

    /// <summary>
    /// Pushes the object along the parameter's direction; the speed falls from its initial value
    /// to zero over the duration, divided by the object's knock-back weight.
    /// </summary>
    public static YieldInstruction StartKnockBack(this StageObjectBase target, KnockBackParameter parameter)
    {
        StopKnockBack(target);
        if (!parameter.DontRotate && parameter.Direction != Vector3.zero)
        {
            target.CacheTrans.forward = -parameter.Direction;
        }
        var coroutine = target.StartCoroutine(KnockBack(target, parameter));
        _knockBacks[target] = coroutine;
        return coroutine;
    }

    public static YieldInstruction StartKnockBack(this StageObjectBase target, Vector3 direction, float initialSpeed, float duration)
    {
        return StartKnockBack(target, new KnockBackParameter { Direction = direction, InitialSpeed = initialSpeed, Duration = duration });
    }

    public static void StopKnockBack(this StageObjectBase target)
    {
        Coroutine coroutine;
        if (_knockBacks.TryGetValue(target, out coroutine))
        {
            _knockBacks.Remove(target);
            if (target) target.StopCoroutine(coroutine);
        }
    }

    /// <summary>Turns the object to the rotation over the time.</summary>
    public static YieldInstruction RotateTo(this StageObjectBase target, Quaternion rotation, float time)
    {
        return target.StartCoroutine(AIUtil.RotateToAngle(target.CacheTrans, target.CacheTrans.rotation, rotation, time, 0f, null));
    }

    /// <summary>Turns the object on the ground plane to face the point over the time.</summary>
    public static YieldInstruction LookAtPoint(this StageObjectBase target, Vector3 point, float time)
    {
        Vector3 v = point - target.CacheTrans.position;
        v.y = 0f;
        return target.RotateTo(v == Vector3.zero ? target.CacheTrans.rotation : Quaternion.LookRotation(v), time);
    }

    /// <summary>
    /// Moves the object straight to the point at the speed; gives the distance and the time the
    /// move takes.
    /// </summary>
    public static YieldInstruction MoveTo(this StageObjectBase target, Vector3 point, float speed, out float distance, out float time)
    {
        Vector3 start = target.CacheTrans.position;
        float d = distance = Vector3.Distance(start, point);
        float t = time = speed > 0f ? d / speed : 0f;
        return target.StartCoroutine(Move(target.CacheTrans, start, point, t));
    }

    public static YieldInstruction MoveTo(this StageObjectBase target, Vector3 point, float speed)
    {
        float distance, time;
        return MoveTo(target, point, speed, out distance, out time);
    }

    private static IEnumerator Move(Transform transform, Vector3 start, Vector3 end, float time)
    {
        for (float t = 0f; t < time; t += Time.deltaTime)
        {
            transform.position = Vector3.Lerp(start, end, t / time);
            yield return null;
        }
        transform.position = end;
    }

    /// <summary>The ray from the object along its facing.</summary>
    public static Ray GetRay(this StageObjectBase target)
    {
        return new Ray(target.CacheTrans.position, target.CacheTrans.forward);
    }

    /// <summary>Whether the point lies on the object's left, seen along its facing.</summary>
    public static bool IsPointInLeft(this StageObjectBase target, Vector3 point)
    {
        return Vector3.Cross(target.CacheTrans.forward, point - target.CacheTrans.position).y < 0f;
    }

    public static bool IsCharacterInLeft(this StageObjectBase target, StageObjectBase other)
    {
        return target.IsPointInLeft(other.CacheTrans.position);
    }

    /// <summary>Whether the other object's surface is within the range of this one's.</summary>
    public static bool IsCharacterInRange(this StageObjectBase target, StageObjectBase other, float range)
    {
        return target.DistanceFromTarget(other) <= range;
    }

    private static IEnumerator KnockBack(StageObjectBase target, KnockBackParameter parameter)
    {
        Vector3 direction = parameter.Direction;
        direction.y = 0f;
        direction.Normalize();
        float weight = Mathf.Max(target.KnockBackWeight, 0.01f);
        for (float t = 0f; t < parameter.Duration; t += Time.deltaTime)
        {
            float speed = parameter.InitialSpeed * (1f - t / parameter.Duration) / weight;
            Vector3 next = target.CacheTrans.position + direction * speed * Time.deltaTime;
            target.CacheTrans.position = Stage.I ? Stage.I.ClampPosition(next, target.Radius) : next;
            yield return null;
        }
        _knockBacks.Remove(target);
    }

    /// <summary>
    /// The way from the owner to the target: the owner's position first and the target's last,
    /// with a detour point beside each object that stands on the straight line between them.
    /// </summary>
    public static Vector3[] FindPath(this CharacterBase owner, StageObjectBase target)
    {
        Vector3 start = owner.CacheTrans.position;
        Vector3 goal = target.CacheTrans.position;
        var path = new List<Vector3> { start };
        Vector3 line = goal - start;
        line.y = 0f;
        float length = line.magnitude;
        if (length > 0f)
        {
            Vector3 dir = line / length;
            Vector3 side = new Vector3(-dir.z, 0f, dir.x);
            foreach (var obstacle in StageObjectManager.I.StageObjects.Where(o => o != owner && o != target && o.gameObject.activeInHierarchy)
                .Select(o => new { o, along = Vector3.Dot(o.CacheTrans.position - start, dir) })
                .Where(a => a.along > 0f && a.along < length)
                .OrderBy(a => a.along))
            {
                float offset = Vector3.Dot(obstacle.o.CacheTrans.position - start, side);
                float clearance = obstacle.o.Radius + owner.Radius;
                if (Mathf.Abs(offset) >= clearance) continue;
                // Passes on the side the obstacle leans away from.
                float sign = offset > 0f ? -1f : 1f;
                path.Add(start + dir * obstacle.along + side * (offset + sign * clearance));
            }
        }
        path.Add(goal);
        return path.ToArray();
    }

    public static string JoinAsString<T>(IEnumerable<T> items)
    {
        return string.Join(", ", items.Select(i => i == null ? "null" : i.ToString()).ToArray());
    }
}
