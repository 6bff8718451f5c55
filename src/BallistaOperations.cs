using System;
using UnityEngine;

// The Ballista's operations, as BallistaAI issues them and its packets carry them. The bump enters
// its bump state; the others override no Execute: the Ballista's shot and machine-gun states are
// not part of this game's code, so the operator reports them as unhandled.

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
}

/// <summary>Machine-gun volley; the provider type picks barrels or grenades.</summary>
public class BallistaMachineGunOperation : Operation
{
	public Type ProjectileProviderType;
	public int RandomSeed;
}

/// <summary>Reload between machine-gun shots.</summary>
public class BallistaMachineGunReloadOperation : Operation
{
}

/// <summary>One machine-gun shot.</summary>
public class BallistaMachineGunShootOperation : Operation
{
	public int RandomSeed;
}

/// <summary>One projectile of a machine-gun shot, from its start point to its end point.</summary>
public class BallistaMachineGunShootProjectileOperation : Operation
{
	public int ProjectileIndex;
	public Vector3 StartPoint;
	public Vector3 EndPoint;
}
