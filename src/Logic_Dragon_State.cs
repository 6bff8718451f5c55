/*
 * Builds the base dragon's state machine with nine states, none of them roar, bomb or summon, then
 * picks the starting state. It starts in first landing if the battle is in enemy setup, and in
 * wait otherwise.
 */
using UnityEngine;

public class Logic_Dragon_State : Logic_Character_State
{
	public override void Init(CharacterParameter charaParam)
	{
		m_StateManager = new StateManager<STATE, CharacterBase>();

		// Every state is registered before the Change calls below, so the starting state is
		// already in the manager when it is selected.
		m_StateManager.AddState(STATE.WAIT, typeof(State_Character_Wait), Owner);
		m_StateManager.AddState(STATE.DAMAGE, typeof(CharacterDamageState), Owner);
		m_StateManager.AddState(STATE.DIE, typeof(DragonDieState), Owner);
		m_StateManager.AddState(STATE.DRAGON_FIRST_LANDING, typeof(DragonFirstLandingState), Owner);
		m_StateManager.AddState(STATE.DRAGON_METEOR, typeof(DragonMeteorState), Owner);
		m_StateManager.AddState(STATE.DRAGON_TAIL_ATTACK, typeof(DragonTailAttackState), Owner);
		m_StateManager.AddState(STATE.DRAGON_FLYING_UP, typeof(DragonFlyingUpState), Owner);
		m_StateManager.AddState(STATE.DRAGON_FLYING_DOWN, typeof(DragonFlyingDownState), Owner);
		m_StateManager.AddState(STATE.DRAGON_FLYING_FIRE_BALL, typeof(DragonFlyingFireBallState), Owner);

		//登場時に雄たけびを聞くための暫定処理
		if (Singleton<BattleManager>.I.State.CurrentStateNo == BATTLE_STATE.ENEMY_SETUP)
		{
			m_StateManager.Change(STATE.DRAGON_FIRST_LANDING);
		}
		else
		{
			m_StateManager.Change(STATE.WAIT);
		}
	}
}
