/*
 * Runs the magic attack. At entry it selects the Friends() characters inside a sphere of radius
 * Range around the target point, frames them with the camera and turns toward the point for 0.5 s.
 * At 0.52 of ATK_MAGIC, the element's projectile moves from the left hand to the point over 0.2 s.
 * When it lands, an explosion spawns, each target takes damage and a status reduction, any charge
 * is released, and the state finishes at 0.9. Charge scales both the base and the elemental power.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// 鉄巨人：アタック状態
public class IronGiantMagicState : State<CharacterBase>
{
	public Vector3 Target;												// ターゲット
	public int AttackPower;												// 攻撃力
	public int ElementAttackPower;										// エレメンタルアタック攻撃力
	public float Range;													// 魔法範囲
	public AttackAttributes Element;									// 攻撃属性
	public REDUCED_PARAM_TYPE ReduceType;								// 状態異常の内容[攻撃力、魔法力、防御力、魔法防御力]の種類
	public float ReduceRate;											// 状態異常になる確率
	public int ReduceTurn;												// 状態異常のターン数
	public float ChargeRate;											// チャージで上乗せの倍率

	public IronGiant Owner { get { return (IronGiant) base.Owner; } }	// オーナー

	// 状態開始
	public override void OnEnter()
	{
		Owner.FreezeRigidbody();

		OnAttack(Target);
	}

	// 攻撃開始
	private void OnAttack(Vector3 target)
	{
		// The overlap test runs once, here. The damage loop at impact reuses this sequence instead
		// of testing the sphere again.
		var attackTargets = StageObjectUtils.StageObjectsIntersectsWith(new Sphere(target, Range)).OfType<CharacterBase>().Friends();

		var targets = new List<CharacterBase>();
		targets.Add(Owner);
		targets.AddRange(attackTargets);
		Owner.CameraController.SetTargets(targets);
		Owner.CameraController.StartDolly();

		Owner.Animation.PlayMove();
		Owner.Sound.PlayWalk();

        YieldInstruction rotate = Owner.RotateTo(Quaternion.LookRotation(target - Owner.CacheTrans.position), 0.5f);
		this.InvokeAfterSeconds(0.5f, () =>
		{
			Owner.Animation.StopMove();
			Owner.Animation.PlayAttackMagic();
			this.InvokeAfterCharaAnimGE(Owner.Animation, "ATK_MAGIC", 0.52f, () =>
            {
                var from = Owner.GetMagicRoot().position;
                var to = target;
                var points = new List<Vector3>();
                points.Add(from);
                points.Add(to);
                // A Bezier curve with only two points is a straight line from the hand to the
                // target point.
                var curve = new BezierCurve(points.ToArray());
                Owner.Sound.PlayMagic();

                // 属性ごとの魔法エフェクト
                string effectName = string.Empty;
                string expName = string.Empty;
                // Any element other than Dark uses the fire effects.
                switch (Element)
                {
                    case AttackAttributes.Dark:
                        effectName = Owner.Effect.Parameter.IronGiant_MagicDark;
                        expName = Owner.Effect.Parameter.IronGiant_MagicDarkExp;
                        break;
                    case AttackAttributes.Fire:
                    default:
                        effectName = Owner.Effect.Parameter.IronGiant_MagicFire;
                        expName = Owner.Effect.Parameter.IronGiant_MagicFireExp;
                        break;
                }

                var effect = Owner.Effect.ActivateEffect(effectName, Vector3.zero, true);
                effect.CacheTrans.position = from;
                effect.CacheTrans.localRotation = Quaternion.LookRotation(to - from);

                var args = new Hashtable();
                args.Add("from", 0f);
                args.Add("to", 1f);
                args.Add("time", 0.2f);
                args.Add("easetype", iTween.EaseType.linear);
                // iTween moves t linearly from 0 to 1 over 0.2 s, carrying the projectile along
                // the curve.
                args.Add("onupdate", new Action<float>(t =>
                {
                    effect.transform.position = curve.Evaluate(t);
                }));
                args.Add("oncomplete", new Action(() =>
                {
                    // The explosion spawns where the projectile stopped.
                    Owner.Effect.ActivateEffect(expName, effect.transform.position, true);
                    foreach (var t in attackTargets)
                    {
                        DealDamage(t);
                    }

                    // The charge is released only after damage, because DealDamage reads
                    // ChargeCount for its bonus.
                    if (Owner.IsChargeMode())
                    {
                        Owner.ReleaseCharge();
                    }

                    this.InvokeAfterCharaAnimGE(Owner.Animation, "ATK_MAGIC", 0.9f, () =>
                    {
                        Owner.Animation.StopAttackMagic();
                        Finish();
                    });
                }));
                iTween.ValueTo(gameObject, args);
            });
		});
    }
    /// <summary>
    /// ダメージを与える処理
    /// </summary>
    /// <param name="target">攻撃対象.</param>
    private void DealDamage(CharacterBase target)
	{
		float power = 1;

        if(Owner.IsChargeMode())
		{
			// For example, 2 charges with ChargeRate 50 gives 1 + 2×50/100 = 2, which doubles both
			// the base and the elemental power.
			power = 1 + Owner.ChargeCount * ChargeRate / 100f;
		}

        var attack = new AttackInfo
        {
            Attack = AttackPower * power,
            Attributes = AttackAttributes.Magic
        };
        var elemental = new AttackInfo
        {
            Attack = ElementAttackPower * power,
            Attributes = Element
        };
        Owner.PlayAttrEffect(new [] { attack, elemental }, target);
        // ダメージ
        var damageOp = Owner.CreateDamageOperation(target, attack ,DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DISABLE_COUNTER, 3, 0.8f, elemental);

        // 状態異常
        var stDown = new ToBeReducedStatusOperation
        {
            type = (int)ReduceType,
            rop = REDUCED_OP_TYPE.GREATER,
            reduceRate = ReduceRate,
            turnCount = ReduceTurn,
        };

        // Damage and the status reduction are sent to the target in a single call, damage first.
        target.Operator.ExecuteOperations(damageOp, stDown);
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
