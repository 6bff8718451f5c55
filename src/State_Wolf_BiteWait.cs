/*
 * Turns the wolf toward Target over 0.2 seconds while the bite notice plays, then either runs at
 * the target or bites. Target must be set before entry.
 */
using UnityEngine;

public class State_Wolf_BiteWait : State<CharacterBase> {
	public CharacterBase Target = null;

	public Wolf Owner { get { return (Wolf)base.Owner; } }
	
	public override void OnEnter() {
		base.OnEnter();
		
		Owner.Animation.PlayBiteWait();
		
		var direction = (Target.CacheTrans.position - Owner.CacheTrans.position).ProjectOnPlane(Vector3.up).normalized;
		var rotation = Owner.RotateTo(Quaternion.LookRotation(direction), 0.2f);
		AIUtil.InvokeAfterCoroutine(this, MoveOrAttack, rotation);
	}
	
	void MoveOrAttack() {
		float distance = (Target.CacheTrans.position - Owner.CacheTrans.position).sqrMagnitude;
		// The comparison is squared: with Radius 2, a target more than 2 units away (squared
		// distance over 4) gets a bite move to where it stands now.
		if(distance > Mathf.Pow(Owner.Radius, 2)) {
			Owner.Operator.ExecuteOperations(new Operation[] {
				new WolfBiteMoveOperation() {
					TargetPoint = Target.CacheTrans.position,
				}
			});
		} else {
			Owner.Operator.ExecuteOperations(new Operation[] {
				new WolfBiteOperation() {
					Target = Target,
				}
			});
		}
	}
}
