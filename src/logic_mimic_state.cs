/// <summary>
/// Builds the mimic state machine when Init runs, with mimic-specific wait, charge, attack, damage
/// and die states, each bound to the owner, and starts in WAIT. Charge hands off to attack through
/// MimicAttackOperation, and attack either returns to WAIT or closes.
/// </summary>
public class Logic_Mimic_State : Logic_Character_State
{
	public override void Init( CharacterParameter chara )
	{
		this.m_StateManager = new StateManager<Logic_Character_State.STATE, CharacterBase>();
		this.m_StateManager.AddState( Logic_Character_State.STATE.WAIT, typeof( MimicWaitState ), this.Owner );
		this.m_StateManager.AddState( Logic_Character_State.STATE.CHARGE, typeof( MimicChargeState ), this.Owner );
		this.m_StateManager.AddState( Logic_Character_State.STATE.ATTACK, typeof( MimicAttackState ), this.Owner );
		this.m_StateManager.AddState( Logic_Character_State.STATE.DAMAGE, typeof( MimicDamageState ), this.Owner );
		this.m_StateManager.AddState( Logic_Character_State.STATE.DIE, typeof( MimicDieState ), this.Owner );
		this.m_StateManager.Change( Logic_Character_State.STATE.WAIT );
	}
}
