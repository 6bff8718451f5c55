/*
 * Supplies the ballista's projectile settings and impact handling through
 * IBallistaProjectileProvider. Each shot has three projectiles, each taken from the Chaser
 * component of the owner's Grenade object. Each has a projectile time of 1, follows a
 * ParabolicCurve built with 3f, and spins about a random axis. On impact it plays the grenade
 * sound and damages every opponent within 1.5 units. The owning Ballista is fetched in Awake, so
 * every other member needs that component on the same GameObject.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Fires grenades from the ballista's machine gun: each lands near an opponent and damages the
/// characters within its blast.
/// </summary>
public class BallistaGrenadeProvider : MonoBehaviour, IBallistaProjectileProvider
{
    private const float blastRadius = 1.5f;
    private Ballista _owner;

    public int ProjectilesPerShot
    {
        get { return 3; }
    }

    public Chaser CreateProjectile()
    {
        return _owner.Grenade.GetComponent<Chaser>();
    }

    public float GetProjectileTime(GameObject projectile)
    {
        return 1f;
    }

    public Vector3 CreateImpactPoint(GameObject projectile, System.Random random)
    {
        var targets = _owner.GetOpponents().Alive().ToArray();
        if (targets.Length == 0)
        {
            // With no living opponent the grenade lands one unit ahead of the ballista, so a
            // target point is always returned.
            return _owner.CacheTrans.position + _owner.CacheTrans.forward;
        }
        // A random opponent, with up to one unit of scatter on the ground.
        var target = targets[random.Next(targets.Length)];
        // NextDouble in [0, 1) maps to [-1, 1): a draw of 0.25 gives -0.5 and 0.9 gives 0.8 on
        // that axis, both taken from the passed-in random.
        var scatter = new Vector3((float)random.NextDouble() * 2f - 1f, 0f, (float)random.NextDouble() * 2f - 1f);
        return Vector3Utils.ProjectOnPlane(target.CacheTrans.position + scatter, Vector3.up);
    }

    public ICurve CreateCurve(Vector3 start, Vector3 end)
    {
        return new ParabolicCurve(start, end, 3f);
    }

    public Vector3 CreateRotationAxis(Vector3 direction)
    {
        // This uses UnityEngine.Random, not the System.Random passed to CreateImpactPoint, so the
        // spin axis is not drawn from that generator.
        return UnityEngine.Random.onUnitSphere;
    }

    public void OnProjectileImpacted(GameObject projectile)
    {
        Singleton<Sounds>.I.PlaySE(_owner.SEParam.GetClip(_owner.SEParam.Granade));
        var position = projectile.transform.position;
        var attackPower = _owner.GetParameter(Ballista.AttackNumbers.Grenade, 0);
        // ToArray fixes the list of opponents in the sphere before any damage operation runs.
        foreach (var target in new Sphere(position, blastRadius).StageObjectsIntersectsWith().OfType<CharacterBase>().Opponents(_owner).ToArray())
        {
            // The direction argument runs from the blast centre to the target; a target exactly at
            // the centre gets a zero vector.
            target.Operator.ExecuteOperations(_owner.CreateDamageOperation(target, attackPower, target.CacheTrans.position - position));
        }
        // The projectile is destroyed only after its position has been read for the blast.
        Destroy(projectile.gameObject);
    }

    private void Awake()
    {
        // Every other member reads _owner, so none of them may run before Awake.
        _owner = GetComponent<Ballista>();
    }
}
