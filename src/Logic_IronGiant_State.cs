/// <summary>
/// Builds the IronGiant state machine when Init runs. A fresh StateManager receives the shared
/// wait, damage and die states plus the sword, magic and beam attack states, each bound to the
/// owner. It then starts in WAIT, the state IronGiantSwordState changes back to when it finishes.
/// </summary>
public class Logic_IronGiant_State : Logic_Character_State
{
	public override void Init( CharacterParameter parameter )
	{
		this.m_StateManager = new StateManager<Logic_Character_State.STATE, CharacterBase>();
		this.m_StateManager.AddState( Logic_Character_State.STATE.WAIT, typeof( State_Character_Wait ), this.Owner );
		this.m_StateManager.AddState( Logic_Character_State.STATE.DAMAGE, typeof( CharacterDamageState ), this.Owner );
		this.m_StateManager.AddState( Logic_Character_State.STATE.DIE, typeof( State_Character_Die ), this.Owner );
		this.m_StateManager.AddState( Logic_Character_State.STATE.IRON_GIANT_SWORD, typeof( IronGiantSwordState ), this.Owner );
		this.m_StateManager.AddState( Logic_Character_State.STATE.IRON_GIANT_MAGIC, typeof( IronGiantMagicState ), this.Owner );
		this.m_StateManager.AddState( Logic_Character_State.STATE.IRON_GIANT_BEAM, typeof( IronGiantBeamState ), this.Owner );
		this.m_StateManager.Change( Logic_Character_State.STATE.WAIT );
	}
}
