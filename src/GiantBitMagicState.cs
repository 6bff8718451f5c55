/*
 * Runs the bit's magic shot. The camera dollies over the bit and its target, and the charge
 * animation plays. At 80% of the CHARGE state, a shell flies from the core to a point 0.5 units
 * above the target. On arrival, every friend character inside a sphere around the target takes
 * damage plus a stat-reduction operation, and a hit effect plays at each one. The state then waits
 * until the CHARGING state reaches 90%, clears the charge bool, ends the turn and forces Idle. The
 * ATTACK_REDUCE_TYPE parameter selects both the shell effect and the hit effect. A null target
 * ends the turn at once.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System;

public class GiantBitMagicState : State<CharacterBase>
{
	public CharacterBase Target;

	// 自分
	public GiantBit Owner
	{
		get
		{
			return (GiantBit)base.Owner;
		}
	}

    public override void OnEnter()
    {
        var target = Target;
        //ターゲット位置にないと蓄積は行われないようにする
        if (target)
        {
            // チャージ
            OnCharge(target);
        }
        else
        {
            // With no target no shot is fired, and the turn simply ends.
            Finish();
        }
    }
    
	void OnCharge( CharacterBase target )
	{
		//カメラ対象設定
		var targets = new List<CharacterBase>();
		targets.Add( Owner );
		targets.Add( target );
		Owner.CameraController.SetTargets( targets );
		Owner.CameraController.StartDolly();

        Owner.Animation.PlayCharge();

        // チャージ時のコールバックの呼び出し
        UnityUtils.InvokeAfterCoroutine(this, UnityUtils.WaitUntil(this, () =>
        {
            var info = Owner.Animation.AnimatorStateInfo;
			// Fires 80% of the way into the state tagged CHARGE, much later than the 10% and 15%
			// marks used by the charge state.
			return info.tagHash == AnimatorHashes.GetHash("CHARGE") && info.normalizedTime >= 0.8f;
        })
        , () =>
        {
			// 始点
			var start = Owner.GetCoreTrans().position;

			// チャージ用のカーブ設定
			var list = new List<Vector3>();
            list.Add(start);
			// Aims 0.5 units above the target's position, as sampled at launch.
			list.Add(target.CacheTrans.position + Vector3.up * 0.5f);
			var curve = new BezierCurve(list.ToArray());

			var effect = Owner.Effect.ActivateEffect(GetShellEffectPath(),Vector3.zero, false);
            effect.transform.position = start;

            Owner.Sound.PlayMagic();

			// The radius is the parameter divided by 10, so the default of 30 gives a sphere of
			// radius 3.0.
			var range = Owner.GetParameter(GiantBit.ATTACK_NUMBERS.ATTACK_REDUCE_RANGE,30)/10f;

			// Flies at 40 units per second, so a 20-unit path takes 0.5 s.
			float time = (target.CacheTrans.position + Vector3.up * 0.5f - start).magnitude / 40f;

			var tweenParam = new Hashtable();
			tweenParam.Add("from", 0f);
			tweenParam.Add("to", 1f);
			tweenParam.Add("time", time);
			tweenParam.Add("easetype", iTween.EaseType.linear);
			tweenParam.Add("onupdate", (System.Action<float>)((t) =>
			{
				effect.transform.position = curve.Evaluate(t);
			}));
			tweenParam.Add("oncomplete", (System.Action)(() =>
			{
				//攻撃エフェクト
				Owner.Effect.DeactivateEffect(effect);

				// The sphere is centred on the target's position when the shell lands, not at
				// launch, and only characters that pass the Friends filter are hit.
				var aliveFriendCharacters = StageObjectUtils.Friends(StageObjectUtils.StageObjectsIntersectsWith(new Sphere(target.CacheTrans.position, range)).OfType<CharacterBase>());
				foreach (var takeTarget in aliveFriendCharacters)
				{
					DealDamage(takeTarget);
				}

                //攻撃モーションの終了を待って遷移
                Func<bool> condition;
                condition = () =>
                {
                    //チャージングまで進んだら
                    var info = Owner.Animation.AnimatorStateInfo;
                    // Waits for the later state tagged CHARGING to reach 90% before clearing the
                    // charge bool, so the attack motion is not cut off.
                    return info.tagHash == AnimatorHashes.GetHash("CHARGING") && info.normalizedTime >= 0.9f;
                };
                UnityUtils.InvokeAfterCoroutine(this, UnityUtils.WaitUntil(this, condition),
                    () =>
                    {
                        //チャージング抜けたらチャージ解除
                        Owner.Animation.StopCharge();

                        //行動再開
                        Finish();
                    });
			}));

			iTween.ValueTo(gameObject, tweenParam);
        });
    }

	void DealDamage(CharacterBase target)
	{
		// Builds a plain magic attack from parameter slot 0 (default 0) and a separate elemental
		// part using that slot's attribute.
		var value = new AttackInfo { Attack = Owner.GetParameter(GiantBit.ATTACK_NUMBERS.MAGIC_ATTACK, 0), Attributes = AttackAttributes.Magic };
		var element = new AttackInfo { Attack = Owner.GetElementAttackPower(GiantBit.ATTACK_NUMBERS.MAGIC_ATTACK), Attributes = Owner.attributes[GiantBit.ATTACK_NUMBERS.MAGIC_ATTACK] };

		var op = Owner.CreateDamageOperation(target, value, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DISABLE_COUNTER, 3, 0.8f, element);
		// The debuff defaults to type 1 at a rate of 20 for 3 turns, combined with
		// REDUCED_OP_TYPE.GREATER.
		var op2 = new ToBeReducedStatusOperation
		{
			type = Owner.GetParameter(GiantBit.ATTACK_NUMBERS.ATTACK_REDUCE_TYPE, 1),
			rop = REDUCED_OP_TYPE.GREATER,
			reduceRate = Owner.GetParameter(GiantBit.ATTACK_NUMBERS.ATTACK_REDUCE_RATE, 20),
			turnCount = Owner.GetParameter(GiantBit.ATTACK_NUMBERS.ATTACK_REDUCE_TURN, 3)
		};

		// Runs the damage and the debuff on the target as one call, damage first.
		target.Operator.ExecuteOperations(op, op2);

		Owner.Effect.ActivateEffect(GetHitEffectPath(),target.CacheTrans.position,true);
	}

	/// <summary>
	/// Maps the reduce type to a shell effect, and any type not listed falls back to the ATK shell.
	/// </summary>
	string GetShellEffectPath()
	{
		switch ((REDUCED_PARAM_TYPE)Owner.GetParameter(GiantBit.ATTACK_NUMBERS.ATTACK_REDUCE_TYPE, 1))
		{
			case REDUCED_PARAM_TYPE.ATK:
				return Owner.Effect.Parameter.GiantBit_AtkDown;
			case REDUCED_PARAM_TYPE.DEF:
				return Owner.Effect.Parameter.GiantBit_DefDown;
			case REDUCED_PARAM_TYPE.MOV:
				return Owner.Effect.Parameter.GiantBit_MovDown;
			case REDUCED_PARAM_TYPE.SPD:
				return Owner.Effect.Parameter.GiantBit_SpdDown;
			default:
				return Owner.Effect.Parameter.GiantBit_AtkDown;
		}
	}

	/// <summary>
	/// Uses the same mapping as GetShellEffectPath, so the hit effect matches the shell; a new type
	/// has to be added to both.
	/// </summary>
	string GetHitEffectPath()
	{
		switch ((REDUCED_PARAM_TYPE)Owner.GetParameter(GiantBit.ATTACK_NUMBERS.ATTACK_REDUCE_TYPE, 1))
		{
			case REDUCED_PARAM_TYPE.ATK:
				return Owner.Effect.Parameter.GiantBit_AtkDownEffect;
			case REDUCED_PARAM_TYPE.DEF:
				return Owner.Effect.Parameter.GiantBit_DefDownEffect;
			case REDUCED_PARAM_TYPE.MOV:
				return Owner.Effect.Parameter.GiantBit_MovDownEffect;
			case REDUCED_PARAM_TYPE.SPD:
				return Owner.Effect.Parameter.GiantBit_SpdDownEffect;
			default:
				return Owner.Effect.Parameter.GiantBit_AtkDownEffect;
		}
	}


    /// <summary>
    /// Unlike the charge state, this also forces the Idle animation after returning to WAIT.
    /// </summary>
    void Finish()
	{
		Owner.Operator.ExecuteOperations(
            new FinishTurnOperation());
        Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
        Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Idle"));
	}	

	/// <summary>
	/// Stops and refreezes the body and releases the camera, whichever way the state is left.
	/// </summary>
	public override void OnExit()
	{
		// 終わる時に止めて帰る
		Owner.StopRigidbody();
		Owner.FreezeRigidbody();
		Owner.CameraController.StopDolly();
	}
}
