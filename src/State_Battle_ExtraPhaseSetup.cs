/// <summary>
/// An extra phase follows on the same stage: PhaseEnd has already made it the current phase, so
/// its monsters come in through the enemy setup.
/// </summary>
public class State_Battle_ExtraPhaseSetup : State_Battle_Base
{
	public override void OnEnter()
	{
		base.OnEnter();
		Owner.ChangeState(BATTLE_STATE.ENEMY_SETUP);
	}
}
