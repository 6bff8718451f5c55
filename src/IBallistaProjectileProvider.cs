using UnityEngine;

/// <summary>
/// What the ballista's machine gun fires (barrels or grenades): how many a shot, the projectile,
/// where it lands, its flight and what happens when it lands.
/// </summary>
public interface IBallistaProjectileProvider
{
	int ProjectilesPerShot { get; }
	Chaser CreateProjectile();
	float GetProjectileTime(GameObject projectile);
	Vector3 CreateImpactPoint(GameObject projectile, System.Random random);
	ICurve CreateCurve(Vector3 start, Vector3 end);
	Vector3 CreateRotationAxis(Vector3 direction);
	void OnProjectileImpacted(GameObject projectile);
}
