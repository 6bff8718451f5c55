/*
 * Supplies barrels as the ballista's projectiles, one per shot. Each barrel lands on a placeable
 * grid point roughly ahead of the ballista and follows a parabolic curve while spinning. On impact
 * the projectile is replaced by a barrel gimmick that the camera also follows. Awake fetches the
 * Ballista that the other members read.
 */
using System.Linq;
using System;
using UnityEngine;

public class BallistaBarrelProvider : MonoBehaviour, IBallistaProjectileProvider
{
    private const float barrelHeight = 0.8f;
    private Ballista _owner;

    public int ProjectilesPerShot
    {
        get { return 1; }
    }
    public Chaser CreateProjectile()
    {
        var projectile = _owner.BarrelProjectile;
        return projectile.GetComponent<Chaser>();
    }

    public float GetProjectileTime(GameObject projectile)
    {
        return 1f;
    }

    public Vector3 CreateImpactPoint(GameObject projectile, System.Random random)
    {
        // Shuffling before the stable OrderBy means that points with equal angles are picked at
        // random, using the caller's seeded random. If there are no points, FirstOrDefault yields
        // the zero vector.
        var cellCenterImpactPoints = AIUtil.GridPointsSpherePlacable(Singleton<Stage>.I, 1, 1, 1, random)
            .Shuffle(random)
            .ToArray();
        var impactPoint = cellCenterImpactPoints
            .Select(point => new
            {
                point,
                angle = Vector3.Angle(point - _owner.CacheTrans.position, _owner.CacheTrans.forward)
            })
            .OrderBy(a => a.angle)
            .Select(a => a.point)
            .FirstOrDefault();
        // Drops the point's height, then lifts it by 0.4 (half of 0.8).
        return Vector3Utils.ProjectOnPlane(impactPoint, Vector3.up) + Vector3.up * barrelHeight / 2;
    }

    public ICurve CreateCurve(Vector3 start, Vector3 end)
    {
        return new ParabolicCurve(start, end, 3f);
    }

    public Vector3 CreateRotationAxis(Vector3 direction)
    {
        // Uses Unity's global random, not the seeded one passed to CreateImpactPoint.
        return UnityEngine.Random.onUnitSphere;
    }

    public void OnProjectileImpacted(GameObject projectile)
    {
        Singleton<Sounds>.I.PlaySE(_owner.SEParam.GetClip(_owner.SEParam.Barrel));
        var trail = projectile.transform.Find("Trail");
        // Detaching the trail lets it outlive the projectile destroyed below, and it is removed
        // 0.5 seconds later.
        trail.transform.parent = null;
        Destroy(trail.gameObject, 0.5f);

        var randomRotation = UnityEngine.Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), Vector3.up);
        var barrel = GimmickCreator.Create(_owner.GetBarrelResource(),
            projectile.transform.position, _owner);
        Destroy(projectile.gameObject);
        // ボックスはスポーンする風な演出にしたいので焦点にする
        _owner.CameraController.AddTarget(barrel);
    }

    private void Awake()
    {
        _owner = GetComponent<Ballista>();
    }
}
