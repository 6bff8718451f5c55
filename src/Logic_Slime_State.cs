/// <summary>
/// Builds the slime's state machine at Init. Wait, charge, attack, damage and die are mapped to the
/// slime-specific or shared state classes, all bound to the owning Slime, and the machine starts in
/// WAIT.
/// </summary>
public class Logic_Slime_State : Logic_Character_State
{
	public Slime Owner => (Slime)base.Owner;

	public override void Init(CharacterParameter chara)
	{
		// A new StateManager replaces any earlier one, so each Init call starts a fresh machine in
		// WAIT.
		m_StateManager = new StateManager<Logic_Character_State.STATE, CharacterBase>();
		m_StateManager.AddState(Logic_Character_State.STATE.WAIT, typeof(State_Character_Wait), Owner);
		m_StateManager.AddState(Logic_Character_State.STATE.CHARGE, typeof(SlimeChargeState), Owner);
		m_StateManager.AddState(Logic_Character_State.STATE.ATTACK, typeof(SlimeAttackState), Owner);
		m_StateManager.AddState(Logic_Character_State.STATE.DAMAGE, typeof(CharacterDamageState), Owner);
		m_StateManager.AddState(Logic_Character_State.STATE.DIE, typeof(SlimeDeadState), Owner);
		m_StateManager.Change(Logic_Character_State.STATE.WAIT);
	}
}
