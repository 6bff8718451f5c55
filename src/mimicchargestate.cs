/// <summary>
/// Sets the Walk bool on entry and attacks by queuing a MimicAttackOperation on the target;
/// MimicAttackState clears Walk again.
/// </summary>
public class MimicChargeState : ChargeStateBase
{
	public override void OnEnter()
	{
		base.OnEnter();

		this.Owner.CacheAnimator.SetBool( AnimatorHashes.GetHash( "Walk" ), true );
	}

	protected override void Attack( CharacterBase target )
	{
		Owner.Operator.ExecuteOperations( new Operation[]
		{
			new MimicAttackOperation()
			{
				AttackTarget = target
			}
		} );
	}
}
