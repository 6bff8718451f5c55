/*
 * Runs the mole's scratch attack. It plays the animation and waits until the SCRATCH_ATTACK-tagged
 * state reaches half its normalized time. It then damages the single target, stops the animations,
 * returns to WAIT and ends the turn. The target is set before entry and cleared on exit.
 */
using System.Linq;
using UnityEngine;

public class MoleScratchAttackState : StateWithSession
{
	CharacterBase _attackTarget;
	public Mole Owner { get { return (Mole)base.Owner; } }
	public CharacterBase AttackTarget { get { return _attackTarget; } }

	public void SetAttackTarget( CharacterBase attackTarget )
	{
		_attackTarget = attackTarget;
	}
	
	public override void OnEnter()
	{
		// With no target, the attack is abandoned and the turn ends immediately with the idle
		// animation.
		if( _attackTarget == null ){		// 念のため。
			Debug.Log( "MinotaurAttackState has no attack target!", this );
			Owner.Animation.StopMove();
			Owner.State.Change( Logic_Character_State.STATE.WAIT, true );
			Owner.Operator.ExecuteOperations( new FinishTurnOperation() );
			Owner.CacheAnimator.Play( AnimatorHashes.GetHash( "Idle" ) ); //スキル発動しない時はIDLEに戻す。
			return;
		}
		
		Owner.Animation.PlayScratchAttack();
		
		var coroutine = this.WaitUntil( () => {
			var info = Owner.Animation.AnimatorStateInfo;
			return info.tagHash == AnimatorHashes.GetHash( "SCRATCH_ATTACK" ) &&
				info.normalizedTime >= 0.5f;
		} );

		this.InvokeAfterCoroutine( () => {
			DealDamage( _attackTarget );
			Owner.Animation.StopScratchAttack();
			Owner.Animation.StopMove();
			Owner.State.Change( Logic_Character_State.STATE.WAIT, true );
			Owner.Operator.ExecuteOperations( new FinishTurnOperation() );
		}, coroutine );
	}

	/// <summary>
	/// This runs on every exit, including the forced change to WAIT, so the animations stop even if
	/// the attack is cut short.
	/// </summary>
	public override void OnExit()
	{
		_attackTarget = null;
		
		Owner.Animation.StopMove();
		Owner.Animation.StopScratchAttack();
	}

	void DealDamage( CharacterBase target )
	{
		// Attributes stays at its default here, unlike the element part below.
		var attackInfo = new AttackInfo {
			Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault( Mole.ATTACK_NUMBERS.SCRATCH_ATTACK ),
		};

		var attackInfoForElement = new AttackInfo {
			Attack = Owner.GetElementAttackPower( Mole.ATTACK_NUMBERS.SCRATCH_ATTACK ),
			Attributes = Owner.attributes[ 0 ] // CharacterAttributeGridに依らず固定。
		};

		// Unlike the grave attack, counters are not disabled, and the hit-effect operation is sent
		// together with the damage.
		var damageOpr = Owner.CreateDamageOperation(
			target,
			attackInfo,
			DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE,
			3,
			2,
			attackInfoForElement );

		var hitEffect = Owner.Effect.CreateHitEffectParameter();

		target.Operator.ExecuteOperations( damageOpr, hitEffect );

		Owner.PlayAttrEffect( new[] { attackInfo, attackInfoForElement }, target );
	}
}
