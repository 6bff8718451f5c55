/*
 * Builds the wolf's state machine by registering eight states under STATE keys with the owner,
 * then enters WAIT. Charge, bite wait, bite move, bite and howl use wolf states, while wait,
 * damage and die use the shared character ones.
 */
using UnityEngine;

public class Logic_Wolf_State : Logic_Character_State {
	public override void Init(CharacterParameter chara) {
		m_StateManager = new StateManager<STATE, CharacterBase>();
		m_StateManager.AddState(STATE.WAIT, typeof(State_Character_Wait), Owner);
		m_StateManager.AddState(STATE.WOLF_CHARGE, typeof(State_Wolf_Charge), Owner);
		m_StateManager.AddState(STATE.WOLF_BITE_WAIT, typeof(State_Wolf_BiteWait), Owner);
		m_StateManager.AddState(STATE.WOLF_BITE_MOVE, typeof(State_Wolf_BiteMove), Owner);
		m_StateManager.AddState(STATE.WOLF_BITE, typeof(State_Wolf_Bite), Owner);
		m_StateManager.AddState(STATE.DAMAGE, typeof(CharacterDamageState), Owner);
		m_StateManager.AddState(STATE.DIE, typeof(State_Character_Die), Owner);
		m_StateManager.AddState(STATE.WOLF_HOWL, typeof(State_Wolf_Howl), Owner);
		
		m_StateManager.Change(STATE.WAIT);
	}
}
