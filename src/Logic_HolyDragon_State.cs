/*
 * Builds the holy dragon's state machine: the base dragon's nine states plus DRAGON_ROAR,
 * DRAGON_BOMB and DRAGON_SUMMON, twelve in all. Like the others, it starts in first landing during
 * enemy setup and in wait otherwise.
 */
using UnityEngine;

public class Logic_HolyDragon_State : Logic_Character_State
{
	public override void Init(CharacterParameter charaParam)
	{
		m_StateManager = new StateManager<STATE, CharacterBase>();

		m_StateManager.AddState(STATE.WAIT, typeof(State_Character_Wait), Owner);
		m_StateManager.AddState(STATE.DAMAGE, typeof(CharacterDamageState), Owner);
		m_StateManager.AddState(STATE.DIE, typeof(DragonDieState), Owner);
		m_StateManager.AddState(STATE.DRAGON_FIRST_LANDING, typeof(DragonFirstLandingState), Owner);
		m_StateManager.AddState(STATE.DRAGON_METEOR, typeof(DragonMeteorState), Owner);
		m_StateManager.AddState(STATE.DRAGON_TAIL_ATTACK, typeof(DragonTailAttackState), Owner);
		m_StateManager.AddState(STATE.DRAGON_FLYING_UP, typeof(DragonFlyingUpState), Owner);
		m_StateManager.AddState(STATE.DRAGON_FLYING_DOWN, typeof(DragonFlyingDownState), Owner);
		m_StateManager.AddState(STATE.DRAGON_FLYING_FIRE_BALL, typeof(DragonFlyingFireBallState), Owner);
		m_StateManager.AddState(STATE.DRAGON_ROAR, typeof(DragonRoarState), Owner);
		m_StateManager.AddState(STATE.DRAGON_BOMB, typeof(DragonBombState), Owner);
		// DragonSummonState spawns the minions and, when done, returns the owner to WAIT through
		// its Finish step.
		m_StateManager.AddState(STATE.DRAGON_SUMMON, typeof(DragonSummonState), Owner);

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
