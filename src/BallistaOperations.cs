using System;
using UnityEngine;

// The Ballista's operations, as BallistaAI and its machine-gun state issue them and its packets
// carry them. The bump, the strong shot and the machine gun enter their states; a reload, a shot and
// a projectile run in the machine-gun state.

/// <summary>Ram towards a point.</summary>
public class BallistaBumpOperation : Operation
{
	public Vector3 TargetPoint;

	public override void Execute(Operator opr)
	{
		// The bump state reads its target point as it is entered.
		var owner = ((CharacterOperator)opr).Owner;
		owner.GetComponent<BallistaBumpState>().TargetPoint = TargetPoint;
		owner.State.Change(Logic_Character_State.STATE.CHARGE, true);
	}
}

/// <summary>Strong shot at one target.</summary>
public class BallistaStrongShotOperation : Operation
{
	public StageObjectBase Target;

	public override void Execute(Operator opr)
	{
		var owner = ((CharacterOperator)opr).Owner;
		owner.GetComponent<BallistaStrongShotState>().Target = Target;
		owner.State.Change(Logic_Character_State.STATE.ATTACK, true);
	}
}

/// <summary>Machine-gun volley; the provider type picks barrels or grenades.</summary>
public class BallistaMachineGunOperation : Operation
{
	public Type ProjectileProviderType;
	public int RandomSeed;

	public override void Execute(Operator opr)
	{
		var owner = ((CharacterOperator)opr).Owner;
		var state = owner.GetComponent<BallistaMachineGunState>();
		state.ProjectileProviderType = ProjectileProviderType;
		state.RandomSeed = RandomSeed;
		owner.State.Change(Logic_Character_State.STATE.SKILL_ATTACK, true);
	}
}

/// <summary>Reload between machine-gun shots.</summary>
public class BallistaMachineGunReloadOperation : Operation
{
	public override void Execute(Operator opr)
	{
		((CharacterOperator)opr).Owner.GetComponent<BallistaMachineGunState>().Reload();
	}
}

/// <summary>One machine-gun shot.</summary>
public class BallistaMachineGunShootOperation : Operation
{
	public int RandomSeed;

	public override void Execute(Operator opr)
	{
		((CharacterOperator)opr).Owner.GetComponent<BallistaMachineGunState>().Shoot(RandomSeed);
	}
}

/// <summary>One projectile of a machine-gun shot, from its start point to its end point.</summary>
public class BallistaMachineGunShootProjectileOperation : Operation
{
	public int ProjectileIndex;
	public Vector3 StartPoint;
	public Vector3 EndPoint;

	public override void Execute(Operator opr)
	{
		((CharacterOperator)opr).Owner.GetComponent<BallistaMachineGunState>().ShootProjectile(ProjectileIndex, StartPoint, EndPoint);
	}
}
