/*
 * Reuses the knight charge, but reaching a target queues a count-down-death operation carrying
 * TurnCount in place of a normal attack. TurnCount must therefore be set before the charge reaches
 * its target.
 */
using UnityEngine;

public class UndeadReaperCountDownDeathChargeState:UndeadKnightChargeState
{
	private int turnCount;
	public int TurnCount
	{
		get { return turnCount; }
		set { turnCount = value; }
	}

	public override void OnEnter ()
	{
		base.OnEnter ();
		Owner.CacheAnimator.SetBool ( AnimatorHashes.GetHash ( "IsMoving" ), true );
	}
	
	public override void OnExit ()
	{
		Owner.CacheAnimator.SetBool ( AnimatorHashes.GetHash ( "IsMoving" ), false );
		base.OnExit ();
	}

	protected override void Attack ( CharacterBase target )
	{
		Owner.Operator.ExecuteOperations (
			new UndeadReaperCountDownDeathOperation { AttackTarget = target, TurnCount = TurnCount });
	}

}
