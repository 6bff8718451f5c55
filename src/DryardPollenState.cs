/*
 * Runs the Dryard's pollen attack as one state of the character state machine. OnEnter starts the
 * pollen animation and schedules the particle effect, then waits until the animator is at least
 * 70% through the POLLEN_ATTACK-tagged clip. DealDamage then hits every live, active opponent
 * inside a 7-unit sphere around the owner and poisons each one. Half a second later the owner
 * returns to WAIT and the turn ends. The sphere built in Start is reused by every later target
 * search, so Start must run before the first damage pass.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DryardPollenState : State<CharacterBase>
{
    /// <summary>
    /// Radius of the target sphere. Start copies it into the sphere once.
    /// </summary>
    private const float ATTACK_RANGE = 7f;
    /// <summary>
    /// Passed as turn_count in the poison operation sent to every hit target.
    /// </summary>
    private const int POISON_TURN_COUNT = 2;

    private Sphere _sphere;

    /// <summary>
    /// The cast throws InvalidCastException when the owner is not a Dryard, so every member that
    /// reads Owner depends on it.
    /// </summary>
    public Dryard Owner { get { return (Dryard)base.Owner; } }

    void Start()
    {
        // The sphere is created once at Start; its centre is moved to the owner's current
        // position before each target search.
        _sphere = new Sphere
        {
            center = Owner.CacheTrans.position,
            radius = ATTACK_RANGE
        };
    }

    public override void OnEnter()
    {
        Owner.Animation.PlayPollen();

        // 0.5秒後にエフェクトを再生する
        UnityUtils.InvokeAfterSeconds(
            this,
            0.5f,
            () => { Owner.Effect.PlayPollenEffect(); });

        // Both conditions must hold: the clip must carry the POLLEN_ATTACK tag and be at least 0.7
        // through. A frame that still shows the previous clip therefore does not pass, even if
        // that clip is far along.
        YieldInstruction yieldInstruction = UnityUtils.WaitUntil(
            this,
            () =>
            {
                var animStateInfo = Owner.Animation.AnimatorStateInfo;
                return animStateInfo.tagHash == AnimatorHashes.GetHash("POLLEN_ATTACK")
                    && animStateInfo.normalizedTime >= 0.7f;
            });
        AIUtil.InvokeAfterCoroutine(
            this,
            () =>
            {
                // The hit, the sound and clearing the pollen flag all happen together, as soon as
                // the wait completes.
                DealDamage();
                Owner.Sound.AttackSE();
                Owner.Animation.StopPollen();
                UnityUtils.InvokeAfterSeconds(
                    this,
                    0.5f,
                    () =>
                    {
                        // Runs 0.5 s after the damage pass: the owner first returns to WAIT, then
                        // the turn is finished.
                        Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
                        Owner.Operator.ExecuteOperations(new FinishTurnOperation());
                    });
            },
            yieldInstruction);
    }

    /// <summary>
    /// 花粉ダメージ処理を行う。
    /// </summary>
    private void DealDamage()
    {
        // 現在のHPが0の時にこの技を発動すると頭割りに失敗するので、
        // 毒率をあらかじめ計算しておく
        var poisonRate = Owner.PoisonRate();

        IEnumerable<CharacterBase> targets = GetTargets();
        foreach (var target in targets)
        {
            // A fresh pair of AttackInfo objects is built for each target. The physical part takes
            // the POLLEN entry of AttackPowers, and ElementAtOrDefault yields the default when the
            // list is shorter. The elemental part is scaled by WindGuardElementMultiplier, which
            // DryardResistChanger sets back to 1.0 when the guard ends.
            var attackInfo = new AttackInfo()
            {
                Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(Dryard.ATTACK_NUMBERS.POLLEN),
            };
            var attributeInfo = new AttackInfo()
            {
                Attack = Owner.GetElementAttackPower(Dryard.ATTACK_NUMBERS.POLLEN) * Owner.WindGuardElementMultiplier,
                Attributes = Owner.attributes[0],
            };
            // The flags put the target into its damage state and prevent a counterattack.
            var damageOperation = Owner.CreateDamageOperation(
                 target,
                 attackInfo,
                 DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DISABLE_COUNTER,
                 3f, 0.8f,
                 attributeInfo);

            target.Operator.ExecuteOperations(damageOperation);

            Owner.PlayAttrEffect(new[] { attackInfo, attributeInfo }, target);

            // Every target receives the same poison rate, taken before the loop.
            target.Operator.ExecuteOperations(
                        new ToBePosionStatusOperation
                        {
                            type = 2,
                            damage = poisonRate,
                            turn_count = POISON_TURN_COUNT,
                        });
        }
    }

    private IEnumerable<CharacterBase> GetTargets()
    {
        // The centre is moved here because the owner may have moved since Start built the sphere.
        _sphere.center = Owner.CacheTrans.position;

        // ToArray fixes the set of existing, alive objects that intersect the sphere at this
        // moment.
        var stageObjects = _sphere
            .StageObjectsIntersectsWith()
            .Existing()
            .Alive()
            .ToArray();

        // The opponent, active-in-hierarchy and CharacterBase filters stay lazy. They are
        // evaluated while the caller's foreach runs.
        return stageObjects
            .Opponents(Owner)
            .Where(stageObj => stageObj.gameObject.activeInHierarchy)
            .OfType<CharacterBase>();
    }

    public override void OnExit()
    {
        base.OnExit();

        // Clears the pollen flag even when the state is left before the delayed callback has done
        // so.
        Owner.Animation.StopPollen();
    }
}
