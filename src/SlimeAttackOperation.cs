/*
 * Hands AttackTarget to the owner's SlimeAttackState and then changes the character into ATTACK,
 * so the target is set before the state change.
 */
using UnityEngine;

public class SlimeAttackOperation : Operation
{
	public CharacterBase AttackTarget;

	public override void Execute ( Operator opr )
	{
		var chara = ( (CharacterOperator)opr ).Owner;
		var attackState = chara.GetComponent<SlimeAttackState> ();
		attackState.SetAttackTarget ( AttackTarget );
		chara.State.Change ( Logic_Character_State.STATE.ATTACK, true );
	}
}
