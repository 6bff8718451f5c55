/*
 * Registers the golem's state machine, then starts in WAIT. It holds the shared wait and die
 * states, a golem damage state, and the golem's charge and smash states.
 */
using UnityEngine;

public class Logic_Golem_State : Logic_Character_State
{
	#region Initialization

	override public void Init( CharacterParameter chara )
	{
		m_StateManager = new StateManager<STATE, CharacterBase>();
		m_StateManager.AddState( STATE.WAIT, typeof( State_Character_Wait ), Owner );
		m_StateManager.AddState( STATE.DAMAGE, typeof( State_Golem_Damage ), Owner );
		m_StateManager.AddState( STATE.DIE, typeof( State_Character_Die ), Owner );
		m_StateManager.AddState(STATE.GOLEM_CHARGE_MOVE, typeof(GolemChargeMoveState), Owner);
		m_StateManager.AddState(STATE.GOLEM_CHARGE_ATTACK, typeof(GolemChargeAttackState), Owner);
		m_StateManager.AddState(STATE.GOLEM_SMASH_START, typeof(GolemSmashStartState), Owner);
		// SMASH_WAIT uses GolemSmashWait while plain WAIT uses the generic character wait. The
		// golem operations switch to these GOLEM_ keys.
		m_StateManager.AddState(STATE.GOLEM_SMASH_WAIT, typeof(GolemSmashWait), Owner);
		m_StateManager.AddState(STATE.GOLEM_SMASH_ATTACK, typeof(GolemSmashAttackState), Owner);

		m_StateManager.Change( STATE.WAIT );
	}

	#endregion
}
