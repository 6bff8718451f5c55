/*
 * Plant skill attack state. Entering starts a coroutine that ends any eating animation and then
 * takes one of three paths: spit up a target already held; or, with an in-range nearest target,
 * record it as eaten, play the vine attack and SE, and spit it up if it died; or wait briefly when
 * there is no target or it is out of range. The last two paths change to WAIT and finish the turn.
 * Leaving turns the neck back to the body's forward direction.
 */
using System.Collections;
using UnityEngine;

public class State_Plant_SkillAttack : State_Monster_SkillAttack
{
    private const float KNOCK_BACK_SPEED = 0f;
    private const float KNOCK_BACK_DURATION = 0f;

    #region Queries

    public Plant Owner { get { return (Plant)base.Owner; } }

    #endregion Queries

    #region Commands

    /// <summary>
    /// The base OnEnter is not called, so the coroutine is the only thing started on entry.
    /// </summary>
    public override void OnEnter()
    {
        MainLogic();
    }

    public override void OnExit()
    {
        Logic_Plant_Animation animation = Owner.Animation;
        // The callback clears RotationNeck once the neck has turned from its current direction to
        // the body's forward direction.
        animation.RotateNeck(animation.NeckDirVector, Owner.CacheTrans.forward, () => { animation.RotationNeck = false; });

        base.OnExit();
    }

    public override void MainLogic()
    {
        StartCoroutine(OnEnterImpl());
    }

    public CharacterBase NearestTarget { get { return _nearestTarget; } }
    /// <summary>
    /// PlantOperator sets this and InRange before changing to SKILL_ATTACK. Neither is reset on
    /// exit, so each entry uses the last values set.
    /// </summary>
    public void SetNearestTarget(CharacterBase nearestTarget)
    {
        _nearestTarget = nearestTarget;
    }
    private CharacterBase _nearestTarget = null;

    public bool InRange { get { return _InRange; } }
    public void SetInRange(bool inRange)
    {
        _InRange = inRange;
    }
    private bool _InRange = false;

    #endregion Commands

    #region Implementations

    private IEnumerator OnEnterImpl()
    {
        Owner.Animation.EndEating();


        // 口の中にターゲットがいる場合は攻撃しない
        if (Owner.Status.EatingTarget)
        {
            // 気持ち悪いので吐く
            PlantSpitUpOperation spitUpOpelation = Owner.CreateSpitUpOperation();
            // The spit-up operation runs on the plant's operator, while the hit effect goes to the
            // held target's operator.
            HitEffectOperation hitEffectOperation = Owner.Effect.CreateHitEffectParameter();

            Owner.Operator.ExecuteOperations(spitUpOpelation);
            Owner.Status.EatingTarget.Operator.ExecuteOperations(hitEffectOperation);
        }
        else
        {
            if (NearestTarget)
            {
                if (InRange)
                {
                    // 食うターゲットのIDを記憶しておく
                    Owner.Status.EatingTarget = _nearestTarget;
                    // The eaten character records the plant's Id as its eater, and EatingTarget
                    // keeps the link in the other direction.
                    Owner.Status.EatingTarget.Status.EaterId = Owner.Id;

                    // 攻撃モーション終了時(見た目的に食った時)にSEを再生する
                    AIUtil.InvokeAfterSeconds(Owner, () =>
                        {
                            Owner.Sound.EatSE();
                        }, 1.1f);

                    // The callback starts the eating loop only if the target survived the vine
                    // attack; the death check after the yield then spits a dead target up.
                    yield return Owner.Animation.PlayVineAttack(Owner.Status.EatingTarget, true, (target) =>
                    {
                        if (!Owner.Status.EatingTarget.Status.IsDie)
                        {
                            Owner.Animation.BeginEating();
                        }
                    });

                    // 食べたターゲットが死んでいた場合
                    if (Owner.Status.EatingTarget.Status.IsDie)
                    {
                        yield return Owner.SpitUpTarget();
                    }
                }
                else
                {
                    // 距離的に食えなかったがSkillAttackステートにアタッシュしている
                    // このままだと動作的におかしいのでWaitを間に挟んでいる
                    yield return new WaitForSeconds(0.5f);
                }
            }
            else
            {
                yield return null;
            }

            // Every path except the spit-up one ends here: the state goes to WAIT first, then the
            // turn is finished.
            Owner.State.Change(Logic_Character_State.STATE.WAIT);
            Owner.Operator.ExecuteOperations(new FinishTurnOperation());
        }
    }

    #endregion Implementations
}
