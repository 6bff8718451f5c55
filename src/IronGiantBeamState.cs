/*
 * Runs the beam attack as a timed sequence. On entry it counts the beam, points the camera at the
 * owner and the target, and turns toward the target for 0.5 s. It then plays the beam animation
 * and uses progress callbacks on ATK_BEAM to spawn the effect, sweep a sphere forward, release any
 * charge and finish the turn. With a null Target it finishes at once. Every character from
 * Friends() that the sweep hits takes damage, not only the chosen target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// 鉄巨人：アタック状態
public class IronGiantBeamState : State<CharacterBase>
{
	public CharacterBase Target;											// ターゲット

	public IronGiant Owner { get { return (IronGiant) base.Owner; } }		// オーナー

	// 状態開始
	public override void OnEnter()
	{
		Owner.FreezeRigidbody();

		if(Target != null)
		{
			OnAttack(Target);
		}
		else
		{
			// 対象がいなかった場合、待機して終了
			Finish();
		}
	}

	// 攻撃開始
	private void OnAttack(CharacterBase target)
	{
        // Counted when the attack starts, so a beam that hits nothing still uses up its allowance
        // in the AI's HP checks.
        Owner.BeamCount += 1;

		var targets = new List<CharacterBase>();
		targets.Add(Owner);
		targets.Add(target);
		Owner.CameraController.SetTargets(targets);
		Owner.CameraController.StartDolly();

		Owner.Sound.PlayWalk();
        Owner.Animation.PlayMove();

        // This rotation is computed once here and reused for the beam effect below.
        var targetDir = Quaternion.LookRotation(target.CacheTrans.position - Owner.CacheTrans.position);
        YieldInstruction rotate = Owner.RotateTo(targetDir, 0.5f);
		this.InvokeAfterSeconds(0.5f, () =>
        {
            Owner.Animation.StopMove();
            Owner.Animation.PlayAttackBeam();

            // チャージ開始
            this.InvokeAfterSeconds(0.1f, () =>
            {
                Owner.Sound.PlayBeamCharge();
            });

            // Callbacks are nested by ATK_BEAM progress: 0.24 spawns the effect, 0.3 shoots, and
            // 0.95 finishes.
            this.InvokeAfterCharaAnimGE(Owner.Animation, "ATK_BEAM", 0.24f, () =>
            {
                // The origin sits BEAM_RANGE/10 units ahead of the beam bone, for example 30 → 3
                // units.
                var o = Owner.GetBeamRoot().position + Owner.CacheTrans.forward * Owner.GetParameter(IronGiant.ATTACK_NUMBERS.BEAM_RANGE, 30) / 10f;
                Owner.Sound.PlayBeamShot();

                var effect = Owner.Effect.ActivateEffect(Owner.Effect.Parameter.IronGiant_Beam, true);
                effect.transform.position = o;
                effect.CacheTrans.localRotation = targetDir;
                this.InvokeAfterCharaAnimGE(Owner.Animation, "ATK_BEAM", 0.3f, () =>
                {
                    // Sweeps 50 units straight along the owner's forward direction from the
                    // origin.
                    Shoot(o, (o + Owner.CacheTrans.forward * 50));

                    // The charge is released after the shot, although beam damage is not scaled by
                    // the charge count.
                    if(Owner.IsChargeMode())
                    {
                        Owner.ReleaseCharge();
                    }

                    this.InvokeAfterCharaAnimGE(Owner.Animation, "ATK_BEAM", 0.95f, () =>
                    {
                        Owner.Animation.StopAttackBeam();
                        Finish();
                    });

                });
            });
		});
	}

	/// <summary>
	/// ビーム発射
	/// </summary>
	private void Shoot(Vector3 from, Vector3 to)
	{
		var list = new List<StageObjectBase>();
		float range = Owner.GetParameter(IronGiant.ATTACK_NUMBERS.BEAM_RANGE, 30) / 10f;
		// Casts a sphere of radius BEAM_RANGE/10 along from→to and collects the StageObjectBase of
		// each object it hits.
		RaycastHit[] hits = StageObjectUtils.CastToStageObjects(new Sphere(from, range), Vector3.Normalize(to - from), Vector3.Distance(to, from));
		foreach (var h in hits)
		{
			if (h.transform.gameObject.GetComponent<StageObjectBase>() != null)
			{ 
				list.Add(h.transform.gameObject.GetComponent<StageObjectBase>());
			}
		}
		// Only CharacterBase hits that pass Friends() are damaged.
		var targets = list.OfType<CharacterBase>().Friends();
		foreach(var t in targets)
		{ 
			DealDamage(t);
		}
	}
	/// <summary>
	/// ダメージを与える処理
	/// </summary>
	/// <param name="target">攻撃対象.</param>
	private void DealDamage(CharacterBase target)
	{
        // ダメージ
        var damageOp = Owner.CreateDamageOperation(target, 
            new AttackInfo
            {
                Attributes = AttackAttributes.Gravity,
                AttackAttributesValue = Owner.GetParameter(IronGiant.ATTACK_NUMBERS.BEAM_DAMAGE_RATE, 90) / 100f,
                flag = 0x60000000,
            },
            DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.NO_RANDOM | DAMAGE_FLAGS.DISABLE_COUNTER, 0);

        // The damage has the Gravity attribute, with BEAM_DAMAGE_RATE read as a fraction (90 →
        // 0.9), no random spread and no counter.
        target.Operator.ExecuteOperations(damageOp);
    }
    /// <summary>
    /// 終了処理
    /// </summary>
    private void Finish()
	{
		// The turn is finished before the change to WAIT. OnExit then stops the rigidbody and the
		// camera dolly.
		Owner.Operator.ExecuteOperations(new FinishTurnOperation());
		Owner.State.Change(Logic_Character_State.STATE.WAIT);
	}

	// 状態終了
	public override void OnExit()
	{
		Owner.StopRigidbody();
		Owner.FreezeRigidbody();

		Owner.CameraController.StopDolly();
	}
}
