/// <summary>
/// Builds the mole's state machine in Init, mapping each state key to the component type that
/// implements it, and starts it in WAIT.
/// </summary>
public class Logic_Mole_State : Logic_Character_State {

    #region implemented abstract members of Logic_Character_State

    public override void Init(CharacterParameter parameter)
    {
        // Each Init creates a fresh manager, which replaces any earlier one along with its
        // registrations.
        m_StateManager = new StateManager<Logic_Character_State.STATE, CharacterBase>();

        m_StateManager.AddState(Logic_Character_State.STATE.WAIT, typeof(MoleWaitState), Owner);
        m_StateManager.AddState(Logic_Character_State.STATE.MOLE_MOVE, typeof(MoleMoveState), Owner);
        m_StateManager.AddState(Logic_Character_State.STATE.MOLE_SCRATCH_ATTACK, typeof(MoleScratchAttackState), Owner);
        m_StateManager.AddState(Logic_Character_State.STATE.MOLE_GRAVE_ATTACK, typeof(MoleGraveAttackState), Owner);
        m_StateManager.AddState(Logic_Character_State.STATE.DAMAGE, typeof(MoleDamageState), Owner);
        // Death uses the generic State_Character_Die instead of a mole-specific state.
        m_StateManager.AddState(Logic_Character_State.STATE.DIE, typeof(State_Character_Die), Owner);
        m_StateManager.AddState(Logic_Character_State.STATE.MOLE_DIVE, typeof(MoleDiveState), Owner);
        m_StateManager.AddState(Logic_Character_State.STATE.MOLE_DIVE_ATTACK, typeof(MoleDiveAttackState), Owner);
        m_StateManager.AddState(Logic_Character_State.STATE.MOLE_DEFENSE_UP, typeof(MoleDefenseUPState), Owner);

        // WAIT is entered only after every state is registered, so the first Change finds its
        // target.
        m_StateManager.Change(Logic_Character_State.STATE.WAIT);
    }

    #endregion


} // Logic_Mole_State
