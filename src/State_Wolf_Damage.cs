/*
 * Handles a hit on the wolf: it freezes the rigidbody, restarts knockback when allowed, plays the
 * damage animation and waits for an animator state tagged DAMAGE_WAIT. NextState then goes to DIE
 * when HP is zero or less, or back to the previous state.
 */
using STATE = Logic_Character_State.STATE;
using UnityEngine;

public class State_Wolf_Damage : StateWithSession, ICharacterDamageState {
	
	private KnockBackParameter _knockBackParameter = null;
	
	public Wolf Owner { get { return (Wolf)base.Owner; } }
	
	public KnockBackParameter KnockBackParameter {
		get { return _knockBackParameter; }
		set { _knockBackParameter = value; }
	}
	
	public override void OnEnter() {
		base.OnEnter();
		Owner.FreezeRigidbody();
		
		//Knock backの始動を行う
		Owner.StopKnockBack();
		// StopKnockBack runs first, so a new hit replaces any running knockback. A null parameter
		// or a duration below float.Epsilon means no knockback.
		if(Owner.CanKnockBack && _knockBackParameter != null && _knockBackParameter.Duration >= float.Epsilon) {
			Owner.StartKnockBack(_knockBackParameter);
		}

		// If the damage flag is still set, the animation is not replayed and the state moves on at
		// once.
		if(Owner.CacheAnimator.GetBool(AnimatorHashes.GetHash(Logic_Wolf_Animation.HASH_DAMAGE))) {
			NextState();
		} else {
			Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash(Logic_Wolf_Animation.HASH_DAMAGE), true);
			Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Damage"));
			// timeout functions
			var coroutine = this.WaitUntilOrTimeout(
				() => Owner.Animation.AnimatorStateInfo.tagHash == AnimatorHashes.GetHash("DAMAGE_WAIT"),
				15f,
				() => {
					Logging.GetLogger("root.state-wolf-damage").LogWarning(
						"Waiting for DAMAGE_WAIT is timeout!");
					Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Idle"));
				}
			);
			// wait until DAMAGE_WAIT
			InvokeAfterCoroutineWithinSession(coroutine, () => NextState());
		}
	}
	
	private void NextState() {
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash(Logic_Wolf_Animation.HASH_DAMAGE), false);
		if(Owner.Status.HP <= 0) {
			Owner.Operator.ExecuteOperations(new Operation[] {
				new CharacterStateOperation() {
					State = STATE.DIE,
				}
			});
		} else {
			Owner.State.Change(Owner.State.Prev, true);
		}
	}
}
