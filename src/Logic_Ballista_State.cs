/// <summary>
/// Registers the ballista's states: it starts in WAIT, bumps in CHARGE, shoots its strong shot in
/// ATTACK and its machine gun in SKILL_ATTACK, and breaks apart in DIE.
/// </summary>
public class Logic_Ballista_State : Logic_Character_State
{
	public override void Init(CharacterParameter chara)
	{
		m_StateManager = new StateManager<STATE, CharacterBase>();
		m_StateManager.AddState(STATE.WAIT, typeof(State_Character_Wait), Owner);
		m_StateManager.AddState(STATE.CHARGE, typeof(BallistaBumpState), Owner);
		m_StateManager.AddState(STATE.ATTACK, typeof(BallistaStrongShotState), Owner);
		m_StateManager.AddState(STATE.SKILL_ATTACK, typeof(BallistaMachineGunState), Owner);
		m_StateManager.AddState(STATE.DAMAGE, typeof(CharacterDamageState), Owner);
		m_StateManager.AddState(STATE.DIE, typeof(BallistaDieState), Owner);
		m_StateManager.Change(STATE.WAIT);
	}
}
