/*
 * Resolves a rod hit as one magic attack worth the owner's first attack power, rounded. The damage
 * goes to a character through a damage operation, or to a gimmick through DamageWithAttack, and
 * the owner then rebounds off the hit surface.
 */
using System;
using UnityEngine;

/// <summary>
/// Attack state for the rod: a single magic hit on the struck object, then the running rebound.
/// </summary>
public class RodAttackState : WeaponAttackState
{
	protected override void Attack(StageObjectBase mainTarget, Vector3 hitNormal, Action completionHandler)
	{
		NotifyAttackMotionStart();
		PlayAttackVoice();
		var atkInfo = new AttackInfo()
		{
			Attack = Mathf.RoundToInt(Owner.GetStats().AttackPowers[0]),
			Direction = Owner.CacheTrans.forward,
			Attributes = AttackAttributes.Magic,
		};
		var subInfos = CreateSubAttackInfoList();
		// A target that is neither a character nor a gimmick takes no damage, but the rebound
		// below still runs.
		if (mainTarget is CharacterBase)
		{
			var target = (CharacterBase)mainTarget;
			target.Operator.ExecuteOperations(Owner.CreateDamageOperation(mainTarget, atkInfo, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE, 0f, 0f, subInfos.ToArray()));
			PlayAttrEffect(subInfos, target);
		}
		else if (mainTarget is StageGimmickBase)
		{
			var target = (StageGimmickBase)mainTarget;
			long finalDamage = target.DamageWithAttack(Owner, Convert.ToInt32(atkInfo.Attack), true);
			target.Operator.ExecuteOperations(target.CreateaDamageOperation(Owner, finalDamage));
		}

		var rebound = new PlayerStartRunningReboundOperation();
		// Mirrors the move direction about the normal: moving (1, 0, 0) into a wall with normal
		// (-1, 0, 0) gives (-1, 0, 0).
		rebound.NewDirection = Vector3.Reflect(Owner.Move.MoveDir, hitNormal);
		rebound.NewSpeed = RunningReboundSpeed;
		rebound.Distance = RunningReboundDistance;
		Owner.Operator.ExecuteOperations(rebound);
		completionHandler();
	}
}
