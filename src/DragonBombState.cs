/*
 * Runs the dragon's bomb attack as a timed sequence started from OnEnter. It picks one landing
 * point, turns the dragon toward it and plays the roar, charge and breath cues, then fires a
 * fireball along a Bezier arc that damages every Friends character inside a sphere at the landing
 * point. The target choice draws on m_random, seeded from RandomSeed, which DragonBombOperation
 * writes before switching to DRAGON_BOMB. A separate timer clears the Bomb animator flag and then
 * calls Finish, which ends the turn and returns to WAIT. OnExit stops the rigidbody and the camera
 * dolly started on entry.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

/// <summary>
/// ドラゴンの爆風状態
/// </summary>
public class DragonBombState : State<CharacterBase>
{
	/// <summary>
	/// Seed for m_random; it must be set before OnEnter, which builds the generator from it.
	/// </summary>
	public int RandomSeed;

	/// <summary>
	/// Created anew on each OnEnter, so the same RandomSeed gives the same sequence of draws on
	/// every entry.
	/// </summary>
	private System.Random m_random;

	/// <summary>
	/// 近くのプレイヤーを攻撃する
	/// </summary>
	private readonly int NEAR_SHELL_COUNT = 1;

	/// <summary>
	/// オーナー
	/// </summary>
	public Dragon Owner { get { return (Dragon)base.Owner; } }


	public override void OnEnter()
	{
		m_random = new System.Random(RandomSeed);

		// Point the dragon turns to face: the chosen near target's position, or the far shot
		// point.
		var tartgetPosition = new Vector3();
		var isHitNear = false;
		// Landing points handed to Shoot when the breath sound plays; with NEAR_SHELL_COUNT at 1,
		// each branch adds one point.
		var shootTartgetPos = new System.Collections.Generic.List<Vector3>();

		// 範囲が届かずカメラがぶれるのでとりあえず先に作っておく
		var cameraTargets = new System.Collections.Generic.List<CharacterBase>();
		cameraTargets.Add(Owner);

		// 少し近い範囲が近接攻撃できる範囲
		var offset = Vector3Utils.ProjectOnPlane(Owner.CacheTrans.position, Vector3.up);
		var radius = Owner.GetParameter(30, 5);
		// Candidates inside a sphere of radius GetParameter(30, 5) around the projected owner
		// position, kept only if they pass Friends and Alive.
		var nearAllIE = StageObjectUtils.Alive(StageObjectUtils.Friends(StageObjectUtils.StageObjectsIntersectsWith(new Sphere(offset, radius)).OfType<CharacterBase>()));
		CharacterBase nearTarget;
		Vector3 forward;
		int i;
		Vector3 shootPos;
		float rad;
		CharacterBase farTarget;

		// 近くにプレイヤーがいる時にはカメラが引きの時に見えないので引いてある
		if (nearAllIE.Any())
		{
		    // 近くにプレイヤーがいる場合は激近ユニットにあてる
		    nearTarget = UnityUtils.ChooseOne(StageObjectUtils.Alive(nearAllIE.Where(c => c.gameObject.activeInHierarchy)), m_random);
		    // Unit vector from the dragon toward the chosen target, height difference included.
		    forward = Quaternion.LookRotation(nearTarget.CacheTrans.position - Owner.CacheTrans.position) * Vector3.forward;

		    for (i = 0; i < NEAR_SHELL_COUNT; i++)
		    {
		        shootPos = Vector3Utils.ProjectOnPlane(Owner.CacheTrans.position, Vector3.up);
		        rad = Mathf.Sin(i * (90f / NEAR_SHELL_COUNT));
		        // The shot point lies 8 + i units along forward from the projected dragon
		        // position; for i = 0 that is 8 units toward the target, not the target's own
		        // position.
		        shootPos += forward * (8f + i);
		        
		        shootTartgetPos.Add(shootPos);
		    }

		    // In the near branch the camera frames every alive Friends character from
		    // NonReserveCharacters, not only the chosen one.
		    cameraTargets.AddRange(StageObjectUtils.Alive(StageObjectUtils.Friends(StageObjectManager.I.NonReserveCharacters)).Cast<CharacterBase>());

		    tartgetPosition = nearTarget.CacheTrans.position;
		}
		else
		{
		    // No Friends character is in range, so one of the owner's opponents that is active and
		    // alive is chosen, and the shot aims at its projected position.
		    farTarget = UnityUtils.ChooseOne(StageObjectUtils.Alive(StageObjectUtils.GetOpponents(Owner).Where(c => c.gameObject.activeInHierarchy)), m_random);
		    shootTartgetPos.Add(Vector3Utils.ProjectOnPlane(farTarget.CacheTrans.position, Vector3.up));
		    
		    cameraTargets.Add(farTarget);

		    // Facing uses the same projected point the shot lands on.
		    tartgetPosition = shootTartgetPos[0];
		}


		Owner.CameraController.SetTargets(cameraTargets);
		Owner.CameraController.StartDolly();

		// RotateTo is given 0.5 s; the chained callbacks below wait on the returned coroutine r.
		var r = Owner.RotateTo(Quaternion.LookRotation(tartgetPosition - Owner.CacheTrans.position), 0.5f);
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Rotate"), true);

		// Delays inside are counted from the end of the rotation: the charge effect starts at +1.2
		// s and stops at +2.8 s, and the breath sound and Shoot run at +2.18 s.
		UnityUtils.InvokeAfterCoroutine(this, r, () =>
		{
			Singleton<Sounds>.I.PlaySE(Owner.SEParam.GetClip(Owner.SEParam.Roar));
			Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Rotate"), false);
			Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Bomb"), true);
			UnityUtils.InvokeAfterSeconds(this, 1.2f, () =>
			{
				var chargeEffect = Owner.EffectPlayer.PlayEffect("BOMB_CHARGE", Vector3.zero, Owner.Nose);
				UnityUtils.InvokeAfterSeconds(this, 1.6f, () =>
				{
					Owner.EffectPlayer.StopEffect(chargeEffect);
				});
			});
			UnityUtils.InvokeAfterSeconds(this, 2.18f, () =>
			{
				Singleton<Sounds>.I.PlaySE(Owner.SEParam.GetClip(Owner.SEParam.Breath));
				Shoot(shootTartgetPos);
			});
		});
		// This timer starts at entry, not after the rotation: Bomb clears at 3 s and Finish runs
		// at 4.5 s. With a 0.5 s turn the shot fires near 2.68 s, before Finish.
		UnityUtils.InvokeAfterSeconds(this, 3f, () =>
		{
			Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Bomb"), false);
			UnityUtils.InvokeAfterSeconds(this, 1.5f, () => Finish());
		});
	}


	/// <summary>
	/// 玉を撃つ
	/// </summary>
	private void Shoot(System.Collections.Generic.List<Vector3> targetList)
	{
		// Shots are staggered by i * 0.05 s; the single point used here fires with no delay.
		for (int i = 0; i < targetList.Count; i++)
		{
			// Copied into a local so each delayed closure keeps its own point.
			var target = targetList[i];
			UnityUtils.InvokeAfterSeconds(this, i * 0.05f, () => {
				// エフェクト。終点に行くまでずっと光る
				var point = new System.Collections.Generic.List<Vector3>();
				// The curve starts at the head position at the moment the delayed callback runs,
				// not when Shoot was called.
				point.Add(Owner.Head.position);
				point.Add(target);
				var curve = new BezierCurve(point.ToArray());
				var effect = Owner.EffectPlayer.PlayEffect("FIRE_BALL_TRAIL");
				effect.transform.position = Owner.Head.position;
				// iTween drives t from 0 to 1 linearly over 0.2 s on this GameObject; each update
				// moves the trail to curve.Evaluate(t), and completion triggers the explosion and
				// damage.
				iTween.ValueTo(gameObject, new Hashtable()
					{
						{ "from",			0.0f },
						{ "to",				1.0f },
						{ "time",			0.20f },
						{ "easetype",		iTween.EaseType.linear },
						{ "onupdate",		(System.Action<float>)	(t	=>{effect.transform.position = curve.Evaluate(t);}) },
						{ "oncomplete",		(System.Action)			(() =>
										{
											Owner.EffectPlayer.StopEffect(effect);
											Owner.EffectPlayer.PlayEffectOneShot("BOMB_EXPLOSION", target);

											// 命中
											float range = Owner.GetParameter(29, 3);
											// Hits are gathered on arrival, inside a sphere of
											// radius GetParameter(29, 3) around the landing point,
											// so anyone who moved into range during the flight is
											// included.
											var targets = StageObjectUtils.Friends(StageObjectUtils.StageObjectsIntersectsWith(new Sphere(target, range)).OfType<CharacterBase>());
											foreach (var nearTarget in targets)
											{
												// Each hit carries a Magic base attack with spDamage
												// from GetParameter(31, 10), plus a separate Shine
												// element attack passed as sub_attack_info.
												var attrInfo = new AttackInfo { Attack = Owner.GetParameter(5, 0), Attributes = AttackAttributes.Magic, atkParam = new AttackParam() { spDamage = Owner.GetParameter(31, 10) } };
												var elemAttackInfo = new AttackInfo { Attack = Owner.GetElementAttackPower(5), Attributes = AttackAttributes.Shine };

												Owner.PlayAttrEffect(new[] { attrInfo, elemAttackInfo }, nearTarget);

												// The flags put the target into its damage state and
												// disable its counterattack.
												var op = Owner.CreateDamageOperation(nearTarget, attrInfo, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DISABLE_COUNTER, sub_attack_info: new[] { elemAttackInfo });

												nearTarget.Operator.ExecuteOperations(op);
											}
										})
						},
					});
			});
		}
	}


	public override void OnExit()
	{
		// 動きをリセットする
		Owner.StopRigidbody();
		Owner.FreezeRigidbody();
		// Pairs with StartDolly in OnEnter.
		Owner.CameraController.StopDolly();
	}


	/// <summary>
	/// 終了
	/// </summary>
	private void Finish()
	{
		// ターンを終了する
		Owner.Operator.ExecuteOperations(new FinishTurnOperation());
		// The turn is finished through the operator before the state switches to WAIT.
		Owner.State.Change(Logic_Character_State.STATE.WAIT);
	}
}
