/*
 * Runs the knight's melee attack. Entering sets the Attack bool and waits until an ATTACK-tagged
 * state is half played, then ends the turn through the operator. Damage, sound and hit effects run
 * in OnExit, so they land when the state is left.
 */
using UnityEngine;
using System.Linq;

public class UndeadKnightAttackState : StateWithSession
{
	private CharacterBase _attackTarget;

	public UndeadKnight Owner
	{
		get { return ( UndeadKnight )base.Owner; }
	}

	public CharacterBase AttackTarget
	{
		get { return _attackTarget; }
		set { _attackTarget = value; }
	}

	public override void OnEnter ()
	{
		base.OnEnter ();

		// With no target the turn ends at once, and OnExit skips the damage because the target is
		// still null.
		if ( !_attackTarget ) {
			Debug.Log ( "UndeadKnightAttackState has no attack target!", this );
			Owner.Operator.ExecuteOperations ( new CharacterStateOperation (), new FinishTurnOperation () );
			return;
		}

		Owner.CacheAnimator.SetBool ( AnimatorHashes.GetHash ( "Attack" ), true );

		InvokeAfterCoroutineWithinSession (
			UnityUtils.WaitUntil ( this, () =>
			{
				var state = Owner.Animation.AnimatorStateInfo;
				return state.tagHash == AnimatorHashes.GetHash ( "ATTACK" ) && state.normalizedTime >= 0.5f;
			} ),
			()=>
			{
				Owner.Operator.ExecuteOperations ( new CharacterStateOperation (), new FinishTurnOperation () );
			} );
	}

	public override void OnExit ()
	{
		if ( _attackTarget ) {
			DealDamage ( _attackTarget );

			Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_AttackCut);
			Owner.Effect.AttackEffect ( _attackTarget.CacheTrans.position );
		}
		Owner.CacheAnimator.SetBool ( AnimatorHashes.GetHash ( "Attack" ), false );
		_attackTarget = null;
		base.OnExit ();
	}

	void DealDamage ( CharacterBase target )
	{
		var atk = new AttackInfo ()
		{
			Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault ( 0 ),
		};

		var atkElem = new AttackInfo ()
		{
			Attack = Owner.GetElementAttackPower ( 0 ),
			Attributes = Owner.attributes [ 0 ],
		};

		// With no attribute, the target gets a plain hit effect. Otherwise PlayAttrEffect receives
		// both the physical and the elemental attack.
		if( Owner.attributes [ 0 ] == AttackAttributes.None){
			var hitEffose = Owner.Effect.CreateHitEffectParameter ();
			target.Operator.ExecuteOperations ( hitEffose );
		}else {
			Owner.PlayAttrEffect ( new AttackInfo[] { atk, atkElem }, target );
		}

		// The elemental attack rides along as the extra attack list. The 0.8 value is divided by
		// the animator speed with a 0.1 floor, so at speed 2 it becomes 0.4.
		var dmgOpe = Owner.CreateDamageOperation ( target, atk, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE, 3f, 0.8f / Mathf.Max ( Owner.CacheAnimator.speed, 0.1f ), new AttackInfo[] { atkElem } );
		 target.Operator.ExecuteOperations ( dmgOpe );
	}
}
