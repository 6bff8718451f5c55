/*
 * Builds the Undead Knight's state machine. It registers the shared wait, damage and die states,
 * then the knight's charge, attack and resurrect states. Three extra states are added only for the
 * two skeleton reaper types. The machine starts in WAIT, so every state must be registered before
 * the final Change call.
 */
using UnityEngine;

public class Logic_UndeadKnight_State : Logic_Character_State
{
	public override void Init ( CharacterParameter chara )
	{
		m_StateManager = new StateManager<STATE, CharacterBase> ();

		m_StateManager.AddState ( STATE.WAIT, typeof ( State_Character_Wait ), Owner );
		m_StateManager.AddState ( STATE.DAMAGE, typeof ( CharacterDamageState ), Owner );
		m_StateManager.AddState ( STATE.DIE, typeof ( UndeadKnightDieState ), Owner );

		m_StateManager.AddState ( STATE.UNDEAD_KNIGHT_CHARGE, typeof ( UndeadKnightChargeState ), Owner );
		m_StateManager.AddState ( STATE.UNDEAD_KNIGHT_ATTACK, typeof ( UndeadKnightAttackState ), Owner );
		m_StateManager.AddState ( STATE.UNDEAD_KNIGHT_RESURRECT, typeof ( UndeadKnightResurrectState ), Owner );

		// Only these two reaper types get the count-down and barrier states; every other type gets
		// just the six states above.
		switch(Owner.CharacterType){
		case CHARA_TYPE.UNDEAD_SKELETON_REAPER:
		case CHARA_TYPE.UNDEAD_KING_SKELETON_REAPER:
			m_StateManager.AddState ( STATE.UNDEAD_REAPER_COUNT_DOWN_CHARGE, typeof ( UndeadReaperCountDownDeathChargeState ), Owner );
			m_StateManager.AddState ( STATE.UNDEAD_REAPER_COUNT_DOWN_DEATH, typeof ( UndeadReaperCountDownDeathAttackState ), Owner );
			m_StateManager.AddState ( STATE.UNDEAD_REAPER_SKILL_BARRIER, typeof ( UndeadReaperSkillBarrierState ), Owner );
			break;
		}

		m_StateManager.Change ( STATE.WAIT );
	}
}
