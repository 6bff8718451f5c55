/// <summary>
/// Registers the MiniDragon's states in a new state manager, then enters the roar state. Most state
/// classes are the same for all variants: the breath-start class differs only for the freeze types,
/// and the breath-attack class is picked by colour, with each normal and KING type sharing one
/// class. Change is called last, so every state is registered before any is entered.
/// </summary>
public class Logic_MiniDragon_State : Logic_Character_State
{
	public override void Init(CharacterParameter chara)
	{
		m_StateManager = new StateManager<STATE, CharacterBase>();

		m_StateManager.AddState(STATE.WAIT, typeof(MiniDragonWaitState), Owner);
		m_StateManager.AddState(STATE.DAMAGE, typeof(CharacterDamageState), Owner);
		m_StateManager.AddState(STATE.DIE, typeof(MiniDragonDieState), Owner);
		m_StateManager.AddState(STATE.MINI_DRAGON_CHARGE_MOVE, typeof(MiniDragonChargeMoveState), Owner);
		m_StateManager.AddState(STATE.MINI_DRAGON_CHARGE_ATTACK, typeof(MiniDragonChargeAttackState), Owner);
		// Only the freeze types get a distinct breath-start class.
		switch (Owner.CharacterType)
		{
			case CHARA_TYPE.MINI_DRAGON_FREEZE:
			case CHARA_TYPE.KING_MINI_DRAGON_FREEZE:
				m_StateManager.AddState(STATE.MINI_DRAGON_BREATH_START, typeof(MiniDragonFreezeBreathStartState), Owner);
				break;
			default:
				m_StateManager.AddState(STATE.MINI_DRAGON_BREATH_START, typeof(MiniDragonBreathStartState), Owner);
				break;
		}
		
		// Breath wait reuses the ordinary MiniDragon wait class under its own key.
		m_StateManager.AddState(STATE.MINI_DRAGON_BREATH_WAIT, typeof(MiniDragonWaitState), Owner);
		switch (Owner.CharacterType)
		{
			case CHARA_TYPE.MINI_DRAGON_BLUE:
			case CHARA_TYPE.KING_MINI_DRAGON_BLUE:
				m_StateManager.AddState(STATE.MINI_DRAGON_BREATH_ATTACK, typeof(MiniDragonBreathAttackBlueState), Owner);
				break;
			case CHARA_TYPE.MINI_DRAGON_DARK:
			case CHARA_TYPE.KING_MINI_DRAGON_DARK:
				m_StateManager.AddState(STATE.MINI_DRAGON_BREATH_ATTACK, typeof(MiniDragonBreathAttackDarkState), Owner);
				break;
			// Yellow has its own attack class but no case in the effect component's GetBreathWait,
			// so it shows the default breath-wait effect.
			case CHARA_TYPE.MINI_DRAGON_YELLOW:
			case CHARA_TYPE.KING_MINI_DRAGON_YELLOW:
				m_StateManager.AddState(STATE.MINI_DRAGON_BREATH_ATTACK, typeof(MiniDragonBreathAttackYellowState), Owner);
				break;
			case CHARA_TYPE.MINI_DRAGON_GREEN:
			case CHARA_TYPE.KING_MINI_DRAGON_GREEN:
			case CHARA_TYPE.MINI_DRAGON_GREEN_EVENT:
			case CHARA_TYPE.KING_MINI_DRAGON_GREEN_EVENT:
				m_StateManager.AddState(STATE.MINI_DRAGON_BREATH_ATTACK, typeof(MiniDragonBreathAttackGreenState), Owner);
				break;
			case CHARA_TYPE.MINI_DRAGON_WHITE:
			case CHARA_TYPE.KING_MINI_DRAGON_WHITE:
				m_StateManager.AddState(STATE.MINI_DRAGON_BREATH_ATTACK, typeof(MiniDragonBreathAttackWhiteState), Owner);
				break;
			case CHARA_TYPE.MINI_DRAGON_FREEZE:
			case CHARA_TYPE.KING_MINI_DRAGON_FREEZE:
				m_StateManager.AddState(STATE.MINI_DRAGON_BREATH_ATTACK, typeof(MiniDragonBreathAttackFreezeState), Owner);
				break;
			// Any type without a case gets the plain breath attack.
			default:
				m_StateManager.AddState(STATE.MINI_DRAGON_BREATH_ATTACK, typeof(MiniDragonBreathAttackState), Owner);
				break;
		}
		
		m_StateManager.AddState(STATE.MINI_DRAGON_TAIL_ATTACK, typeof(MiniDragonTailAttackState), Owner);
		m_StateManager.AddState(STATE.MINI_DRAGON_ROAR, typeof(MiniDragonRoarState), Owner);

		m_StateManager.Change(STATE.MINI_DRAGON_ROAR);
	}
}
