/// <summary>
/// Wait state that, on leaving, unfreezes the body only for characters that can be knocked back.
/// </summary>
public class GiantBitWaitState : State_Character_Wait
{
	public override void OnExit()
	{
		if(Owner.CanKnockBack)
		{
			Owner.UnfreezeRigidbody();
		}
	}
}
