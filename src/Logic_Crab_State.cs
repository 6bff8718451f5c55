/// <summary>
/// Builds the crab's state machine with five states: a shared wait state, the crab's own charge and
/// attack states, and the shared damage and die states. Init then enters WAIT.
/// </summary>
public class Logic_Crab_State : Logic_Character_State{
    public override void Init (CharacterParameter chara) {
        m_StateManager = new StateManager<Logic_Character_State.STATE, CharacterBase>();
        m_StateManager.AddState(STATE.WAIT, typeof(State_Character_Wait), Owner);
        m_StateManager.AddState(STATE.CHARGE, typeof(CrabChargeState), Owner);
        m_StateManager.AddState(STATE.ATTACK, typeof(CrabAttackState), Owner);
        m_StateManager.AddState(STATE.DAMAGE, typeof(CharacterDamageState), Owner);
        m_StateManager.AddState(STATE.DIE, typeof(State_Character_Die), Owner);

        //	スタートステートセット
        m_StateManager.Change(STATE.WAIT);
    }
}
