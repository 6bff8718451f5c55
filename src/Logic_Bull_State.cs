/*
 * Registers the bull's four states, with shared character classes for damage and death, and starts
 * in WAIT.
 */
using UnityEngine;

public class Logic_Bull_State : Logic_Character_State
{
	public override void Init(CharacterParameter chara)
	{
		m_StateManager = new StateManager<STATE, CharacterBase>();
		m_StateManager.AddState(STATE.WAIT, typeof(State_Bull_Wait), Owner);
		m_StateManager.AddState(STATE.SKILL_ATTACK, typeof(State_Bull_SkillAttack), Owner);
		m_StateManager.AddState(STATE.DAMAGE, typeof(CharacterDamageState), Owner);
		m_StateManager.AddState(STATE.DIE, typeof(State_Character_Die), Owner);
		m_StateManager.Change(STATE.WAIT);
	}
}
