/*
 * Chooses which looping effects stay on in each state: none while dying, only the idle effect
 * during SKILL_ATTACK, and the idle effect plus its Moji effect in every other state.
 */
using System.Collections.Generic;

public class Logic_Mushroom_StateEffect : Logic_Character_StateEffect
{
	public override IEnumerable<string> GetEffectsForState( Logic_Character_State.STATE state )
	{
		switch( state ){
		case Logic_Character_State.STATE.DIE:
			yield break;
		}
		
		yield return Owner.Effect.Parameter.Mushroom_Idle;

		switch( state ){
		case Logic_Character_State.STATE.SKILL_ATTACK:
			yield break;
		}
		
		yield return Owner.Effect.Parameter.Mushroom_Idle_Moji;
	}
}
