/*
 * Registers a human character's states on Init and starts in WAIT. Blade and lance use the
 * human-specific HumanNormalBladeState and HumanNormalLanceState, while hammer, glove and rod use
 * the shared attack states.
 */
using UnityEngine;

namespace SRPG
{
	//人間側キャラクターのステート
	public class Logic_Human_State : Logic_Character_State
	{
		public override void Init (CharacterParameter chara)
		{
			// The chara argument is unused; every state is bound to Owner.
			m_StateManager = new StateManager<Logic_Character_State.STATE, CharacterBase> ();
			m_StateManager.AddState (STATE.WAIT, typeof (State_Character_Wait), Owner);
			m_StateManager.AddState (STATE.ATTACK_HOLD, typeof (AttackRubberPullingState), Owner);
			m_StateManager.AddState (STATE.PLAYER_ATTACK_BLADE, typeof (HumanNormalBladeState), Owner);
			m_StateManager.AddState (STATE.PLAYER_ATTACK_LANCE, typeof (HumanNormalLanceState), Owner);
			m_StateManager.AddState (STATE.PLAYER_ATTACK_HAMMER, typeof(HammerAttackState), Owner);
			m_StateManager.AddState (STATE.PLAYER_ATTACK_GLOVE, typeof(GloveAttackState), Owner);
            m_StateManager.AddState(STATE.PLAYER_ATTACK_ROD, typeof(RodAttackState), Owner);
			m_StateManager.AddState (STATE.DAMAGE, typeof (CharacterDamageState), Owner);
			m_StateManager.AddState (STATE.DIE, typeof (HumanDieState), Owner);
			m_StateManager.Change (STATE.WAIT);
		}
	}
}
