/*
 * Runs one IronGiant sword turn as a chain of timed callbacks. On entry it freezes the body, and
 * with no Target it finishes at once. With a target it frames both characters with the camera,
 * turns toward the target, walks for half a second, then starts the blade animation. Sound,
 * effect, damage and the finish are keyed off the progress of ATK_BLADE. Every character in the
 * sword area takes one slash part plus one part per element bit in Elements, all scaled up while
 * charge mode is on. Finish ends the turn and returns to WAIT, and OnExit stops the body and the
 * camera dolly.
 */
using System.Collections.Generic;
using UnityEngine;

public class IronGiantSwordState : State<CharacterBase>
{
	public CharacterBase Target;
	
	/// <summary>
	/// Bit set decoded by DamageUtils.GetElementsFromBit; each decoded element adds its own element
	/// attack beside the slash.
	/// </summary>
	public int Elements;

	public IronGiant Owner { get { return (IronGiant)base.Owner; } }

	public override void OnEnter()
	{
		this.Owner.FreezeRigidbody();
		if ( this.Target != null )
		{
			this.OnAttack( this.Target );
		}
		else
		{
			this.Finish();
		}
	}

	void OnAttack( CharacterBase target )
	{
		var targets = new List< CharacterBase >();
		targets.Add( this.Owner );
		targets.Add( target );
		// The owner and the target are both passed so the dolly keeps attacker and victim in view.
		Owner.CameraController.SetTargets( targets );
		Owner.CameraController.StartDolly();

		Owner.Sound.PlayWalk();
		var rotateToTarget = Owner.RotateTo( Quaternion.LookRotation( target.CacheTrans.position - Owner.CacheTrans.position ), 0.5f );

		Owner.Animation.PlayMove();

		// The walk-in lasts 0.5 seconds, matching the rotation time above, before the blade swing
		// replaces the move animation.
		this.InvokeAfterSeconds( 0.5f, () => {
			Owner.Animation.StopMove();
			Owner.Animation.PlayAttackBlade();
			// The slash sound is keyed at 0.53 of ATK_BLADE, just ahead of the hit at 0.55.
			this.InvokeAfterCharaAnimGE( Owner.Animation, "ATK_BLADE", 0.53f, () => {
				Owner.Sound.PlaySlash();
			} );
			this.InvokeAfterCharaAnimGE( Owner.Animation, "ATK_BLADE", 0.55f, () => {
				// Effect
				var effect = this.Owner.Effect.ActivateEffect( this.Owner.Effect.Parameter.IronGiant_Sword, true );
				effect.transform.position = this.Owner.CacheTrans.position;
				effect.transform.rotation = this.Owner.CacheTrans.rotation;
				// Damage
				var damageElement = this.Owner.GetTargetsSwordArea();
				// Damage is dealt to everyone GetTargetsSwordArea returns, not only to Target.
				foreach ( var t in damageElement )
				{
					this.DealDamage( t );
				}

				// The charge is released only after damage, because DealDamage reads IsChargeMode
				// and ChargeCount to scale the hit.
				if ( this.Owner.IsChargeMode() )
				{
					this.Owner.ReleaseCharge();
				}
				// This wait is registered inside the hit callback, so Finish cannot run before
				// damage has been dealt.
				this.InvokeAfterCharaAnimGE( Owner.Animation, "ATK_BLADE", 0.9f, () => {
					Owner.Animation.StopAttackBlade();
					this.Finish();
				} );
				
			} );
		} );

	}

	private void DealDamage( CharacterBase target )
	{
		AttackInfo attackInfo = new AttackInfo();
		attackInfo.Attack = this.Owner.GetParameter( IronGiant.ATTACK_NUMBERS.SWORD_ATTACK, 0 );
		attackInfo.Attributes = AttackAttributes.Slash;
		// Keeps a reference to the slash part before attackInfo is reused for the element parts.
		// The charge scaling below then changes this same object.
		AttackInfo slashAttack = attackInfo;
		List<AttackInfo> list = new List<AttackInfo>();
		List<AttackAttributes> elementsFromBit = DamageUtils.GetElementsFromBit( Elements );

		foreach ( var i in elementsFromBit )
		{
			attackInfo = new AttackInfo();
			attackInfo.Attack = Mathf.RoundToInt( this.Owner.GetElementAttackPower( IronGiant.ATTACK_NUMBERS.SWORD_ATTACK ) );
			attackInfo.Attributes = i;
			list.Add( attackInfo );
		}

		if ( this.Owner.IsChargeMode() )
		{
			// Example: with ChargeCount 2 and the power parameter at 50, the multiplier is 1 + 2 ×
			// 0.5 = 2, so every part doubles.
			float chargeMultiplier = 1f + this.Owner.ChargeCount * ( this.Owner.GetParameter( IronGiant.ATTACK_NUMBERS.CHARGE_SWORD_POWER, 50 ) / 100f );
			slashAttack.Attack *= chargeMultiplier;
			foreach ( var elementAttack in list )
			{
				elementAttack.Attack *= chargeMultiplier;
			}
		}

		// Slot 0 holds the slash and the element parts follow, giving PlayAttrEffect the whole hit
		// in one array.
		AttackInfo[] effectAttacks = new AttackInfo[ list.Count + 1 ];
		effectAttacks[ 0 ] = slashAttack;
		for ( int l = 0; l < list.Count; l++ )
		{
			effectAttacks[ l + 1 ] = list[ l ];
		}

		this.Owner.PlayAttrEffect( effectAttacks, target );
		// The slash is the main attack, and the element parts are passed as extra attacks.
		var operation = this.Owner.CreateDamageOperation( target, slashAttack, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE, 3f, 0.8f, list.ToArray() );

		target.Operator.ExecuteOperations( new Operation[]
		{
			operation
		} );
	}

	private void Finish()
	{
		// The turn is ended before the state changes back to WAIT.
		this.Owner.Operator.ExecuteOperations( new Operation[]
		{
			new FinishTurnOperation()
		} );
		this.Owner.State.Change( Logic_Character_State.STATE.WAIT, true );
	}

	public override void OnExit()
	{
		// Stops any motion left over from the turn, then freezes the body again.
		this.Owner.StopRigidbody();
		this.Owner.FreezeRigidbody();
		this.Owner.CameraController.StopDolly();
	}
}
