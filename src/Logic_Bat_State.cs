/*
 * Registers the bat's seven states with a fresh state manager owned by the character. Unlike the
 * bee, no initial state is chosen here.
 */
using UnityEngine;

public class Logic_Bat_State : Logic_Character_State
{
	public override void Init(CharacterParameter chara)
	{
		m_StateManager = new StateManager<STATE, CharacterBase>();
		m_StateManager.AddState(STATE.WAIT, typeof(BatWaitState), Owner);
		m_StateManager.AddState(STATE.DAMAGE, typeof(CharacterDamageState), Owner);
		m_StateManager.AddState(STATE.DIE, typeof(BatDieState), Owner);
		m_StateManager.AddState(STATE.BAT_MOVE, typeof(BatMoveState), Owner);
		m_StateManager.AddState(STATE.BAT_ATTACK, typeof(BatAttackState), Owner);
		m_StateManager.AddState(STATE.BAT_SP_ATTACK, typeof(BatSpAttackState), Owner);
		m_StateManager.AddState(STATE.BAT_SONIC_ATTACK, typeof(BatSonicAttackState), Owner);
	}
}
