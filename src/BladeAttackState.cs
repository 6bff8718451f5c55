/*
 * Runs a blade weapon's attacks as animation-timed coroutines. Each attack turns the owner toward
 * the main target on the horizontal plane, freezes its rigidbody and steps _attackCount through
 * seven attack kinds, then runs the matching routine. Each routine waits for points in the
 * animator clip through WaitMotion, collects living, active objects of another PlayerType inside a
 * fan or sphere around the owner, and applies Damage, scaled by multipliers from the static rate
 * model. When the routine ends, the animator speed and flags are restored, collision detection is
 * re-enabled and a knock-back rebound is sent to the owner's operator.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class BladeAttackState : WeaponAttackState
{
	/// <summary>
	/// Radius and central angle of the fan used by FirstAttack, SlashAttack and ComboAttack.
	/// </summary>
	const float ATTACK_RADIUS = 1.5f;
	const float FANAREA_ANGLE = 185;
	/// <summary>
	/// Wider and longer fan, used only by GreatSlashAttack.
	/// </summary>
	const float LARGE_ATTACK_RADIUS = 2.5f;
	const float LARGE_FANAREA_ANGLE = 285f;
	/// <summary>
	/// Rebound speed when the reflected direction still points forward; the backward value below
	/// applies when it turns back against the previous movement.
	/// </summary>
	const float FORWARD_TURNING_REBOUND_SPEED = 16;
	const float BACKWARD_TURNING_REBOUND_SPEED = 12;
	/// <summary>
	/// Also used in Damage as the damage duration for hits that knock back.
	/// </summary>
	const float KNOCK_BACK_REBOUND_DURATION = 0.8f;
	/// <summary>
	/// _attackCount wraps modulo this value, so it stays in the range 0 to 6, one value per case of
	/// the switch in _Attack.
	/// </summary>
	const int MAX_ATTACK_KIND_NUM = 7;
	
	/// <summary>
	/// Animator speed while an attack motion plays; _Attack resets it to 1 afterwards.
	/// </summary>
	public float ATTACK_MOTION_SPEED = 1.4f;
	/// <summary>
	/// Kind of the attack last started; reset on entering the state.
	/// </summary>
	int _attackCount;
	
	
	/// <summary>
	/// Static, so every BladeAttackState shares one set of damage multipliers.
	/// </summary>
	static BladeAttackRateModel bladeAttackRate = new BladeAttackRateModel();
	/// <summary>
	/// Write-only; a null value is logged and ignored, so the previous model stays in use.
	/// </summary>
	public static BladeAttackRateModel BladeAttackRate {
		set {
			if (value == null) {
				Debug.Log("BladeAttackRateModel is null");
				return;
			}
			bladeAttackRate = value;
		}
	}
	
	ObjectCache<FanArea> _fanArea;
	FanArea FanArea { get { return _fanArea.Get(); } }
	ObjectCache<FanArea> largeFanArea;
	FanArea LargeFanArea { get { return largeFanArea.Get(); } }
	
	public override void OnEnter ()
	{
		// ステートがEnterされたときに実行する処理
		base.OnEnter();

		// The count is incremented before the kind is chosen, so the first attack after entering
		// is kind 1, FirstAttack.
		_attackCount = 0;
	}
	
	protected override void Attack(StageObjectBase mainTarget, Vector3 hitNormal, Action activateCollisionDetection)
	{
		// Returns at once; the whole attack sequence runs as a coroutine on this component.
		StartCoroutine(_Attack(mainTarget, hitNormal, activateCollisionDetection));
	}
	
	void Awake()
	{
		// Each factory builds a hidden fan around the Owner with the radius and angle from the
		// constants; Awake therefore has to run before any attack routine reads FanArea or
		// LargeFanArea.
		_fanArea = new ObjectCache<FanArea>(() => {
			var area = AIUtil.CreateFanArea(Owner, false );
			area.Radius = ATTACK_RADIUS;
			area.CentralAngle = FANAREA_ANGLE;
			area.Hide();
			return area;
		});
		largeFanArea = new ObjectCache<FanArea>(() => {
			var area = AIUtil.CreateFanArea(Owner, false);
			area.Radius = LARGE_ATTACK_RADIUS;
			area.CentralAngle = LARGE_FANAREA_ANGLE;
			area.Hide();
			return area;
		});
	}
	
	IEnumerator _Attack(StageObjectBase mainTarget, Vector3 hitNormal, Action activateCollisionDetection)
	{
		// Unity's bool check is false for a null or destroyed object; the attack then ends through
		// FinishAttack with no animation.
		if (!mainTarget) {
			Debug.LogError("BladeAttack's main target is null!", this);
			FinishAttack();
			yield break;
		}
		
		// 現在の移動方向を保存しておく
		var forward = Owner.Move.MoveDir;
		
		// プレイヤーを攻撃する方向へ向かせ、攻撃と同時に移動を停止させる
		Owner.StopRigidbody();
		// Stopping and freezing keeps the owner in place while the motion plays.
		Owner.FreezeRigidbody();
		
		// The target's height is replaced with the owner's before LookAt, which keeps the turn to
		// the horizontal plane.
		var target_pos_xz = new Vector3( mainTarget.CacheTrans.position.x, Owner.CacheTrans.position.y, mainTarget.CacheTrans.position.z );
		Owner.CacheTrans.LookAt(target_pos_xz);
		
		// アニメーション
		_attackCount++;
		// Kinds cycle 1, 2, 3, 4, 5, 6, 0, 1 and so on; after GroundSmashAttack (6) the next
		// attack is ComboAttack (0).
		_attackCount %= MAX_ATTACK_KIND_NUM;
		// AttackType gets the same number that selects the routine below, so the clip and the hit
		// timing match.
		Owner.CacheAnimator.SetInteger(AnimatorHashes.GetHash("AttackType"), _attackCount);
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("AttackWait"), true);
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("IsMoving"), true);
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), true);

		PlayAttackVoice();
		// A faster animator reaches the WaitMotion thresholds sooner in real time, which shortens
		// every routine.
		Owner.CacheAnimator.speed = ATTACK_MOTION_SPEED;
		NotifyAttackMotionStart();

		switch (_attackCount) {
		case 0:
			yield return StartCoroutine(ComboAttack());
			break;
		case 1:
			yield return StartCoroutine(FirstAttack());
			break;
		case 2:
			yield return StartCoroutine(SlashAttack());
			break;
		case 3:
			yield return StartCoroutine(HammerAttack());
			break;
		case 4:
			yield return StartCoroutine(GreatSlashAttack());
			break;
		case 5:
			yield return StartCoroutine(UpperAndSmashAttack());
			break;
		case 6:
			yield return StartCoroutine(GroundSmashAttack());
			break;
		default:
			yield return StartCoroutine(FirstAttack());
			break;
		}
		
		Owner.CacheAnimator.speed = 1f;
		NotifyAttackMotionEnd();
		
		// Collision detection is re-enabled only after the chosen routine has finished.
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), false);

		// 後始末的な
		activateCollisionDetection();

		// 加速解除
		var dir = Owner.CalculateReflectedDirection(forward, hitNormal, mainTarget);
		// A negative dot product means the rebound points against the stored move direction; for
		// example, forward (0,0,1) and dir (0,0,-1) give -1, so the slower backward speed of 12
		// applies instead of 16.
		var reboundsBackward = Vector3.Dot(forward, dir) < 0;
		var speed = (!reboundsBackward ? FORWARD_TURNING_REBOUND_SPEED : BACKWARD_TURNING_REBOUND_SPEED);
		// プレイヤーから次のState呼んじゃダメ！
		var sync = new SyncTransformOperation(Owner.CacheTrans);
		var knockBackRebound = new PlayerStartKnockBackReboundOperation { NewDirection = dir, NewSpeed = speed, Duration = KNOCK_BACK_REBOUND_DURATION, ReboundsBackward = reboundsBackward };
		// Both operations are passed to the owner's operator in a single call, transform sync
		// first.
		Owner.Operator.ExecuteOperations(sync, knockBackRebound);
	}
	
	/// <summary>
	/// Attack value is the first AttackPowers entry times the multiplier; for example, 100 with a
	/// multiplier of 1.5 gives 150. The combo count rises by one per target, and the count taken
	/// before the loop lets the HUD show the change from the old to the new count.
	/// </summary>
	void Damage(StageObjectBase[] targets, float attackMultiplier = 1, bool knockback = true)
	{
		var attack = Owner.GetStats().AttackPowers[0] * attackMultiplier;
		var direction = Owner.CacheTrans.forward;

		int prevCombo = 0;
		if (ComboCounter) {
			prevCombo = ComboCounter.ComboCount;
		}

		foreach (var target in targets) {
			if (ComboCounter) {
				ComboCounter.AddComboCount(1);
			}
			// ダメージ判定
			var attackInfo = new AttackInfo{ Attack = attack, Direction = direction, Attributes = AttackAttributes.Slash };

			// A new sub-attack list is built for each target; for characters it feeds the damage
			// operation and then the attribute effect.
			var subAttackInfoList = CreateSubAttackInfoList(1f);
			float testPower = 3;
			float damageDuration = KNOCK_BACK_REBOUND_DURATION;
			// Without knockback the hit has zero test power and zero duration, so ComboAttack can
			// move targets itself with tweens.
			if (!knockback) {
				testPower = 0;
				damageDuration = 0;
			}

			if (target is CharacterBase) {
				var opponent = (CharacterBase)target;
				var damage = Owner.CreateDamageOperation(target, attackInfo,
				                                         DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE, testPower, damageDuration, subAttackInfoList.ToArray());
				opponent.Operator.ExecuteOperations(damage);

				// エフェクト再生
				PlayAttrEffect(subAttackInfoList, opponent);
			} else if (target is StageGimmickBase) {
				var gimmick = (StageGimmickBase)target;
				// Convert.ToInt32 rounds to the nearest integer, with halves going to the even
				// value, so 150.5 becomes 150.
				var damageValue = gimmick.DamageWithAttack (Owner, Convert.ToInt32(attackInfo.Attack), true);
				var op = gimmick.CreateaDamageOperation (Owner, damageValue);
				gimmick.Operator.ExecuteOperations (op);
			}
		}
		// Every target is passed to the camera, including objects that are neither characters nor
		// gimmicks.
		Owner.CameraController.SetTargets(targets);
		if (ComboCounter) {
			GUIManager.GetMenu<Menu_FaceInGame>(false).HitCountEffect(prevCombo, ComboCounter.ComboCount);
		}
	}
	
	IEnumerator FirstAttack()
	{
		string MOTION_TAG = "FIRSTATTACK";
		// With forLoop set, only the fractional part of normalized time counts, so the wait ends
		// once 70% of the current loop of a FIRSTATTACK-tagged state has played.
		yield return StartCoroutine(WaitMotion(MOTION_TAG, 0.7f, true));
		
		// The looped trail comes from GetBladeAttackEffectID and depends on the weapon level.
		PlayEffect(GetBladeAttackEffectID(WeaponSettings.WeaponLevel), Owner.CacheTrans.position,
		           WeaponAttackEffectID.WeaponTrail);
		// Only objects that exist, are alive, are active in the hierarchy and belong to another
		// PlayerType are hit.
		var targets = FanArea.StageObjectsIntersectsWith()
			.Existing()
				.Alive()
				.Where(obj => obj.gameObject.activeInHierarchy && obj.PlayerType != Owner.PlayerType)
				.ToArray();

		// Uses the default multiplier of 1 and knocks back.
		Damage(targets);
		
		var effectPos = GeometryUtils.GetMiddlePoint(targets.Select(t => t.CacheTrans.position).ToArray());
		//エフェクトの再生
		PlayEffect(WeaponAttackEffectID.BladeHit1st_1,		effectPos);
		PlayEffect(WeaponAttackEffectID.BladeHitMoji1st_1,	effectPos);
		Sounds.I.PlayBattleSE(Sounds.I.BattleSE.Player_AttackCut);
		yield return StartCoroutine(WaitMotion(MOTION_TAG, 1f));
	}
	
	IEnumerator SlashAttack()
	{
		string MOTION_TAG = "SLASH";
		yield return StartCoroutine(WaitMotion(MOTION_TAG, 0.35f, true));
		
		var targets = FanArea.StageObjectsIntersectsWith()
			.Existing()
				.Alive()
				.Where(obj => obj.gameObject.activeInHierarchy && obj.PlayerType != Owner.PlayerType)
				.ToArray();

		// The target array gathered once is reused for both slashes, so objects that enter the fan
		// between them are not hit, and effectPos is not recomputed.
		Damage(targets, bladeAttackRate.firstSlash);

		var effectPos = GeometryUtils.GetMiddlePoint(targets.Select(t => t.CacheTrans.position).ToArray());
		//エフェクトの再生
		PlayEffect(WeaponAttackEffectID.BladeHit2nd_1,		effectPos);
		PlayEffect(WeaponAttackEffectID.BladeHitMoji2nd_1,	effectPos);
		Sounds.I.PlayBattleSE(Sounds.I.BattleSE.Player_AttackFirstSlash);
		yield return StartCoroutine(WaitMotion(MOTION_TAG, 0.58f, true));
		
		Damage(targets, bladeAttackRate.secondSlash);
		//エフェクトの再生
		PlayEffect(WeaponAttackEffectID.BladeHit2nd_2,		effectPos);
		PlayEffect(WeaponAttackEffectID.BladeHitMoji2nd_2,	effectPos);
		Sounds.I.PlayBattleSE(Sounds.I.BattleSE.Player_AttackSecondSlash);
		yield return StartCoroutine(WaitMotion(MOTION_TAG, 1f));
	}
	
	IEnumerator HammerAttack()
	{
		string MOTION_TAG = "HAMMER";
		yield return StartCoroutine(WaitMotion(MOTION_TAG, 0.33f, true));
		
		// A sphere of radius 2 centred on the owner hits all around it, not only in front as the
		// fan does.
		var sphere = new Sphere{ center = Owner.CacheTrans.position, radius = 2 };
		var targets = StageObjectUtils.StageObjectsIntersectsWith(sphere)
			.Existing()
				.Alive()
				.Where(obj => obj.gameObject.activeInHierarchy && obj.PlayerType != Owner.PlayerType)
				.ToArray();

		Damage(targets, bladeAttackRate.hammer);
		
		var effectPos = GeometryUtils.GetMiddlePoint(targets.Select(t => t.CacheTrans.position).ToArray());
		//エフェクトの再生
		PlayEffect(WeaponAttackEffectID.BladeHit3rd_1,		effectPos);
		PlayEffect(WeaponAttackEffectID.BladeHitMoji3rd_1,	effectPos);
		Sounds.I.PlayBattleSE(Sounds.I.BattleSE.Player_AttackBladeHummer);
		yield return StartCoroutine(WaitMotion(MOTION_TAG, 1f));
	}
	
	IEnumerator GreatSlashAttack()
	{
		string MOTION_TAG = "GREATSLASH";
		yield return StartCoroutine(WaitMotion(MOTION_TAG, 0.4f, true));
		
		var targets = LargeFanArea.StageObjectsIntersectsWith()
			.Existing()
				.Alive()
				.Where(obj => obj.gameObject.activeInHierarchy && obj.PlayerType != Owner.PlayerType)
				.ToArray();

		// Effects and sound play here, before the damage at 70% of the motion.
		var effectPos = GeometryUtils.GetMiddlePoint(targets.Select(t => t.CacheTrans.position).ToArray());
		//エフェクトの再生
		PlayEffect(WeaponAttackEffectID.BladeHit4th_1,		effectPos);
		PlayEffect(WeaponAttackEffectID.BladeHitMoji4th_1,	effectPos);
		Sounds.I.PlayBattleSE(Sounds.I.BattleSE.Player_AttackGreatSlash);

		yield return StartCoroutine(WaitMotion(MOTION_TAG, 0.7f, true));
		
		Damage(targets, bladeAttackRate.greatSlash);
		
		yield return StartCoroutine(WaitMotion(MOTION_TAG, 1f));
	}
	
	IEnumerator UpperAndSmashAttack()
	{
		string MOTION_TAG = "UPPERANDSMASH";
		yield return StartCoroutine(WaitMotion(MOTION_TAG, 0.18f, true));
		
		// Radius 1 is the smallest area of all the attacks.
		var sphere = new Sphere{ center = Owner.CacheTrans.position, radius = 1 };
		var targets = StageObjectUtils.StageObjectsIntersectsWith(sphere)
			.Existing()
				.Alive()
				.Where(obj => obj.gameObject.activeInHierarchy && obj.PlayerType != Owner.PlayerType)
				.ToArray();

		Damage(targets, bladeAttackRate.upperAndSmashFirst);

		var effectPos = GeometryUtils.GetMiddlePoint(targets.Select(t => t.CacheTrans.position).ToArray());
		//エフェクトの再生
		PlayEffect(WeaponAttackEffectID.BladeHit5th_1,		effectPos);
		PlayEffect(WeaponAttackEffectID.BladeHitMoji5th_1,	effectPos);
		Sounds.I.PlayBattleSE(Sounds.I.BattleSE.Player_AttackUpperAndSmashFirst);
		yield return StartCoroutine(WaitMotion(MOTION_TAG, 0.5f, true));
		
		Damage(targets, bladeAttackRate.upperAndSmashSecond);
		// The middle point is recomputed because the first hit may have moved the targets.
		effectPos = GeometryUtils.GetMiddlePoint(targets.Select(t => t.CacheTrans.position).ToArray());
		//エフェクトの再生
		PlayEffect(WeaponAttackEffectID.BladeHit5th_2,		effectPos);
		PlayEffect(WeaponAttackEffectID.BladeHitMoji5th_2,	effectPos);
		Sounds.I.PlayBattleSE(Sounds.I.BattleSE.Player_AttackUpperAndSmashSecond);
		yield return StartCoroutine(WaitMotion(MOTION_TAG, 1f));
	}
	
	IEnumerator GroundSmashAttack()
	{
		string MOTION_TAG = "GROUNDSMASH";
		yield return StartCoroutine(WaitMotion(MOTION_TAG, 0.4f, true));
		var sphere = new Sphere{ center = Owner.CacheTrans.position, radius = 2.4f };
		var targets = StageObjectUtils.StageObjectsIntersectsWith(sphere)
			.Existing()
				.Alive()
				.Where(obj => obj.gameObject.activeInHierarchy && obj.PlayerType != Owner.PlayerType)
				.ToArray();

		// Effects play at the owner's position, whatever the targets are.
		var effectPos = Owner.CacheTrans.position;
		PlayEffect(WeaponAttackEffectID.BladeHit6th_1,		effectPos);
		PlayEffect(WeaponAttackEffectID.BladeHitMoji6th_1,	effectPos);
		Sounds.I.PlayBattleSE(Sounds.I.BattleSE.Player_AttackGroundSmash);
		yield return StartCoroutine(WaitMotion(MOTION_TAG, 0.6f, true));
		
		// Damage lands only at 60% of the motion, using the targets collected before the effects.
		Damage(targets, bladeAttackRate.groundSmash);
		yield return StartCoroutine(WaitMotion(MOTION_TAG, 1f));
	}
	
	IEnumerator ComboAttack()
	{
		string UPPER_MOTION_TAG = "GREATUPPER";
		string COMBO_MOTION_TAG = "COMBO";
		// The lifting hit waits on GREATUPPER-tagged states; the later hits wait on COMBO-tagged
		// states.
		yield return StartCoroutine(WaitMotion(UPPER_MOTION_TAG, 0.1f, true));
		
		var targets = FanArea.StageObjectsIntersectsWith()
			.Existing()
				.Alive()
				.Where(obj => obj.gameObject.activeInHierarchy && obj.PlayerType != Owner.PlayerType)
				.ToArray();

		// Every hit of this combo is dealt without knockback.
		Damage(targets, bladeAttackRate.greatUpper, false);
		

		//エフェクトの再生
		if( EffectPlayer )
		{
			// EffectPlayer is called directly here, under the same null check that PlayEffect
			// makes.
			EffectPlayer.PlayEffectOneShot(WeaponAttackEffectID.BladeHit7th_1, GeometryUtils.GetMiddlePoint(targets.Select(t => t.CacheTrans.position).ToArray()));
			EffectPlayer.PlayEffectOneShot(WeaponAttackEffectID.BladeHitMoji7th_1, GeometryUtils.GetMiddlePoint(targets.Select(t => t.CacheTrans.position).ToArray()));
		}
		Sounds.I.PlayBattleSE(Sounds.I.BattleSE.Player_AttackGreatUpper);
		// A higher combo shortens the lift and the drop; a combo of 20 gives a ratio of 3, so the
		// tweens take 0.2 s and 0.1 s.
		var speedRatio = US_ComboSpeedRatio();
		float firstTweenTime = (0.6f / speedRatio);
		float secondTweenTime = (0.3f / speedRatio);
		// The targets rise 5 units, then drop 3 after a delay equal to the rise time, which leaves
		// them 2 units higher.
		var firstTween = iTween.Hash("y", 5, "time", firstTweenTime, "easetype", iTween.EaseType.easeInOutQuad);
		var secondTween = iTween.Hash("y", -3, "time", secondTweenTime, "delay", firstTweenTime, "easetype", iTween.EaseType.easeInQuad);

		foreach (var target in targets) {
			iTween.MoveAdd(target.gameObject, firstTween);
			iTween.MoveAdd(target.gameObject, secondTween);
		}
		
		yield return StartCoroutine(WaitMotion(COMBO_MOTION_TAG, 0.34f, true));
		Damage(targets, bladeAttackRate.comboFirst, false);

		var effectPos = GeometryUtils.GetMiddlePoint(targets.Select(t => t.CacheTrans.position).ToArray());
		//エフェクトの再生
		PlayEffect(WeaponAttackEffectID.BladeHit7th_2,		effectPos);
		PlayEffect(WeaponAttackEffectID.BladeHitMoji7th_2,	effectPos);
		Sounds.I.PlayBattleSE(Sounds.I.BattleSE.Player_AttackComboFirst);
		yield return StartCoroutine(WaitMotion(COMBO_MOTION_TAG, 0.455f, true));
		
		Damage(targets, bladeAttackRate.comboSecond, false);
		effectPos = GeometryUtils.GetMiddlePoint(targets.Select(t => t.CacheTrans.position).ToArray());
		//エフェクトの再生
		PlayEffect(WeaponAttackEffectID.BladeHit7th_3,		effectPos);
		PlayEffect(WeaponAttackEffectID.BladeHitMoji7th_3,	effectPos);
		Sounds.I.PlayBattleSE(Sounds.I.BattleSE.Player_AttackComboSecond);
		yield return StartCoroutine(WaitMotion(COMBO_MOTION_TAG, 0.69f, true));
		
		Damage(targets, bladeAttackRate.comboFinish, false);
		effectPos = GeometryUtils.GetMiddlePoint(targets.Select(t => t.CacheTrans.position).ToArray());

		//エフェクトの再生
		PlayEffect(WeaponAttackEffectID.BladeHit7th_4,		effectPos);
		PlayEffect(WeaponAttackEffectID.BladeHitMoji7th_4,	effectPos);
		Sounds.I.PlayBattleSE(Sounds.I.BattleSE.Player_AttackComboFinish);
		
		// Dropping 2 more brings the targets back to their starting height, since +5 -3 -2 is 0.
		var finalTween = iTween.Hash("y", -2, "time", secondTweenTime, "oncomplete", "OnBladeComboAttacked");
		foreach (var target in targets) {
		
			// The component is added before the tween starts, so it is already on the target when
			// iTween sends the oncomplete message.
			target.gameObject.AddComponent<BladeComboAttackEnd>();
			iTween.MoveAdd(target.gameObject, finalTween);
		}
		
		yield return StartCoroutine(WaitMotion(COMBO_MOTION_TAG, 1f));
	}
	
	/// <summary>
	/// Ratio is combo count × 0.1 + 1, capped at 10, which is reached at a combo of 90. The owner
	/// must be a Player with a ComboCounter.
	/// </summary>
	float US_ComboSpeedRatio()
	{
		float levelMagni = 0.1f;
		float maxSpeedRatio = 10;
		Player lPlayer = Owner as Player;
		float lComboNum = lPlayer.ComboCounter.ComboCount;
		float lComboSub = (float)lComboNum * levelMagni + 1;
		return Mathf.Min(lComboSub, maxSpeedRatio);
	}
	
	/// <summary>
	/// Polls animator layer 0 until its current state has the given tag and its normalized time has
	/// reached the threshold. With forLoop, a time of 2.4 counts as 0.4; without it, a threshold of
	/// 1 waits until the first pass of the clip is complete.
	/// </summary>
	IEnumerator WaitMotion(string tagHash, float normalizedTime, bool forLoop = false)
	{
		int attackStateTagHash = AnimatorHashes.GetHash(tagHash);
		yield return UnityUtils.WaitUntil(this, () => {
			var state = Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0);
			var time = state.normalizedTime;
			
			if (forLoop) {
				time %= 1;
			}
			
			return state.tagHash == attackStateTagHash && time >= normalizedTime;
		});
	}
	
	/// <summary>
	/// Does nothing without an EffectPlayer, and an ID of None skips that effect. The looped effect
	/// is only fetched through GetLoopedEffect, and its return value is not used.
	/// </summary>
	void PlayEffect(WeaponAttackEffectID oneShotEffectId, Vector3 oneShotEffectPos, WeaponAttackEffectID loopEffectId = WeaponAttackEffectID.None)
	{
		if (!EffectPlayer) {
			return;
		}
		if (oneShotEffectId != WeaponAttackEffectID.None) {
			EffectPlayer.PlayEffectOneShot(oneShotEffectId, oneShotEffectPos);
		}
		if (loopEffectId != WeaponAttackEffectID.None) {
			EffectPlayer.GetLoopedEffect(loopEffectId);
		}
	}
	
	/// <summary>
	/// High maps to level 3, Middle to level 2, and any other level to level 1.
	/// </summary>
	static WeaponAttackEffectID GetBladeAttackEffectID(WeaponLevel weaponLevel)
	{
		switch (weaponLevel) {
		case WeaponLevel.High:		return WeaponAttackEffectID.BladeAttackLevel3;
		case WeaponLevel.Middle:	return WeaponAttackEffectID.BladeAttackLevel2;
		default:					return WeaponAttackEffectID.BladeAttackLevel1;
		}
	}
}
