/*
 * Runs the Dryard's wind guard. Entry adds fire resistance, sets the element multiplier that
 * attack damage reads, resets GuardTurnCount, sets Guard and turns toward the nearest opponent.
 * The guard animation starts at 0.5 s, and its effect plays 0.15 s after the WIND_GUARD state
 * appears. At 2 s the guard damages opponents inside the sphere. At 90% of WIND_GUARD the guard
 * stops, a wave effect plays, and 2 s later the Dryard goes to WAIT and ends the turn. OnExit only
 * stops the animation; the flag, resistance and multiplier stay on the Dryard.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class DryardGuardState : State<CharacterBase>
{
    Sphere _sphere;

    public new Dryard Owner
    {
        get { return (Dryard)base.Owner; }
    }
	
	void Start()
	{
		// Fills the sphere that GetTargets tests, using the Dryard's position and
		// GuardAttackRadius.
		_sphere.center = Owner.CacheTrans.position;
        _sphere.radius = Owner.GuardAttackRadius();
	}

    public override void OnEnter ()
    {
        // ガード状態
        Owner.ResistChanger.AddResist(AttackAttributes.Fire, Owner.GuardResistRate());
        Owner.WindGuardElementMultiplier = Owner.WindGuardElementRate();
        Owner.GuardTurnCount = 0;
        Owner.Guard = true;

        var target = StageObjectUtils.NearestOpponent(Owner);
        AIUtil.LookAtTarget(Owner, target, 0.5f);

        // モーション変更
        UnityUtils.InvokeAfterSeconds(this, 0.5f, () => {
            Owner.Animation.PlayGuard();
        });

        // エフェクト
        var guardAnim = UnityUtils.WaitUntil (this, () => Owner.Animation.AnimatorStateInfo.tagHash == AnimatorHashes.GetHash("WIND_GUARD"));
        UnityUtils.InvokeAfterCoroutine (this, guardAnim, () => {
            UnityUtils.InvokeAfterSeconds (this, 0.15f, () => {
                Owner.Effect.PlayWindGuard ();
            });
        });
		
        // The damage runs on a fixed 2 s timer, independent of animation progress.
        UnityUtils.InvokeAfterSeconds (this, 2f, () => {
            var targets = GetTargets();
            foreach (var t in targets) {
                DealDamage(t);
            }
        });

        var coroutine = UnityUtils.WaitUntil (this, () => {
            var animInfo = Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0);
            return animInfo.tagHash == AnimatorHashes.GetHash("WIND_GUARD") &&
                    animInfo.normalizedTime >= 0.9f;
        });

        UnityUtils.InvokeAfterCoroutine(this, coroutine, () => {
            // ガードをやめる
            Owner.Animation.StopGuard ();
            Owner.Effect.PlayWindGuardWave ();
            UnityUtils.InvokeAfterSeconds (this, 2f, () => {
                Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
                Owner.Operator.ExecuteOperations(new FinishTurnOperation());
            });
        });
    }

    public override void OnExit ()
    {
        Owner.Animation.StopGuard();
    }

    // ガード攻撃
    void DealDamage(CharacterBase target){

        //Dryard attr attack
        var attrAttack = new AttackInfo {Attack = Owner.GetElementAttackPower(Dryard.ATTACK_NUMBERS.WIND_GUARD) * Owner.WindGuardElementMultiplier, Attributes = Owner.attributes[0]};

        //Dryard attack
        var dryardAttackPower = Owner.Parameter.AttackPowers.ElementAtOrDefault(Dryard.ATTACK_NUMBERS.WIND_GUARD);
        // Unlike the tentacle attack, the physical hit carries no attribute. The damage also adds
        // DISABLE_COUNTER, passes 0.8 instead of 2, and sends no hit effect.
        var dryardAttack = new AttackInfo {Attack = dryardAttackPower};

        var operation = Owner.CreateDamageOperation (target, dryardAttack,
                DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DISABLE_COUNTER,
                3, 0.8f, attrAttack);
        target.Operator.ExecuteOperations (operation);
        Owner.PlayAttrEffect (new[] { dryardAttack,  attrAttack}, target);
    }

    IEnumerable<CharacterBase> GetTargets ()
    {
        // Only alive, existing objects intersecting the sphere are kept. They are then narrowed to
        // the owner's opponents that are active in the hierarchy, and non-characters are dropped
        // by OfType.
        var aliveStageObjectsInSphere = StageObjectUtils.Alive(
                UnityUtils.Existing(StageObjectUtils.StageObjectsIntersectsWith(_sphere))).ToArray();

        return StageObjectUtils.Opponents(aliveStageObjectsInSphere, Owner)
			.Where(stageObj => stageObj.gameObject.activeInHierarchy) // Condition required for getting rid of slimes that have been destroyed
                               .OfType<CharacterBase>();
    }


}
