/// <summary>
/// Builds the Minotaur's state machine on Init and assigns a new manager every time. It registers
/// wait, move, charge attack, attack, damage, die, rage and guard states against the owner, using
/// the shared character die state for DIE. Only the DARK_MINOTAUR type also registers the dark
/// attack state, so other types have no MINOTAUR_DARK_ATTACK entry. Every state is added before the
/// final change to WAIT, so each Minotaur starts idle.
/// </summary>
public class Logic_Minotaur_State : Logic_Character_State
	{
		public Logic_Minotaur_State()
		{
		}

		public override void Init(CharacterParameter parameter)
		{
			this.m_StateManager = new StateManager<Logic_Character_State.STATE, CharacterBase>();
			this.m_StateManager.AddState(Logic_Character_State.STATE.WAIT, typeof(MinotaurWaitState), this.Owner);
			this.m_StateManager.AddState(Logic_Character_State.STATE.MINOTAUR_MOVE, typeof(MinotaurMoveState), this.Owner);
			this.m_StateManager.AddState(Logic_Character_State.STATE.MINOTAUR_CHARGE_ATTACK, typeof(MinotaurChargeAttackState), this.Owner);
			this.m_StateManager.AddState(Logic_Character_State.STATE.ATTACK, typeof(MinotaurAttackState), this.Owner);
			this.m_StateManager.AddState(Logic_Character_State.STATE.DAMAGE, typeof(MinotaurDamageState), this.Owner);
			this.m_StateManager.AddState(Logic_Character_State.STATE.DIE, typeof(State_Character_Die), this.Owner);
			this.m_StateManager.AddState(Logic_Character_State.STATE.MINOTAUR_RAGE, typeof(MinotaurRageState), this.Owner);
			this.m_StateManager.AddState(Logic_Character_State.STATE.MINOTAUR_GUARD, typeof(MinotaurGuardState), this.Owner);
			switch (parameter.CharaType)
			{
				case CHARA_TYPE.DARK_MINOTAUR:
				this.m_StateManager.AddState(Logic_Character_State.STATE.MINOTAUR_DARK_ATTACK, typeof(MinotaurDarkAttackState), this.Owner);
				break;
			}
			this.m_StateManager.Change(Logic_Character_State.STATE.WAIT);
		}
	}
