/*
 * Performs a human enemy's blade swing as a weapon attack state. Each Attack call starts a
 * coroutine that faces the main target and picks one of three combo animations from a counter
 * reset in OnEnter. It waits for the swing to reach 70% of its animation, then damages the main
 * target plus every live opponent in a hidden fan. After the animation ends it reports completion
 * and rebounds the owner off the hit surface.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class HumanNormalBladeState : WeaponAttackState
{
	private static Logger _logger =	Logging.GetLogger("root.weapon-attack.blade");
	
	private const float ATTACK_RADIUS = 1.5f;
	
	private const float MIN_ATTACK_MULTIPLIER = 0.5f;
	private const float MAX_ATTACK_MULTIPLIER = 1f;
	
	private const float FORWARD_TURNING_REBOUND_SPEED = 16f;
	private const float BACKWARD_TURNING_REBOUND_SPEED = 12f;
	
	private const float KNOCK_BACK_REBOUND_DURATION = 0.8f;

	
	#region Fields

	
	/// <summary>
	/// Counts swings since OnEnter; its parity and multiples of three choose the combo stage.
	/// </summary>
	private int _attackCount;
	
	private ObjectCache<FanArea> _fanArea;
	
	#endregion


	#region Properties

	
	private FanArea FanArea { get { return _fanArea.Get(); } }

	
	#endregion


	#region WeaponAttackState methods

	public override void OnEnter()
	{
		base.OnEnter();

		_attackCount = 0;
	}

	protected override void Attack(StageObjectBase mainTarget, Vector3 hitNormal, System.Action completionHandler)
	{
		StartCoroutine(_Attack(mainTarget, hitNormal, completionHandler));
	}
	
	
	#endregion
	
	
	#region MonoBehaviour functions

	
	private void Awake()
	{
		// The factory builds a hidden fan around Owner with radius ATTACK_RADIUS and a 225-degree
		// central angle; the FanArea property reaches it through _fanArea.Get().
		_fanArea = new ObjectCache<FanArea>(() =>
		{
			var fanArea = AIUtil.CreateFanArea(Owner);
			fanArea.Radius = ATTACK_RADIUS;
			fanArea.CentralAngle = 225;
			fanArea.Hide();
			return fanArea;
		});
	}

	
	#endregion


	private IEnumerator _Attack(StageObjectBase mainTarget, Vector3 hitNormal, System.Action completionHandler)
	{
		// Without a main target the swing ends through FinishAttack, and completionHandler is not
		// called.
		if (!mainTarget)
		{
			Debug.LogError("BladeAttack's main target is null!", this);
			FinishAttack();
			yield break;
		}

		//速度の保存
		Vector3 moveDir = Owner.Move.MoveDir;
		// Flattened so the rebound reflection at the end stays in the horizontal plane.
		moveDir.y = 0;

		// The owner is stopped and frozen in place for the swing.
		Owner.StopRigidbody();
		Owner.FreezeRigidbody();

		//ターゲットに向かせる
		Vector3 mainTargetPosOnPlane = new Vector3(mainTarget.CacheTrans.position.x, 0, mainTarget.CacheTrans.position.z);
		Owner.CacheTrans.LookAt(mainTargetPosOnPlane);

		int animNameHash;
		float normalizedFinishTime;
		_attackCount++;
		
		// Even counts take stage 2 before the multiple-of-three test, so counts 1 to 9 give stages
		// 1,2,3,2,1,2,1,2,3; stage 3 comes only on odd multiples of three.
		if (_attackCount % 2 == 0)
		{
			//2段目
			Owner.CacheAnimator.SetInteger(AnimatorHashes.GetHash("AttackType"), 2);
			
			animNameHash = AnimatorHashes.GetHash("ATTACK2");
			normalizedFinishTime = 0.7f;
		}
		else if (_attackCount % 3 == 0)
		{
			//3段目
			Owner.CacheAnimator.SetInteger(AnimatorHashes.GetHash("AttackType"), 3);
			
			animNameHash = AnimatorHashes.GetHash("ATTACK3");
			normalizedFinishTime = 0.7f;
		}
		else
		{
			//1段目
			Owner.CacheAnimator.SetInteger(AnimatorHashes.GetHash("AttackType"), 1);

			animNameHash = AnimatorHashes.GetHash("ATTACK1");
			normalizedFinishTime = 0.7f;
		}
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("AttackWait"), true);
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("IsMoving"), true);
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), true);

		PlayAttackVoice();
		
		if (EffectPlayer)
		{
			EffectPlayer.GetLoopedEffect(WeaponAttackEffectID.WeaponTrail).Begin();
		}
		
		//アニメーション終了まで待つ
		yield return UnityUtils.WaitUntil(this,
			() =>
			{
				AnimatorStateInfo stateInfo = Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0);
				// The modulo takes the fraction of a looping state, e.g. 1.75 counts as 0.75, so
				// the check passes once the tagged state is 70% through a cycle.
				return stateInfo.tagHash == animNameHash
					&& (stateInfo.normalizedTime % 1f) >= normalizedFinishTime;
			});

		if (EffectPlayer)
		{
			EffectPlayer.GetLoopedEffect(WeaponAttackEffectID.WeaponTrail).End();
			EffectPlayer.PlayEffectOneShot(GetBladeAttackEffectID(WeaponSettings.WeaponLevel), Owner.CacheTrans.position);
		}
		
		// 武器によるコンボ加算量セット
		int lastComboCount = 0;
		// The count from before this swing's hits is kept so the hit-count effect can run from it
		// to the new total.
		if (ComboCounter)
		{
			lastComboCount = ComboCounter.ComboCount;
		}

		//ダメージ付与
		var attackTargets = new HashSet<StageObjectBase>(AIUtil
			.StageObjectsIntersectsWith(FanArea)
			.Existing()
			.Alive()
			.Where(obj => obj.gameObject.activeInHierarchy)
			.Where(obj => obj.PlayerType != Owner.PlayerType)
			.ToArray());

		// The HashSet keeps the main target from being hit twice and includes it even when it lies
		// outside the fan.
		attackTargets.Add(mainTarget);
		
		foreach (var target in attackTargets)
		{
			_logger.LogDebug("The character `{0}' attacks with a blade to `{1}'.", Owner, target);

			if (ComboCounter)
			{
				ComboCounter.AddComboCount(1);
			}

			// ターゲットの距離に応じて威力を調整
			float distance = StageObjectUtils.DistanceFromTarget(Owner, target);
			// Farther targets hit harder: at distance 0.75 the ratio is 0.75, so a slash power of
			// 100 deals 75; at 1.5 or beyond the ratio is 1.
			float powerRatio = Mathf.Lerp(MIN_ATTACK_MULTIPLIER, MAX_ATTACK_MULTIPLIER, Mathf.Clamp01(distance / ATTACK_RADIUS));
			var attackInfo = new AttackInfo
			{
				Attack = Mathf.RoundToInt(Owner.GetStats().AttackPowers[(int)AttackAttributes.Slash] * powerRatio),
				Direction = Owner.CacheTrans.forward,
				Attributes = AttackAttributes.Slash,
			};

			var subAttackInfo = CreateSubAttackInfoList();
			if (target is CharacterBase)
			{
				var character = (CharacterBase)target;

				var op = Owner.CreateDamageOperation(target, attackInfo, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE, 3, KNOCK_BACK_REBOUND_DURATION, subAttackInfo.ToArray());
				character.Operator.ExecuteOperations(op);
				PlayAttrEffect(subAttackInfo, character);
			}
			else if (target is StageGimmickBase)
			{
				var gimmick = (StageGimmickBase)target;

				long damageVal = gimmick.DamageWithAttack(Owner, System.Convert.ToInt32(attackInfo.Attack), true);
				var op = gimmick.CreateaDamageOperation(Owner, damageVal);
				gimmick.Operator.ExecuteOperations(op);
			}
		}
		
		//ブレードヒットエフェクトの再生
		if (EffectPlayer)
		{
			// Both effects play at the middle point of all hit targets' positions; the set holds
			// at least the main target.
			EffectPlayer.PlayEffectOneShot(WeaponAttackEffectID.BladeHit, GeometryUtils.GetMiddlePoint(attackTargets.Select(t => t.CacheTrans.position).ToArray()));
			EffectPlayer.PlayEffectOneShot(WeaponAttackEffectID.BladeHitMoji, GeometryUtils.GetMiddlePoint(attackTargets.Select(t => t.CacheTrans.position).ToArray()));
		}
		Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_AttackCut);


		if (ComboCounter)
		{
			GUIManager.GetMenu<Menu_FaceInGame>().HitCountEffect(lastComboCount, ComboCounter.ComboCount);
		}

		Owner.CameraController.SetTargets(attackTargets);

		yield return UnityUtils.WaitUntil(this, () =>
		{
			var stateInfo = Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0);
			// No modulo here, so this waits for normalizedTime to reach a full 1 in the tagged
			// state.
			return stateInfo.tagHash == animNameHash && stateInfo.normalizedTime >= 1f;
		});

		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), false);
		
		//アニメーションを終了させてから攻撃の終了通知を出す(次の行動がアイドル状態のままになることを防ぐため)
		completionHandler();

		//移動ベクトルと衝突面の法線から反射ベクトルを求める
		var reflectSpeedDir = Owner.CalculateReflectedDirection(moveDir, hitNormal, mainTarget);
		//Y値は0.0f前提
		reflectSpeedDir.y = 0.0f;

		// A reflected direction that points against the saved move direction counts as rebounding
		// backward and uses speed 12 instead of 16.
		var reboundsBackward = Vector3.Dot(moveDir, reflectSpeedDir) < 0f;
		var reboundSpeed = reboundsBackward ? BACKWARD_TURNING_REBOUND_SPEED : FORWARD_TURNING_REBOUND_SPEED;

		//通常キャラの進行方向の更新
		var syncOp = new SyncTransformOperation(Owner.CacheTrans);
		var reboundOp = new PlayerStartKnockBackReboundOperation()
		{
			NewDirection = reflectSpeedDir,
			NewSpeed = reboundSpeed,
			Duration = KNOCK_BACK_REBOUND_DURATION,
			ReboundsBackward = reboundsBackward,
		};
		// The transform sync and the rebound are passed in one call, sync first.
		Owner.Operator.ExecuteOperations(syncOp, reboundOp);
	}

	/// <summary>
	/// High maps to level 3, Middle to level 2, and any other level to level 1.
	/// </summary>
	private static WeaponAttackEffectID GetBladeAttackEffectID(WeaponLevel weaponLevel)
	{
		switch (weaponLevel)
		{
			case WeaponLevel.High:
				return WeaponAttackEffectID.BladeAttackLevel3;
			case WeaponLevel.Middle:
				return WeaponAttackEffectID.BladeAttackLevel2;
			default:
				return WeaponAttackEffectID.BladeAttackLevel1;
		}
	}
}
