/*
 * Runs the Dryard's area attack. A target must first be set through SetAttackTarget. OnEnter turns
 * the owner toward that target and starts the attack animation after 0.5 s. Once the ATTACK-tagged
 * clip passes 90%, it spawns eight tentacles one after another and schedules damage for every
 * live, active opponent inside a sphere around the owner. The sphere radius is read from
 * Owner.RangeAttackRadius() once in Start, while the centre follows the owner on each search. The
 * turn ends 2 s after the damage pass is scheduled, and OnExit clears the target.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DryardRangeAttackState : State<CharacterBase>
{
    /// <summary>
    /// Delay between two tentacle spawns. With eight tentacles the spawns span about 0.8 s.
    /// </summary>
    private const float TENTACLE_INTERVAL = 0.1f;
    /// <summary>
    /// Loop count for PlayTentacle. It indexes TentaclePos, so it must not exceed that array's
    /// eight entries.
    /// </summary>
    private const int tentaclenum = 8;

    private CharacterBase _attackTarget;
    private Sphere _sphere;

    /// <summary>
    /// Eight offsets in the XZ plane at 45-degree steps, each 5 units from the origin. For example,
    /// (3.536, 0, 3.536) has length sqrt(2 × 3.536²) ≈ 5.0.
    /// </summary>
    private readonly Vector3[] TentaclePos =
    {
        Vector3Utils.AddX(Vector3.zero, 5f),
        new Vector3(3.536f, 0.0f, 3.536f),
        Vector3Utils.AddZ(Vector3.zero, 5f),
        new Vector3(-3.536f, 0.0f, 3.536f),
        Vector3Utils.AddX(Vector3.zero, -5f),
        new Vector3(-3.536f, 0.0f, -3.536f),
        Vector3Utils.AddZ(Vector3.zero, -5f),
        new Vector3(3.536f, 0.0f, -3.536f),
    };

    /// <summary>
    /// Asks the owner on every read, but only Start reads it, so the radius is fixed at that
    /// moment.
    /// </summary>
    private float ATTACK_RADIUS { get { return Owner.RangeAttackRadius(); } }

    public Dryard Owner { get { return (Dryard)base.Owner; } }
    public CharacterBase AttackTarget { get { return _attackTarget; } }

    public void SetAttackTarget(CharacterBase attackTarget)
    {
        _attackTarget = attackTarget;
    }

    public override void OnEnter()
    {
        // With no target, the state goes straight back to WAIT and ends the turn, so the Dryard
        // does not attack.
        if (!_attackTarget)
        {
            Debug.Log("DryardAttackState has no attack target!", this);
            Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
            Owner.Operator.ExecuteOperations(new FinishTurnOperation());
            return;
        }

        // The target only decides which way the Dryard turns. Who is hit is decided by the sphere,
        // which can include other opponents and can leave out the target if it is out of range.
        AIUtil.LookAtTarget(Owner, _attackTarget, duration: 0.5f);

        UnityUtils.InvokeAfterSeconds(this, 0.5f,
           () =>
           {
               Owner.Animation.PlayAttack();
           });

        YieldInstruction waitUntil = UnityUtils.WaitUntil(this, () =>
        {
            var animStateInfo = Owner.Animation.AnimatorStateInfo;
            return animStateInfo.tagHash == AnimatorHashes.GetHash("ATTACK")
                && animStateInfo.normalizedTime >= 0.9f;
        });
        AIUtil.InvokeAfterCoroutine(this,
            () =>
            {
                // The string overload finds PlayTentacle by name, so renaming that method breaks
                // this call without a compile error.
                StartCoroutine("PlayTentacle");

                // Targets are collected when the clip passes 90%. Each hit lands 0.7 s later, and
                // the target is not checked again before that hit.
                IEnumerable<CharacterBase> targets = GetTargets();
                foreach (var target in targets)
                {
                    DealDamage(target);
                }

                Owner.Animation.StopAttack();

                // The turn ends 2 s from here, after all the 0.7 s delayed hits have fired.
                UnityUtils.InvokeAfterSeconds(this, 2.0f,
                    () =>
                    {
                        Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
                        Owner.Operator.ExecuteOperations(new FinishTurnOperation());
                    });
            }, waitUntil);
    }

    public override void OnExit()
    {
        // Clears the target so the next entry needs a fresh SetAttackTarget call.
        _attackTarget = null;
    }

    /// <summary>
    /// As in the pollen state, the radius is read once at Start; the centre is refreshed in GetTargets.
    /// </summary>
    void Start()
    {
        _sphere = new Sphere
        {
            center = Owner.CacheTrans.position,
            radius = ATTACK_RADIUS
        };
    }

    /// <summary>
    /// ダメージ処理を行う。
    /// </summary>
    private void DealDamage(CharacterBase target)
    {
        // The AttackInfo pair is built inside the delayed callback. The hit therefore uses the
        // attack values and WindGuardElementMultiplier as they are 0.7 s later, not as they were
        // when the target was chosen.
        UnityUtils.InvokeAfterSeconds(this, 0.7f,
        () =>
        {
            var attackInfo = new AttackInfo()
            {
                Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(Dryard.ATTACK_NUMBERS.RANGE_ATTACK),
            };
            var attributeInfo = new AttackInfo()
            {
                Attack = Owner.GetElementAttackPower(Dryard.ATTACK_NUMBERS.RANGE_ATTACK) * Owner.WindGuardElementMultiplier,
                Attributes = Owner.attributes[0],
            };
            var damageOperation = Owner.CreateDamageOperation(
                target,
                attackInfo,
                DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DISABLE_COUNTER,
                3f, 2f,
                attributeInfo);

            var hitEffectOperation = Owner.Effect.CreateHitEffectParameter();

            // Damage and hit effect are sent together in one ExecuteOperations call.
            target.Operator.ExecuteOperations(damageOperation, hitEffectOperation);

            Owner.PlayAttrEffect(new[] { attackInfo, attributeInfo }, target);

        });
    }

    private IEnumerable<CharacterBase> GetTargets()
    {
        // The centre follows the owner for each search, while the radius stays as Start set it.
        _sphere.center = Owner.CacheTrans.position;
        var stageObjects = _sphere
            .StageObjectsIntersectsWith()
            .Existing()
            .Alive()
            .ToArray();

        // Same filtering as the pollen attack: only opponents of the owner that are active in the
        // hierarchy and are CharacterBase instances.
        return stageObjects
            .Opponents(Owner)
            .Where(stageObj => stageObj.gameObject.activeInHierarchy)
            .OfType<CharacterBase>();
    }

    /// <summary>
    /// Spawns one tentacle per loop step, with TENTACLE_INTERVAL between spawns. Each is destroyed
    /// 0.5 s after it appears, so about five exist at once.
    /// </summary>
    IEnumerator PlayTentacle()
    {
        for (int i = 0; i < tentaclenum; i++)
        {
            GameObject tentacle = Owner.CreateTentacle(TentaclePos[i], Quaternion.identity);
            tentacle.transform.LookAt(-Owner.CacheTrans.position);
            Owner.DestroyTentacle(tentacle, 0.5f);

            yield return new WaitForSeconds(TENTACLE_INTERVAL);
        }
    }
}
