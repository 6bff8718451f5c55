/*
 * Mole movement: starts the move animation, then leaves the charge behaviour to ChargeStateBase.
 */
using UnityEngine;

public class MoleMoveState : ChargeStateBase
{
	public Mole Owner { get { return (Mole)base.Owner; } }

	public override void OnEnter()
	{
		Owner.Animation.PlayMove();
		
		base.OnEnter();
	}

	protected override void Attack( CharacterBase target )
	{
		// A diving mole does not attack on contact and just ends its turn; otherwise the contact
		// becomes a scratch attack on the target.
		if( Owner.Dive ){
			var opr1 = new CharacterStateOperation();
			var opr2 = new FinishTurnOperation();
			
			Owner.Operator.ExecuteOperations( opr1, opr2 );
		}
		else {
			var opr = new MoleScratchAttackOperation {
				AttackTarget = target
			};
        
			Owner.Operator.ExecuteOperations( opr );
		}
	}
}
