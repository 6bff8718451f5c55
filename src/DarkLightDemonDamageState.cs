/*
 * The damage state for the DarkLightDemon. On entry it freezes the rigidbody, stops any knockback,
 * raises one of three damage flags (down, lightning-wait or normal), and starts a new knockback if
 * one is set. If HP is already zero or below, it stops the effects, waits for the DEAD-tagged
 * animation and then requests DIE. Otherwise it waits for the matching damage-wait tag, or for the
 * knockback time if the animator is paused. This wait has a 15-second timeout that forces Idle.
 * Afterwards it requests DIE or returns to the previous state. OnExit clears the knockback and all
 * three flags.
 */
using UnityEngine;
/// <summary>
/// 闇光魔族ダメージ状態クラス
/// </summary>
public class DarkLightDemonDamageState : StateWithSession, ICharacterDamageState
{
    private KnockBackParameter _knockBackParameter;

    public KnockBackParameter KnockBackParameter
    {
        get
        {
            return _knockBackParameter;
        }
        set
        {
            _knockBackParameter = value;
        }
    }

    /// <summary>
    /// オーナー
    /// </summary>
    public DarkLightDemon Owner
    {
        get { return (DarkLightDemon)base.Owner; }
    }

    /// <summary>
    /// 開始
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();

        Owner.FreezeRigidbody();
        StageObjectUtils.StopKnockBack(Owner);

        // An animator speed of 0 means it is paused, so no damage flag is raised. The wait below
        // then uses the knockback time instead of animation tags.
        if (Owner.CacheAnimator.speed != 0.0f)
        {
            // Exhausted is checked first and lightning second, the same order used by the tag
            // checks in the wait below.
            if (Owner.IsExhausted) {
                Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("DownDamage"), true);
            } else if (Owner.LightningState != DarkLightDemon.LightningType.None) {
                Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("LightningWaitDamage"), true);
            } else {
                Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("NormalDamage"), true);
            }
        }
        // A null knockback, or one whose Duration is below float.Epsilon, starts no knockback, as
        // does a character that cannot be knocked back.
        if (Owner.CanKnockBack && _knockBackParameter != null && _knockBackParameter.Duration >= float.Epsilon)
        {
            StageObjectUtils.StartKnockBack(Owner, _knockBackParameter);
        }

        if (Owner.Status.HP <= 0)
        {
            Owner.SetIdleEffect(false);
            Owner.SetLightningEffect(false);

            // The speed is forced back to 1 so the death motion plays even if the animator was
            // paused.
            Owner.CacheAnimator.speed = 1.0f;
            Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Dead"), true);

            // ダメージモーションを再生するまで待つ。
            var waitUntilMotion = UnityUtils.WaitUntil(this, () => {
                return Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0).tagHash == AnimatorHashes.GetHash("DEAD");
            });

            // ダメージ終了後にステートを戻す。
            InvokeAfterCoroutineWithinSession(waitUntilMotion, () =>
            {
                Owner.Operator.ExecuteOperations(new CharacterStateOperation
                {
                    State = Logic_Character_State.STATE.DIE,
                });
            });
        }
        else
        {

            // While paused, waitTime grows by deltaTime every frame, and the wait ends once the
            // time before this frame reaches Duration. For example, with Duration 0.5 and frames
            // of 0.1, it ends when waitTime reaches about 0.6.
            float waitTime = 0.0f;
            var waitCoroutine = UnityUtils.WaitUntilOrTimeout(this, () => {
                if (Owner.CacheAnimator.speed == 0.0f) {
                    if (_knockBackParameter != null) {
                        waitTime += Time.deltaTime;
                        return _knockBackParameter.Duration <= waitTime - Time.deltaTime;
                    }
                    // Paused with no knockback ends the wait at once.
                    return true;
                }

                    // ダメージモーションが再生中かどうかをチェックし、課ダメージモーションが再生中ならば繰り返す。
                    var currentState = Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0);
                if (Owner.IsExhausted) {
                    return currentState.tagHash == AnimatorHashes.GetHash("DOWN_DAMAGE_WAIT");
                } else if (Owner.LightningState != DarkLightDemon.LightningType.None) {
                    return currentState.tagHash == AnimatorHashes.GetHash("LIGHTNING_IDLE_DAMAGE_WAIT");
                } else {
                    return currentState.tagHash == AnimatorHashes.GetHash("DAMAGE_WAIT");
                }
            }, 15.0f, () =>
                          {
                              Logging.GetLogger("root.character-damage-state")
                                     .LogWarning("Waiting for DAMAGE_WAIT is timeout!");
                              Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Idle"));
                          });

            InvokeAfterCoroutineWithinSession(waitCoroutine, () =>
            {
                // HP is checked again here because it may have changed while waiting.
                if (Owner.Status.HP <= 0)
                {
                    //ダメージ状態後にHPが0なら死亡
                    Owner.Operator.ExecuteOperations(new CharacterStateOperation
                    {
                        State = Logic_Character_State.STATE.DIE,
                    });
                }
                else
                {
                    //Stateを戻す
                    Owner.Operator.ExecuteOperations(new CharacterStateOperation
                    {
                        State = Owner.State.Prev,
                    });
                }
            });
        }
    }

    /// <summary>
    /// 終了
    /// </summary>
    public override void OnExit()
    {
        // Clearing all three flags means the next OnEnter starts from a neutral animator whichever
        // branch was taken.
        _knockBackParameter = null;

        // ダメージステートをリセットする。
        Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("NormalDamage"), false);
        Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("LightningWaitDamage"), false);
        Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("DownDamage"), false);
        base.OnExit();
    }

    /// <summary>
    /// ノックバック量の設定
    /// </summary>
    /// <param name="parameter"></param>
    public void SetKnockBackParameter(KnockBackParameter parameter)
    {
        // Does the same as the KnockBackParameter setter.
        _knockBackParameter = parameter;
    }
}
