/// <summary>
/// Builds the queen's state machine. Init replaces m_StateManager with a new manager and registers
/// one queen state type, bound to the owner, for each of seven STATE keys. It then enters WAIT.
/// </summary>
public class Logic_Queen_State : Logic_Character_State
{
    #region Queries

    public Queen Owner { get { return (Queen)base.Owner; } }

    #endregion Queries

    #region Commands

    public override void Init(CharacterParameter parameter)
    {
        m_StateManager = new StateManager<Logic_Character_State.STATE, CharacterBase>();
        m_StateManager.AddState(Logic_Character_State.STATE.WAIT, typeof(QueenWaitState), Owner);
        m_StateManager.AddState(Logic_Character_State.STATE.DAMAGE, typeof(QueenDamageState), Owner);
        m_StateManager.AddState(Logic_Character_State.STATE.DIE, typeof(QueenDeadState), Owner);

        m_StateManager.AddState(Logic_Character_State.STATE.CHARGE, typeof(QueenChargeState), Owner);
        m_StateManager.AddState(Logic_Character_State.STATE.ATTACK, typeof(QueenAttackState), Owner);
        m_StateManager.AddState(Logic_Character_State.STATE.QUEEN_SPREAD_POISON, typeof(QueenSpreadPoisonState), Owner);
        m_StateManager.AddState(Logic_Character_State.STATE.QUEEN_SUMMON, typeof(QueenSummonState), Owner);

        // WAIT is entered only after every state is registered, so the first OnEnter runs with the
        // full table in place and the queen starts idle.
        m_StateManager.Change(Logic_Character_State.STATE.WAIT);
    }

    #endregion Commands
}
