/// <summary>
/// Builds a new state manager on each Init and registers wait, damage and die plus five dark-light
/// demon states, all bound to Owner. Only after every state is registered does it switch to WAIT.
/// Any manager left from an earlier Init is replaced, not reused.
/// </summary>
public class Logic_DarkLightDemon_State : Logic_Character_State
{
    public override void Init(CharacterParameter charaParam)
    {
        m_StateManager = new StateManager<STATE, CharacterBase>();

        m_StateManager.AddState(STATE.WAIT, typeof(DarkLightDemonWaitState), Owner);
        m_StateManager.AddState(STATE.DAMAGE, typeof(DarkLightDemonDamageState), Owner);
        m_StateManager.AddState(STATE.DIE, typeof(State_Character_Die), Owner);

        m_StateManager.AddState(STATE.DARK_LIGHT_DEMON_ENERGY_BALL, typeof(DarkLightDemonEnergyBall), Owner);
        m_StateManager.AddState(STATE.DARK_LIGHT_DEMON_STUN_BALL, typeof(DarkLightDemonStunBall), Owner);
        m_StateManager.AddState(STATE.DARK_LIGHT_DEMON_SCATTER, typeof(DarkLightDemonScatter), Owner);
        m_StateManager.AddState(STATE.DARK_LIGHT_DEMON_LIGHTNING, typeof(DarkLightDemonLighting), Owner);
        m_StateManager.AddState(STATE.DARK_LIGHT_DEMON_EXHAUSTED, typeof(DarkLightDemonExhaust), Owner);

        m_StateManager.Change(STATE.WAIT);
    }
}
