/*
 * Tracks a player's skill gauge, skill duration and combo multiplier on top of the shared
 * character status, and saves and restores these with the battle state. Skill points rise through
 * AddSkillPoint and fall through ConsumeSkillPoint. ConvertSkillPointToTime turns them into a
 * countdown that TickSkillTime runs down, and each of these changes refreshes the in-game face
 * menu. Revive and Resurrection bring a dead player back, first moving them off any overlapping
 * stage object. Dump and Restore share the keys "combocount", "skill_point" and "active", which
 * must match on both sides.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[RestorableClass]
public class Logic_Player_Status : Logic_Character_Status, ITurnStartHandler, IRestorable, IRestorationHandler
{
	/// <summary>
	/// The gauge is clamped to 0..100 in AddSkillPoint, and NormalizedSkillTime uses this value as
	/// its full scale.
	/// </summary>
	public const int MAX_SKILL_POINT = 100;

	/// <summary>
	/// Equal to MAX_SKILL_POINT, so the sling skill needs a full gauge after rounding to the
	/// nearest whole point.
	/// </summary>
	public const int MIN_REQUIRE_SLINGSKILL_POINT = 100;

	/// <summary>
	/// Base rate before the RESERVE_RECOVERY_RATE buff is applied in ReserveRecoveryRate.
	/// </summary>
	private const float reserveRecoveryRate = 5.0f; // リザーブ ゲージ回復速度

	/// <summary>
	/// The m_ skill point.
	/// </summary>
	protected XorFloat m_SkillPoint;

	/// <summary>
	/// Skill points per unit of SkillTime: 100 points become 10 units.
	/// </summary>
	protected float m_SkillConvEfficiency = 0.1f;

	/// <summary>
	/// Applies the player-specific keys before passing the list to the base. A key missing from the
	/// list leaves its value unchanged. The skill point is read back as a float, matching the float
	/// that Dump writes from m_SkillPoint.value.
	/// </summary>
	public new void Restore(List<RestorationStruct> dict)
	{
		RestorationStruct restoration = dict.Find(c => c.key == "combocount");
		if(restoration != null)
		{
			Owner.ComboCounter.AddComboCount((int)restoration.obj);
		}
		restoration = dict.Find(c => c.key == "skill_point");
		if(restoration != null)
		{
			m_SkillPoint = new XorFloat((float)restoration.obj);
		}

		restoration = dict.Find( c => c.key == "active");
		if(restoration != null)
		{
			this.gameObject.SetActive((bool)restoration.obj);
		}

		base.Restore(dict);
	}

	/// <summary>
	/// Extends the base dump with the three keys that Restore looks up. "active" records
	/// activeInHierarchy, and Restore applies it again with SetActive.
	/// </summary>
	public new System.Collections.IDictionary Dump()
	{
		var dict = base.Dump();
		dict.Add("combocount", Owner.ComboCounter.ComboCount);
		dict.Add("active", this.gameObject.activeInHierarchy);
		dict.Add("skill_point", m_SkillPoint.value);
		return dict;
	}

	public void OnRestored()
	{
		// HP仮想ゲージ用計算
		base.OnRestored();
	}

	/// <summary>
	/// 仮想ゲージ回復速度
	/// </summary>
	public float ReserveRecoveryRate
	{
		// Example: a buff of 20 gives 5 × 1.2 = 6.
		get { return reserveRecoveryRate * (1f + Owner.Buff.GetBuffValue(BUFF_TYPE.RESERVE_RECOVERY_RATE) / 100f);}
	}

	public new Player Owner
	{
		get { return (Player)base.Owner; }
	}

	protected override bool DisableColliderIfCharacterDead
	{
		get { return false; }
	}

	public override void Init(CharacterParameter param)
	{
		base.Init(param);
		// Seeds the gauge from the owner's parameter after the base initialisation has run.
		m_SkillPoint = Owner.Parameter.SkillPoint;
	}

	/// <summary>
	/// Gets the skill point.
	/// </summary>
	/// <value>The skill point.</value>
	public int SkillPoint
	{
		// Rounded to the nearest whole point; a stored 37.6 reads as 38.
		get { return Mathf.RoundToInt(m_SkillPoint); }
	}

	/// <summary>
	/// スキルの持続時間
	/// </summary>
	public float SkillTime{get;private set;}

	/// <summary>
	/// 正規化されたスキルの持続時間
	/// </summary>
	/// <value>The normalized skill time.</value>
	public float NormalizedSkillTime
	{
		// Divides by the full-gauge duration, 100 × 0.1 = 10. A full conversion therefore reads 1,
		// and the halved multi-skill conversion starts at 0.5.
		get { return SkillTime / (MAX_SKILL_POINT * m_SkillConvEfficiency); }
	}

	/// <summary>
	/// Gets the normalized skill point.
	/// </summary>
	/// <value>The normalized skill point.</value>
	public float NormalizedSkillPoint
	{
		get { return m_SkillPoint / 100f; }
	}

	/// <summary>
	/// Gets the combo multiplier.
	/// </summary>
	/// <value>The combo multiplier.</value>
	public override float ComboMultiplier
	{
		get { return GetComboRate(); }
	}

	/// <summary>
	/// Adds the skill point.
	/// </summary>
	/// <param name="value">Value.</param>
	public void AddSkillPoint(float value)
	{
		// The buff scales the gain: 10 points with a buff of 50 add 15. A negative value lowers
		// the gauge, stopping at 0.
		value *= 1f + Owner.Buff.GetBuffValue(BUFF_TYPE.SKILL_GAUGE_UP) / 100f;
		var before = IsAvailableSlingSkill();
		m_SkillPoint += value;
		m_SkillPoint = Mathf.Clamp(m_SkillPoint, 0, MAX_SKILL_POINT);
		// NotifySkillPointMax is true only for the call that takes the gauge from below the sling
		// threshold to at least it. Any later call, even one that keeps the gauge full, clears it
		// again.
		if (before == false && IsAvailableSlingSkill())
		{
			NotifySkillPointMax = true;
		}
		else
		{
			NotifySkillPointMax = false;
		}

		UpdateSkillGauge();
	}

	/// <summary>
	/// 獲得したSkillPointをTimeに変換する
	/// </summary>
	public void ConvertSkillPointToTime()
	{
		// Uses the rounded SkillPoint: 100 points give 10, halved to 5 when the multi-skill button
		// flag is set. The skill points themselves are not consumed here.
		SkillTime = SkillPoint * m_SkillConvEfficiency;
		if (Owner.us_multiSkillButton)
		{
			SkillTime = SkillPoint * m_SkillConvEfficiency * 0.5f;
		}
	}

	/// <summary>
	/// 獲得したSkillPointをTimeに変換する
	/// </summary>
	public float GetConvertedSkillPointToTime()
	{
		// Same conversion, but without the multi-skill halving and without storing the result in
		// SkillTime.
		return SkillPoint * m_SkillConvEfficiency;
	}

	/// <summary>
	/// 時間計算
	/// </summary>
	public void TickSkillTime()
	{
		// Setting zero here stops SkillTime going negative when a frame's deltaTime is larger than
		// the time left.
		if(SkillTime <= Time.deltaTime)
		{
			SkillTime = 0f;
		}
		else
		{
			SkillTime -= Time.deltaTime;
		}
		UpdateSkillGauge();
	}

	public bool NotifySkillPointMax { get; set; }

	public bool powerImpliedState { get; set; }

	/// <summary>
	/// Consume the specified value of SkillPoint.
	/// </summary>
	/// <param name="value">Value.</param>
	/// <param name="force">If set to <c>true</c> force.</param>
	public bool ConsumeSkillPoint(float value, bool force = false)
	{
		// IsSkillPointConsumable runs first even when force is true, so a forced consumption with
		// too few points still logs its warning. Consuming more than is stored leaves the gauge at
		// 0.
		if (IsSkillPointConsumable(value) || force)
		{
			m_SkillPoint -= value;

			if(m_SkillPoint < 0)
			{
				// ないときはゼロにする
				m_SkillPoint = 0;
			}
			
			UpdateSkillGauge();

			return true;
		}

		return false;
	}

	/// <summary>
	/// 消費して大丈夫か
	/// </summary>
	/// <returns><c>true</c>, if skill point consumable was ised, <c>false</c> otherwise.</returns>
	/// <param name="value">Value.</param>
	public bool IsSkillPointConsumable(float value)
	{
		// The comparison uses the rounded gauge, so 29.6 points allow a cost of 30.
		// ConsumeSkillPoint then floors the resulting -0.4 at 0.
		if (Mathf.RoundToInt(m_SkillPoint.value) >= value)
		{
			return true;
		}
		else
		{
			Debug.LogWarning("Not Enough SkillPoints");
			return false;
		}
	}

	/// <summary>
	/// Determines whether this instance is available sling skill.
	/// </summary>
	/// <returns><c>true</c> if this instance is available sling skill; otherwise, <c>false</c>.</returns>
	public bool IsAvailableSlingSkill()
	{
		if (Mathf.RoundToInt(m_SkillPoint.value) >= MIN_REQUIRE_SLINGSKILL_POINT)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Gets the combo rate.
	/// </summary>
	float GetComboRate()
	{
		var counter = Owner.ComponentCache.GetComponent<ComboCounter>(false);

		// Without a ComboCounter the multiplier is 0. Example: a base rate of 0.2 with a
		// COMBO_RATE buff of 50 gives 0.2 × 1.5 = 0.3, so the multiplier is 1.3.
		if (counter)
		{
			float rate = Owner.Parameter.GetComboRate(counter.ComboCount);
			rate *= (100f + Owner.Buff.GetBuffValue(BUFF_TYPE.COMBO_RATE)) / 100f;
			return 1.0f + rate;
		}
		return 0.0f;
	}

	protected override void Die(bool die_by_savedata = false)
	{
		base.Die(die_by_savedata);

		// Deaths applied while loading save data skip the death count and the dead-player list, so
		// restoring does not record them a second time.
		if(!die_by_savedata)
		{
			Logging.GetLogger("root.player").LogDebug("The player `{0}' dead.", this);
			Singleton<BattleManager>.I.achievementParams.DieNum++;

			if(Owner.gameObject.activeSelf)
			{
				// 死亡通知
				Singleton<BattleManager>.I.CurrentDiePlayerList.Add(Owner);
			}
		}
	}

	void UpdateSkillGauge()
	{
		var menu = GUIManager.GetMenu<Menu_FaceInGame>(false);
		menu.UpdateUI();
	}

	protected override void OnEatenBy(CharacterBase character)
	{
		// Unity's object check also fails for a destroyed character, so the count rises only for a
		// live eater.
		if(character)
		{
			Singleton<BattleManager>.I.achievementParams.EatenNum++;
		}
	}

	public void Revive(bool reviveToField)
	{
		// Relocates only when the player's sphere overlaps a stage object other than itself.
		// Placeable grid points are ordered by squared distance, which sorts the same as true
		// distance without square roots. If there are no points, FirstOrDefault yields
		// Vector3.zero.
		if (StageObjectUtils.StageObjectsIntersectsWith(Owner.GetSphere()).Where(obj => obj != Owner).Any())
		{
			var points = AIUtil.GridPointsSpherePlacable(Singleton<Stage>.I, 1f, Owner.Radius)
				.Select(point => new
				{
					point,
					sqrDistance = (point - Owner.CacheTrans.position).sqrMagnitude
				})
				.OrderBy(a => a.sqrDistance)
				.Select(a => a.point);
			
			Owner.CacheTrans.position = points.FirstOrDefault();
		}

		// Unlike Resurrection, HP is set straight to MaxHP and the gauge is refilled.
		// AddSkillPoint(100) is clamped to the maximum and raises NotifySkillPointMax if the gauge
		// was not already full.
		Owner.Status.HP = Owner.Status.MaxHP;
		Owner.Status.IsDie = false;
		Owner.Status.AddSkillPoint(100f);
		Owner.UI.HpRing.SetHPImmediate(1f);
		Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Dead"), false);

		// With reviveToField false the player is revived but left inactive, and the recovery
		// effect is skipped.
		gameObject.SetActive(reviveToField);
		if(reviveToField)
		{
			Owner.Effect.ContinueRecovery();
		}

		Owner.UI.SetAttackBaseEffect(false);
		Owner.CacheCollider.enabled = true;
	}

	/// <summary>
	/// ゾンビ化コンボ、または成長させるコンボに組み込まれて復活する
	/// </summary>
	public void Resurrection(bool reviveToField, float reviveRate = 1f)
	{
		// The collider is enabled here at the start, whereas Revive enables it last.
		Owner.CacheCollider.enabled = true;
		if (StageObjectUtils.StageObjectsIntersectsWith(Owner.GetSphere()).Where(obj => obj != Owner).Any())
		{
			// エサコンボ中の場所に戻ると食われるから
			var points = AIUtil.GridPointsSpherePlacable(Singleton<Stage>.I, 1f, Owner.Radius)
				.Select(point => new
				{ // 自分への距離
					point,
					sqrDistance = (point - Owner.CacheTrans.position).sqrMagnitude
				})
				.OrderBy(a => a.sqrDistance)
					.Select(a => a.point);

			Owner.CacheTrans.position = points.FirstOrDefault();
		}

		// HP is restored through a recover operation instead of being set directly: MaxHP 500 with
		// reviveRate 0.3 heals 150. No skill points are added.
		Owner.Status.ApplyHP();
		Owner.Status.IsDie = false;
		var recoverOperation = Owner.CreateRecoverOperation(Mathf.RoundToInt(Owner.Status.MaxHP * reviveRate));
		Owner.Operator.ExecuteOperations(recoverOperation);

		gameObject.SetActive(reviveToField);
		if(reviveToField)
		{
			Owner.Effect.Resurrection(Owner);
		}

		Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Dead"), false);
		Owner.UI.SetAttackBaseEffect(false);
	}

	public void OnTurnStart()
	{
		// Tutorial prompts are queued only outside co-op and outside the first battle, and the
		// same condition guards the low-HP help below.
		if(
			!DataTransferManager.I.CoopMode &&
			!DataTransferManager.I.IsFirstBattle)
		{
			TutorialManager.I.EnqueueEnabledTargetPointTutorials(
				BattleManager.I.CurrentPhaseId,
				BattleManager.I.CurrentPhaseData.ExtraCount,
				BattleTutorialPoint.PlayerTurn
			);
		}

		// Players above half of MaxHP get no low-HP help; with MaxHP 400, HP 200 still triggers
		// it.
		if (HP > MaxHP / 2)
		{
			return;
		}

		if(
			!DataTransferManager.I.CoopMode &&
			!DataTransferManager.I.IsFirstBattle)
		{
			TutorialManager.I.SetHelp(TutorialHelpPriority.LackOfHP);
		}
	}
}
