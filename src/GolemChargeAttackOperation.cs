/*
 * Puts the operated golem into its charge-attack state, handing over the target first because the
 * state reads it on entry and clears it on exit.
 */
using UnityEngine;

public class GolemChargeAttackOperation : Operation
{
	public CharacterBase AttackTarget;
	
	public override void Execute(Operator opr)
	{
		CharacterBase target = ((CharacterOperator)opr).Owner;
		var state = target.ComponentCache.GetComponent<GolemChargeAttackState>( true );
		state.SetAttackTarget( this.AttackTarget );
		target.State.Change(Logic_Character_State.STATE.GOLEM_CHARGE_ATTACK, true);
	}
}
