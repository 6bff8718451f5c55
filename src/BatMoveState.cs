/*
 * Charging move that sets the Move animator flag on entry; its Attack issues a normal attack for
 * SpAttack 0 and a special attack, passing SpAttack on, otherwise.
 */
using UnityEngine;

public class BatMoveState : ChargeStateBase
{
	public int SpAttack;
	
	public override void OnEnter()
	{
		base.OnEnter();

		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Move"), true);
	}

	protected override void Attack(CharacterBase target)
	{
		if(SpAttack == 0)
		{
			Owner.Operator.ExecuteOperations(
				new BatAttackOperation()
				{
					AttackTarget = target
				});
		}
		else
		{
			Owner.Operator.ExecuteOperations(
				new BatSpAttackOperation()
				{
					AttackTarget = target,
					spAttack = SpAttack,
				});
		}
	}

	/// <summary>
	/// Move speed is fixed at 17 for every bat.
	/// </summary>
	void Awake()
	{
		MoveSpeed = 17.0f;
	}
}
