using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ballista's machine-gun volley: its clip's events reload (the provider's projectiles for a
/// shot ride the barrel), shoot (each flies to where the provider picks, and the provider handles
/// its impact) and end the volley; the turn ends once the last projectile has landed. The reloads,
/// shots and projectiles go through the owner's operator, which hands them on to a co-op guest.
/// </summary>
public class BallistaMachineGunState : BallistaStateBase
{
	/// <summary>Must be set before entering this state.</summary>
	public Type ProjectileProviderType;
	public int RandomSeed;

	System.Random _random;
	IBallistaProjectileProvider _provider;
	readonly List<Chaser> _projectiles = new List<Chaser>();
	int _flying;

	public new Ballista Owner { get { return (Ballista)base.Owner; } }

	public override void OnEnter()
	{
		base.OnEnter();
		_random = new System.Random(RandomSeed);
		_provider = (IBallistaProjectileProvider)(Owner.GetComponent(ProjectileProviderType) ?? Owner.gameObject.AddComponent(ProjectileProviderType));
		Owner.AnimationEventReceiver.ReloadMachineGunShot += IssueReload;
		Owner.AnimationEventReceiver.TakeMachineGunShot += IssueShoot;
		Owner.AnimationEventReceiver.EndMachineGunShot += End;
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("MachineGun"), true);
	}

	public override void OnExit()
	{
		Owner.AnimationEventReceiver.ReloadMachineGunShot -= IssueReload;
		Owner.AnimationEventReceiver.TakeMachineGunShot -= IssueShoot;
		Owner.AnimationEventReceiver.EndMachineGunShot -= End;
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("MachineGun"), false);
		base.OnExit();
	}

	void IssueReload()
	{
		Owner.Operator.ExecuteOperations(new BallistaMachineGunReloadOperation());
	}

	void IssueShoot()
	{
		Owner.Operator.ExecuteOperations(new BallistaMachineGunShootOperation { RandomSeed = _random.Next() });
	}

	void End()
	{
		InvokeAfterCoroutineWithinSession(this.WaitUntil(() => _flying == 0),
			() => Owner.Operator.ExecuteOperations(new CharacterStateOperation(), new FinishTurnOperation()));
	}

	/// <summary>Loads a shot's projectiles onto the barrel.</summary>
	public void Reload()
	{
		Singleton<Sounds>.I.PlaySE(Owner.SEParam.GetClip(Owner.SEParam.Reload));
		_projectiles.Clear();
		for (int i = 0; i < _provider.ProjectilesPerShot; i++)
		{
			var projectile = _provider.CreateProjectile();
			projectile.ChangeTarget(Owner.GetComponent<BallistaBones>().Projectile);
			_projectiles.Add(projectile);
		}
	}

	/// <summary>Looses the loaded projectiles, each to where the provider picks with the shot's seed.</summary>
	public void Shoot(int randomSeed)
	{
		Singleton<Sounds>.I.PlaySE(Owner.SEParam.GetClip(Owner.SEParam.Shot));
		var random = new System.Random(randomSeed);
		for (int i = 0; i < _projectiles.Count; i++)
		{
			Owner.Operator.ExecuteOperations(new BallistaMachineGunShootProjectileOperation
			{
				ProjectileIndex = i,
				StartPoint = _projectiles[i].transform.position,
				EndPoint = _provider.CreateImpactPoint(_projectiles[i].gameObject, random)
			});
		}
	}

	/// <summary>Flies a loaded projectile from the start point to the end point, where it impacts.</summary>
	public void ShootProjectile(int index, Vector3 startPoint, Vector3 endPoint)
	{
		var projectile = _projectiles[index];
		projectile.ChangeTarget(null);
		_flying++;
		Fly(projectile.transform, _provider.CreateCurve(startPoint, endPoint), _provider.GetProjectileTime(projectile.gameObject),
			_provider.CreateRotationAxis(endPoint - startPoint), () =>
			{
				_flying--;
				_provider.OnProjectileImpacted(projectile.gameObject);
			});
	}
}
