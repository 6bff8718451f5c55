/// <summary>
/// The mini dragon's wait (also its breath wait): while it waits, its seeker keeps it turned
/// toward the players; the seeker stops when the wait ends.
/// </summary>
[StationaryState]
public class MiniDragonWaitState : State_Character_Wait
{
	public MiniDragon Owner
	{
		get { return (MiniDragon)base.Owner; }
	}

	public override void OnEnter()
	{
		base.OnEnter();
		Owner.PlayerSeeker.ResetVelocity();
		Owner.PlayerSeeker.enabled = true;
	}

	public override void OnExit()
	{
		base.OnExit();
		Owner.PlayerSeeker.enabled = false;
	}
}
