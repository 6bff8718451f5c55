/*
 * A weapon state that deals no damage: on contact it reflects the owner's movement off the hit
 * normal, starts a rebound with the state's speed and distance, then calls the completion handler.
 */
using System;

using UnityEngine;

public class NoAttackState : WeaponAttackState
{
	protected override void Attack(StageObjectBase mainTarget, Vector3 hitNormal, Action completionHandler)
	{
		var rebound = new PlayerStartRunningReboundOperation();
		rebound.NewDirection = Vector3.Reflect(Owner.Move.MoveDir, hitNormal);
		rebound.NewSpeed = RunningReboundSpeed;
		rebound.Distance = RunningReboundDistance;

		Owner.Operator.ExecuteOperations(rebound);

		completionHandler();
	}

	/// <summary>
	/// NO_ATTACKにおいてはカウントは行わない。
	/// </summary>
	protected override void CountAttackNum ()
	{
	}
}
