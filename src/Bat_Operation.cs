/*
 * Operations that carry the AI's choice into the bat's states. Each Execute finds its state
 * component on the owner, copies its fields into it, then changes to that state. The copy has to
 * come first because the shown attack states read their target in OnEnter.
 */
using UnityEngine;


/// <summary>
/// BatMoveStateの為のオペレーション。
/// 移動開始時以降は使用しない。
/// </summary>
public class BatMoveOperation : Operation {
	
	public Vector3 TargetPoint;
	public int SpAttack;

	public override void Execute(Operator opr) {
		// The cast requires the operator to be a CharacterOperator.
		var owner = ((CharacterOperator)opr).Owner;
		var batMoveState = owner.ComponentCache.GetComponent<BatMoveState>();
		batMoveState.TargetPoint = TargetPoint;
		batMoveState.SpAttack = SpAttack;
		owner.State.Change(Logic_Character_State.STATE.BAT_MOVE);
	}
}


/// <summary>
/// BatAttackStateの為のオペレーション。
/// </summary>
public class BatAttackOperation : Operation {
		
	public CharacterBase AttackTarget;
		
	public override void Execute(Operator opr) {
		var owner = ((CharacterOperator)opr).Owner;
		var batAttackState = owner.ComponentCache.GetComponent<BatAttackState>();
		batAttackState.SetAttackTarget(AttackTarget);
		owner.State.Change(Logic_Character_State.STATE.BAT_ATTACK);
	}
}


/// <summary>
/// BatSPAttackStateの為のオペレーション。
/// </summary>
public class BatSpAttackOperation : Operation {

	public CharacterBase AttackTarget;
	public int spAttack;

	public override void Execute(Operator opr) {
		var owner = ((CharacterOperator)opr).Owner;
		var batSpAttackState = owner.ComponentCache.GetComponent<BatSpAttackState>();
		batSpAttackState.SetAttackTarget(AttackTarget);
		// The mode is copied as given; BatMoveState only sends this operation when SpAttack is
		// nonzero.
		batSpAttackState.SpAttackMode = spAttack;
		owner.State.Change(Logic_Character_State.STATE.BAT_SP_ATTACK);
	}
}


/// <summary>
/// BatSonicAttackStateの為のオペレーション。
/// </summary>
public class BatSonicAttackOperation : Operation {
	
	public CharacterBase AttackTarget;
	
	public override void Execute(Operator opr) {
		var owner = ((CharacterOperator)opr).Owner;
		var batSonicAttackState = owner.ComponentCache.GetComponent<BatSonicAttackState>();
		batSonicAttackState.SetAttackTarget(AttackTarget);
		owner.State.Change(Logic_Character_State.STATE.BAT_SONIC_ATTACK);
	}
}
