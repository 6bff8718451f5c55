/*
 * Runs the Dryard's reaction to damage. It freezes the body, replays the damage animation, shows
 * the guard effect while guarding, and may start a knock-back. At HP 0 or below it waits for the
 * DEAD-tagged animation and then switches to DIE. Otherwise it waits for DAMAGE_WAIT, with a 15 s
 * timeout that forces an idle clip, and then goes to DIE or back to the previous state.
 */
using UnityEngine;

public class DryardDamageState : StateWithSession, ICharacterDamageState
{
    KnockBackParameter _knockBackParameter;

    public KnockBackParameter KnockBackParameter
    {
        get {
            return _knockBackParameter;
        }
        set {
            _knockBackParameter = value;
        }
    }

    public new Dryard Owner {
        get { return (Dryard)base.Owner; }
    }

    public override void OnEnter ()
    {
        base.OnEnter ();
        Owner.FreezeRigidbody ();
        // Any running knock-back is stopped before a new one may start.
        StageObjectUtils.StopKnockBack (Owner);
        Owner.Animation.PlayDamage ();
        Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Damage"));

        if (Owner.Guard) {
            Owner.Effect.GuardEffect ();
        }

        // Knock-back needs permission, a parameter and a duration of at least float.Epsilon. A
        // zero duration skips it.
        if (Owner.CanKnockBack && _knockBackParameter != null && _knockBackParameter.Duration >= float.Epsilon)
        {
            StageObjectUtils.StartKnockBack(Owner, _knockBackParameter);
        }

        // HPが0の時、モンスター達は死亡モーションが流れてから、Dieに行く
        if (Owner.Status.HP <= 0)
        {
            Owner.Animation.PlayDead();
            var da = UnityUtils.WaitUntil(this, () =>
              Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0).tagHash == AnimatorHashes.GetHash("DEAD"));

            InvokeAfterCoroutineWithinSession(da, () => Owner.Operator.ExecuteOperations(
                new CharacterStateOperation { State = Logic_Character_State.STATE.DIE }));
            return;
        }

        // If DAMAGE_WAIT never appears within 15 s, a warning is logged and the idle clip for the
        // current form is played.
        var damageWaitCoroutine = UnityUtils.WaitUntilOrTimeout(this,
            () => Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0).tagHash == AnimatorHashes.GetHash("DAMAGE_WAIT"),
            15f,
            () => {
                Logging.GetLogger("root.character-damage-state").LogWarning("Waiting for DAMAGE_WAIT is timeout!");
                Owner.CacheAnimator.Play(
                    AnimatorHashes.GetHash(Owner.IsFlower ? "FlowerIdle" : "Idle"));
            });

        InvokeAfterCoroutineWithinSession (damageWaitCoroutine, () => {
            // HP is read again after the wait. At 0 or below the Dryard dies; otherwise it returns
            // to State.Prev.
            if(Owner.Status.HP <= 0){
                Owner.Operator.ExecuteOperations(
                    new CharacterStateOperation { State = Logic_Character_State.STATE.DIE }
                );
            } else {
                Owner.Operator.ExecuteOperations(
					new CharacterStateOperation { State = Owner.State.Prev }
				);
            }
        });
    }

    public override void OnExit ()
    {
        // Clearing the parameter means a later damage entry without a new one gets no knock-back.
        _knockBackParameter = null;
        Owner.Animation.StopDamage();
        base.OnExit();
    }

    public void SetKnockBackParameter(KnockBackParameter parameter)
    {
        _knockBackParameter = parameter;
    }
}
