/*
 * Runs a charge move at speed 30 with the bite-move animation and sound. Reaching a target queues
 * a WolfBiteOperation on the wolf rather than dealing damage here.
 */
using UnityEngine;

public class State_Wolf_BiteMove : ChargeStateBase {
	public Wolf Owner { get { return (Wolf)base.Owner; } }
	
	protected override void Attack(CharacterBase target) {
		Owner.Operator.ExecuteOperations(new Operation[] {
			new WolfBiteOperation() {
				Target = target,
			}
		});
	}
	
	public override void OnEnter() {
		MoveSpeed = 30f;
		Owner.Sound.BiteMoveSE();
		Owner.Animation.PlayBiteMove();
		base.OnEnter();
	}
	
	public override void OnExit() {
		Owner.Animation.StopBiteMove();
		base.OnExit();
	}
}
