/*
 * Golem damage reaction. Entry stops motion and applies any knockback. If the golem is down, it
 * goes straight to the next state; otherwise it first plays the damage animation and waits for
 * DAMAGE_WAIT for up to 15 seconds. NextState then sends the golem to DIE, back to its previous
 * state, or to a default state while down.
 */
using UnityEngine;

public class State_Golem_Damage : StateWithSession, ICharacterDamageState
{
	private KnockBackParameter _knockBackParameter = null;

	public Golem Owner
	{
		get
		{
			return (Golem)base.Owner;
		}
	}

	public KnockBackParameter KnockBackParameter
	{
		get
		{
			return this._knockBackParameter;
		}

		set
		{
			this._knockBackParameter = value;
		}
	}

	public override void OnEnter()
	{
		base.OnEnter();

		// 念のため移動を止めておく
		Owner.FreezeRigidbody();
		StageObjectUtils.StopKnockBack(Owner);

		// Knockback needs the golem to allow it, a parameter set through KnockBackParameter, and a
		// positive duration.
		if (Owner.CanKnockBack && _knockBackParameter != null && _knockBackParameter.Duration >= float.Epsilon)
		{
			StageObjectUtils.StartKnockBack(Owner, _knockBackParameter);
		}

		if( Owner.CacheAnimator.GetBool(AnimatorHashes.GetHash("Down") ) )
		{
			NextState();
		}
		else
		{
			Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("NormalDamage"), true);
			Owner.CacheAnimator.Play( AnimatorHashes.GetHash("Damage") );
			
			YieldInstruction waitForAnimation = UnityUtils.WaitUntilOrTimeout(this, () =>
			{
				return Owner.Animation.AnimatorStateInfo.tagHash == AnimatorHashes.GetHash("DAMAGE_WAIT");
			}, 15f, () =>
			{
				Logging.GetLogger("root.state-golem-damage").LogWarning("Waiting for DAMAGE_WAIT is timeout!");
				Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Idle"));
			});
			
			InvokeAfterCoroutineWithinSession(waitForAnimation, () =>
			{
				NextState();
			});
		}
	}

	private void NextState()
	{
		Owner.CacheAnimator.SetBool( AnimatorHashes.GetHash( "NormalDamage" ), false );

		if( Owner.Status.HP <= 0 )
		{
			// A dead golem drops the SmashStart flag before switching to DIE.
			Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("SmashStart"), false);
			Owner.Operator.ExecuteOperations(new CharacterStateOperation
			{
				State = Logic_Character_State.STATE.DIE
			});
		}
		else if(!Owner.CacheAnimator.GetBool(AnimatorHashes.GetHash("Down")))
		{
			Owner.Operator.ExecuteOperations(new CharacterStateOperation
			{
				State = Owner.State.Prev
			});
		}
		else
		{
			// Still down: a CharacterStateOperation with no state set.
			Owner.Operator.ExecuteOperations(new CharacterStateOperation());
		}
	}
}
