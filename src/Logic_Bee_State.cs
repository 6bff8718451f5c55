/*
 * Registers the bee's wait, skill-attack and skill-wait states, records SKILL_ATTACK as the resume
 * state, then enters WAIT.
 */
using UnityEngine;

public class Logic_Bee_State : Logic_Character_State
{
	public override void Init(CharacterParameter chara)
	{		
		m_StateManager = new StateManager<STATE, CharacterBase>();
		m_StateManager.AddState(STATE.WAIT, typeof(State_Bee_Wait), Owner);
		m_StateManager.AddState(STATE.SKILL_ATTACK, typeof(State_Bee_SkillAttack), Owner);
		m_StateManager.AddState(STATE.SKILL_WAIT, typeof(State_Bee_SkillWait), Owner);

		ResumeState = STATE.SKILL_ATTACK;

		// The change comes after AddState because WAIT must already be registered.
		m_StateManager.Change(STATE.WAIT);
	}
}
