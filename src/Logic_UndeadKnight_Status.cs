/*
 * Makes the knight's first death non-fatal. A lethal hit with no pending countdown sets a one-turn
 * resurrection countdown and reveals the core. A lethal hit while a countdown is pending runs the
 * real death. Dump and Restore save and reload the countdown and the dead flag. OnRestored puts a
 * zero-HP knight back into its downed pose.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class Logic_UndeadKnight_Status : Logic_Monster_Status, IRestorable, IRestorationHandler
{
	public override bool IsUndead { get { return true; } }

	public void Restore ( List<RestorationStruct> dict )
	{
		var node = dict.Find ( c => c.key == "resurrect_turn" );
		if ( node != null ) {
			Owner.ResurrectionTrigger.RemainingTurnsToResurrect = ( int?)node.obj;
		}
		
		// A saved dead knight is hidden and passed straight to base.Die with the save-data flag.
		// This skips this class's Die, its effects and its item drop.
		node = dict.Find ( c => c.key == "is_dead" );
		if ( node != null && ( bool )node.obj ) {
			gameObject.SetActive ( false );
			base.Die ( true );
		}
		
		base.Restore ( dict );
	}

	public System.Collections.IDictionary Dump ()
	{
		var dict = base.Dump ();
		dict.Add ( "resurrect_turn", Owner.ResurrectionTrigger.RemainingTurnsToResurrect );
		dict.Add ( "is_dead", Owner.IsDead );
		return dict;
	}

	public void OnRestored ()
	{
		ApplyHP ();

		// Zero HP with a pending countdown and no death means the save was taken while the knight
		// lay downed, waiting to resurrect.
		if ( HP == 0 && !Owner.IsDead ) {
			if ( Owner.ResurrectionTrigger.RemainingTurnsToResurrect.HasValue ) {
				Owner.StopRigidbody ();
				Owner.FreezeRigidbody ();
				Owner.CacheAnimator.SetBool ( AnimatorHashes.GetHash ( "Dead" ), true );
				Owner.CacheAnimator.CrossFade ( AnimatorHashes.GetHash ( "Dead" ), 0.5f, 0 );
				Owner.Core.Reveal ();
			}
		}
	}

	public new UndeadKnight Owner
	{
		get { return ( UndeadKnight )base.Owner; }
	}

	protected override bool DisableColliderIfCharacterDead
	{
		get { return false; }
	}

	protected override bool DisableSkillColliderIfCharacterDead
	{
		get { return false; }
	}

	protected override bool AutoDropItems
	{
		// アンデッドナイトはDropItemはコアを壊したタイミングで行う
		get { return false; }
	}

	/// <summary>
	/// Example: the first lethal hit finds remaining null, sets it to 1 and only reveals the core.
	/// The next lethal hit finds 1, clears it and dies for real.
	/// </summary>
	protected override void Die ( bool die_by_savedata = false )
	{
		var remaining = Owner.ResurrectionTrigger.RemainingTurnsToResurrect;
		if ( remaining.HasValue ) {
			Owner.ResurrectionTrigger.RemainingTurnsToResurrect = null;
			base.Die ( false );

			if ( !die_by_savedata ) {
				Owner.CacheCollider.enabled = false;
				Owner.Effect.CoreEffect.End ();
				Owner.Effect.CoreBreakEffect.Begin ();
				Owner.StopRigidbody ();
				Owner.FreezeRigidbody ();
				DropItems ( false );
			}

			// At animator speed 2 the object hides after 0.5 s; the 0.1 floor caps the wait at 10
			// s when the animator is slowed or stopped.
			UnityUtils.InvokeAfterSeconds ( this, 1f / Mathf.Max ( Owner.CacheAnimator.speed, 0.1f ), () =>
			{
				gameObject.SetActive ( false );
			} );

		} else {
			Owner.ResurrectionTrigger.RemainingTurnsToResurrect = 1;
			Owner.Core.Reveal ();
		}
	}
}
