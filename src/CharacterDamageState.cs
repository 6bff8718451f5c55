/*
 * Runs a character's damage reaction. On entry it freezes the body, stops any running knockback
 * and plays the damage animation, and may start a new knockback. It then waits on the animator and
 * moves the character either to the die state or back to its previous state. The knockback
 * parameter has to be set before entry, through the property or SetKnockBackParameter, and OnExit
 * clears it.
 */
using UnityEngine;

public class CharacterDamageState : StateWithSession, ICharacterDamageState
{
    /// <summary>
    /// Only OnEnter and its wait condition read this; null means no knockback and no timed wait
    /// while the animator is halted.
    /// </summary>
    KnockBackParameter _knockBackParameter = null;

    public KnockBackParameter KnockBackParameter
    {
        get { return _knockBackParameter; }
        set { _knockBackParameter = value; }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        Owner.FreezeRigidbody();
        StageObjectUtils.StopKnockBack(Owner);

        // ウィンドウの背面等の操作で速度が0になる際の対策
        if (Owner.CacheAnimator.speed != 0f)
        {
            Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("NormalDamage"), true);
            Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Damage"));
        }

        // A zero or negative duration starts no knockback, even when a parameter is set.
        if (Owner.CanKnockBack && _knockBackParameter != null && _knockBackParameter.Duration >= float.Epsilon)
        {
            StageObjectUtils.StartKnockBack(Owner, _knockBackParameter);
        }

        // Speed is forced to 1 so the animator can advance to the DEAD-tagged state that the wait
        // below checks for, even if it had been halted.
        if (Owner.Status.HP <= 0)
        {
            Owner.CacheAnimator.speed = 1f;
            Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Dead"), true);
            InvokeAfterCoroutineWithinSession(UnityUtils.WaitUntil(this,
                () => Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0).tagHash ==
                    AnimatorHashes.GetHash("DEAD")),
                () => Owner.Operator.ExecuteOperations(new CharacterStateOperation()
                {
                    State = Logic_Character_State.STATE.DIE,
                }));
        }
        else
        {
            float waitTime = 0;

            var waitCoroutine = UnityUtils.WaitUntilOrTimeout(this,
                () =>
                {
                    // A halted animator can't reach DAMAGE_WAIT, so the wait ends once the
                    // knockback duration has passed, counting only time before the current frame.
                    // With a duration of 0.5 and 0.25 seconds per frame, it ends on the third
                    // check.
                    if (Owner.CacheAnimator.speed == 0f)
                    {
                        if (_knockBackParameter != null)
                        {
                            waitTime += Time.deltaTime;
                            return _knockBackParameter.Duration <= waitTime - Time.deltaTime;
                        }
                        else
                            return true;
                    }
                    else
                        return Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0).tagHash ==
                            AnimatorHashes.GetHash("DAMAGE_WAIT");
                },
                15f,
                () => {
                    // After 15 seconds without the condition, this logs and forces Idle; the state
                    // change below still follows.
                    Logging.GetLogger("root.character-damage-state").LogWarning("Waiting for DAMAGE_WAIT is timeout!");
                    Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Idle"));
                });

            InvokeAfterCoroutineWithinSession(waitCoroutine,
                () =>
                {
                    // HP is checked again because it may have reached zero during the wait.
                    if (Owner.Status.HP <= 0)
                    {
                        Owner.Operator.ExecuteOperations(new CharacterStateOperation()
                        {
                            State = Logic_Character_State.STATE.DIE,
                        });
                    }
                    else
                    {
                        Owner.Operator.ExecuteOperations(new CharacterStateOperation()
                        {
                            State = Owner.State.Prev,
                        });
                    }
                });
        }
    }

    public override void OnExit()
    {
        // Cleared so that a later entry without a new parameter starts no knockback.
        _knockBackParameter = null;
        Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("NormalDamage"), false);
        base.OnExit();
    }

    public void SetKnockBackParameter(KnockBackParameter parameter)
    {
        _knockBackParameter = parameter;
    }
}
