/*
 * Plays the mimic's attack. On entry it stops walking, and without a target it just ends the turn.
 * With a target it starts the attack animation and waits until an ATTACK-tagged state is at least
 * halfway through. It then plays the attack sound and ends the turn, either back to WAIT or, when
 * the mimic is open, on an even chance by closing first. Damage lands in OnExit, so the hit comes
 * when the state is left, and the target is cleared afterward.
 */
using System.Linq;
using UnityEngine;

public class MimicAttackState : StateWithSession
{
	private CharacterBase _attackTarget;

	public Mimic Owner { get { return (Mimic)base.Owner; } }

	public CharacterBase AttackTarget { get { return _attackTarget; } }

	public void SetAttackTarget( CharacterBase attackTarget )
	{
		_attackTarget = attackTarget;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		Owner.CacheAnimator.SetBool( AnimatorHashes.GetHash( "Walk" ), false );

		// Uses the Unity object bool check, so a destroyed target counts as missing, the same as
		// null.
		if ( !_attackTarget )
		{
			Debug.Log( "MimicAttackState has no attack target!", this );
			Owner.Operator.ExecuteOperations( new Operation[]
			{
				new CharacterStateOperation(),
				new FinishTurnOperation()
			} );
			return;
		}

		Owner.CacheAnimator.SetBool( AnimatorHashes.GetHash( "Attack" ), true );

		this.InvokeAfterCoroutineWithinSession(
			UnityUtils.WaitUntil( this, () =>
			{
				var state = Owner.Animation.AnimatorStateInfo;
				// The wait needs both conditions: the current state must carry the ATTACK tag and
				// be at least half played.
				return state.tagHash == AnimatorHashes.GetHash( "ATTACK" ) &&
					state.normalizedTime >= 0.5f;
			} ),
			() =>
			{
				Singleton<Sounds>.I.PlaySE( Owner.SEParam.GetClip( Owner.SEParam.Attack ), 1f, 1f, false, null );

				// A mimic that is already closed always returns to WAIT; only an open one can
				// decide to close.
				if ( Owner.IsClosed )
				{
					this.FinishTurn( Logic_Character_State.STATE.WAIT );
				}
				else
				{
					var lottery = new UnityRandomLottery();
					if ( lottery.TrueOrNot( 50d ) )
					{
						this.FinishTurn( Logic_Character_State.STATE.WAIT );
					}
					else
					{
						// Closing is queued ahead of a default state operation and the end of the
						// turn.
						Owner.Operator.ExecuteOperations( new Operation[]
						{
							new MimicCloseOperation(),
							new CharacterStateOperation(),
							new FinishTurnOperation()
						} );
					}
				}
			} );
	}

	private void FinishTurn( Logic_Character_State.STATE nextState )
	{
		Owner.Operator.ExecuteOperations( new Operation[]
		{
			new CharacterStateOperation
			{
				State = nextState
			},
			new FinishTurnOperation()
		} );
	}

	public override void OnExit()
	{
		// Damage is applied on leaving the state, and only if a target was set.
		if ( _attackTarget )
		{
			DealDamage( _attackTarget );
		}

		Owner.CacheAnimator.SetBool( AnimatorHashes.GetHash( "Attack" ), false );
		// Cleared so a later entry without SetAttackTarget ends the turn instead of reusing an old
		// target.
		_attackTarget = null;

		base.OnExit();
	}

	private void DealDamage( CharacterBase target )
	{
		AttackInfo normalAttack = new AttackInfo()
		{
			Attack = this.Owner.Parameter.AttackPowers.ElementAtOrDefault( 0 ),
		};
		AttackInfo attrAttack = new AttackInfo()
		{
			Attack = this.Owner.GetElementAttackPower( 0 ),
			Attributes = this.Owner.attributes[ 0 ]
		};

		var operation = this.Owner.CreateDamageOperation( target, normalAttack,
			DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE, 3f, 0.8f, new AttackInfo[] { attrAttack } );

		// With no element in slot 0, a plain hit effect plays; otherwise the attribute effect is
		// shown for both parts.
		if ( this.Owner.attributes[ 0 ] == AttackAttributes.None )
		{
			HitEffectOperation op = this.Owner.Effect.CreateHitEffectParameter();
			target.Operator.ExecuteOperations( new Operation[] { op } );
		}
		else
		{
			this.Owner.PlayAttrEffect( new AttackInfo[] { normalAttack, attrAttack }, target );
		}

		target.Operator.ExecuteOperations( new Operation[]
		{
			operation
		} );
	}
}
