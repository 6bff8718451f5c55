/*
 * Handles a Mole being hit. A mole flagged NoDamage returns straight to its default state.
 * Otherwise it freezes and may be knocked back, then plays the dive or surface damage animation.
 * When the animation's wait tag is reached, or after a timeout, it goes to DIE if HP is 0 or less
 * and to the default state if not. Leaving the state ends any dive that the hit was not blocked
 * from.
 */
using UnityEngine;

// モグラのダメージ状態
public class MoleDamageState : StateWithSession, ICharacterDamageState
{
    // ノックバックのパラメータ
    private KnockBackParameter _knockBackParameter;
    public Mole Owner
    {
        get { return (Mole)base.Owner; }
    }
    public KnockBackParameter KnockBackParameter
    {
        get { return _knockBackParameter; }
        set { _knockBackParameter = value; }
    }

    public override void OnEnter()
    {
        if (Owner.NoDamage)
        {
            Owner.Operator.ExecuteOperations(new CharacterStateOperation());
        }
        else
        {
            Owner.FreezeRigidbody();

            // 動きを止める
            StageObjectUtils.StopKnockBack(Owner);

            // ノックバック可能で、ノックバック情報があり、かつノックバック時間があり　であったら、ノックバック処理をする。
            if (Owner.CanKnockBack && _knockBackParameter != null && _knockBackParameter.Duration >= float.Epsilon)
            {
                StageObjectUtils.StartKnockBack(Owner, _knockBackParameter);
            }

            // Damageを再生する
            Owner.Animation.PlayDamage();
            Owner.CacheAnimator.Play(AnimatorHashes.GetHash(Owner.Dive ?
                "DiveDamage" : "Damage"));
            Owner.Animation.StopDive();
            Owner.Animation.StopDamage();
            // This waits until the matching wait tag reaches 80 percent of its length. After 15
            // seconds it logs a warning and forces Idle instead.
            var coroutine = UnityUtils.WaitUntilOrTimeout(
                this, () =>
                {
                    var info = Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0);
                    return info.tagHash == AnimatorHashes.GetHash(Owner.Dive ?
                        "DIVE_DAMAGE_WAIT" : "DAMAGE_WAIT") &&
                        info.normalizedTime >= 0.8f;
                }, 15f, () =>
                {
                    Logging.GetLogger("root.character-damage-state")
                           .LogWarning("Waiting for DAMAGE_WAIT is timeout!");
                    Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Idle"));
                    Owner.Animation.StopDamage();
                }
            );
            // The result is decided only after the wait: HP of 0 or less goes to DIE, and anything
            // else goes to the default state.
            InvokeAfterCoroutineWithinSession(coroutine, () =>
            {
                if (Owner.Status.HP <= 0)
                {
                    Owner.Operator.ExecuteOperations(new CharacterStateOperation()
                    {
                        State = Logic_Character_State.STATE.DIE
                    });
                }
                else
                {
                    Owner.Operator.ExecuteOperations(new CharacterStateOperation());
                }
            });
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        // A hit that was not nullified brings a diving mole to the surface and shows its HP ring
        // and idle effect again.
        if (Owner.Dive && !Owner.NoDamage)
        {
            Owner.Dive = false;
            Owner.StartOrStopDive();
        }
    }
}
