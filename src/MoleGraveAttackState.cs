/*
 * Runs the mole's grave attack as a timed sequence. The mole turns toward the target, then at 0.5
 * s the animation and camera dolly start, and at 1.5 s the effect plays. Once the GRAVE_ATTACK
 * animation is halfway through, damage comes 1.2 s later, hitting every living friend inside the
 * fan area. At 2.0 s the mole returns to WAIT and the turn ends. MoleGraveAttackOperation sets the
 * target before entry, and OnExit clears it.
 */
using System.Linq;
using UnityEngine;

public class MoleGraveAttackState : StateWithSession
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
		// Without a target the attack is skipped: the mole goes back to WAIT and the idle
		// animation, and the turn ends at once.
		if( _attackTarget == null ){		// 念のため。
			Debug.Log( "MoleGraveAttackState has no attack target!", this );
			Owner.Animation.StopMove();
			Owner.State.Change( Logic_Character_State.STATE.WAIT, true );
			Owner.Operator.ExecuteOperations( new FinishTurnOperation() );
			Owner.CacheAnimator.Play( AnimatorHashes.GetHash( "Idle" ) ); //スキル発動しない時はIDLEに戻す。
			return;
		}
		
		AIUtil.LookAtTarget( Owner, _attackTarget, 0.5f );

		this.InvokeAfterSeconds( 0.5f, () => {
			Owner.Animation.PlayGraveAttack();
			Owner.CameraController.AddTarget( _attackTarget );
			Owner.CameraController.StartDolly();
		} );

		this.InvokeAfterSeconds( 1.5f, () => {
			Owner.Effect.GraveAttack();
		} );

		// The 0.5 s and 1.5 s timers run on their own; the later timers start counting only after
		// this animation condition holds.
		var coroutine = this.WaitUntil( () => {
			var info = Owner.Animation.AnimatorStateInfo;
			return info.tagHash == AnimatorHashes.GetHash( "GRAVE_ATTACK" ) &&
				info.normalizedTime >= 0.5f;
		} );

		this.InvokeAfterCoroutine( () => {
			this.InvokeAfterSeconds( 1.2f, () => DealDamage() );
			this.InvokeAfterSeconds( 2.0f, () => {
				Owner.Animation.StopGraveAttack();
				Owner.Animation.StopMove();
				Owner.State.Change( Logic_Character_State.STATE.WAIT, true );
				Owner.Operator.ExecuteOperations( new FinishTurnOperation() );
			} );
		}, coroutine );
	}

	public override void OnExit()
	{
		_attackTarget = null;
		
		Owner.Animation.StopMove();
		Owner.Animation.StopGraveAttack();
	}

	void DealDamage()
	{
		// Damage goes to every active, living friend in the fan area, not only the chosen target.
		var to = AIUtil.StageObjectsIntersectsWith( Owner._fanArea )
			.GameObjects()
			.Where( go => go.activeInHierarchy )
			.Components<CharacterBase>()
			.Alive()
			.Friends()
			.ToArray();

		var attackInfoForThrust = new AttackInfo {
			Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault( Mole.ATTACK_NUMBERS.GRAVE_ATTACK ),
			Attributes = AttackAttributes.Thrust
		};

		var attackInfoForFire = new AttackInfo {
			Attack = Owner.GetElementAttackPower( Mole.ATTACK_NUMBERS.GRAVE_ATTACK ),
			Attributes = Owner.attributes[ 0 ] // CharacterAttributeGridに依らず固定。
		};

		foreach( var target in to ){
			// Each target gets one operation that carries both the thrust part and the element
			// part, so both hits land together.
			var damageOpr = Owner.CreateDamageOperation(
				target,
				attackInfoForThrust,
				DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DISABLE_COUNTER,
				3,
				2,
				attackInfoForFire );

			var hitEffect = Owner.Effect.CreateHitEffectParameter();

			target.Operator.ExecuteOperations( damageOpr );

			Owner.PlayAttrEffect( new[] { attackInfoForThrust, attackInfoForFire }, target );
		}
	}
}
