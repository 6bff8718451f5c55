using UnityEngine;

/// <summary>
/// スタン状態を管理するステータス。
/// </summary>
[RestorableClass]
public class StunStatus : BadStatusBase, ITurnStartHandler, ICharacterDeathHandler, IRestorationHandler {

	// 所有者のキャラクター。
	CharacterBase _owner;

	/// <summary>スタン状態の残りターン数を表す。
	/// </summary>
	[RestoreField("stun_turn_count")]
	protected int _stunTurnCount;

	/// <summary>スタン状態の種類を表す。</summary>
	[RestoreField("stun_type")]
	protected STUN_TYPE _stunType;

	/// <summary>スタン時のダメージ倍率を表す。</summary>
	[RestoreField("stun_damage_rate")]
	protected float _stunDamageRate;
	//-------------------------------------------------------------------------------------------------

	/// <summary>スタンに対して免疫状態であることを表す。</summary>
	bool _immuneToStun;

	/// <summary>
	/// Restored fields do not pass through the property setters, so the effect and the animator
	/// pause are applied again here.
	/// </summary>
	public void OnRestored () {

		this.UpdateEffect();
		this.Setup();
	}
	
	/// <summary>Set property that sturn turn counter of the character.</summary>
	/// <returns>An integer value of the stun turn counter.</returns>
	public int StunTurnCount {
		get { return this._stunTurnCount; }
		set { this._stunTurnCount = value; this.UpdateEffect(); }
	}

	/// <summary>Sets a value that STUN_TYPE of the character.</summary>
	/// <returns>A STUN_TYPE value.</returns>
	public STUN_TYPE StunType {
		get { return this._stunType; }
		private set { this._stunType = value;  }
	}
	
	/// <summary>Sets a value that STUN_DAMAGE_SIZE of the character.</summary>
	/// <returns>A STUN_DAMAGE_SIZE value.</returns>
	public float StunDamageRate {
		get { return this._stunDamageRate; }
		set { this._stunDamageRate = value;}
	}

	/// <summary>Sets a value that the character id immune against stun.</summary>
	/// <returns>True if character has immuned against stun, false otherwheare.</returns>
	public bool IsImmuneToStun {
		get { return this._immuneToStun; }
		set {
			this._immuneToStun = value;
			// Changing immunity either way always ends a stun that is running.
			this._stunTurnCount = 0;
			this.UpdateEffect();
		}
	}

	/// <summary>Returns that the character is stunned.</summary>
	/// <returns>True if character sated a sturn state, false otherwheare.</returns>
	public bool IsStun {
		// A count of 1 or more means the character is stunned.
		get { return this._stunTurnCount >= 1; }
	}

	/// <summary>
	/// 行動時のステータス異常解除対象になるかを取得する
	/// </summary>
	/// <value> boolean, true: 解除対象, false: 解除対象外 </value>
	public override bool IsCancelableOnDualSkill { get { return true; } }
	
	/// <summary>スタン状態をリセットする</summary>
	public override void ClearStatus() {
		ClearStun();
	}

	/// <summary>Make a character stun state.</summary>
	/// <param name="type">Stun type.</param>
	/// <param name="turnCount">Turn count.</param>
	public void MakeStun(STUN_TYPE type, int turnCount) {

		// Stuns are not applied to dead or immune characters, and they do not stack or refresh
		// while one is running.
		if ( this._owner.IsDead ) {
			return;
		}

		if ( this._immuneToStun ) {
			return;
		}

		if ( this.IsStun) {
			return;
		}

		// Stopping the animator freezes the pose for the whole stun.
		this._owner.CacheAnimator.speed = 0;	// 停止させておく

		this.StunType = type;
		// One extra turn is added because OnTurnStart counts down at the start of a turn. A stun
		// of 2 stores 3 and lasts until the third turn start.
		this.StunTurnCount = turnCount + 1;
		Singleton<BattleManager>.I.achievementParams.AbnormalStateNum++;
	}
	
	/// <summary>Turn off stun state.</summary>
	public void ClearStun() {
		this.StunTurnCount = 0;
		this._owner.CacheAnimator.speed = 1;
	}

	/// <summary>Call every turn start.</summary>
	public void OnTurnStart() {

		if ( this.IsStun ) {
			// The count never goes below 0, since it is only decremented while it is 1 or more.
			this.StunTurnCount--;
		}

		// Pauses the animator again if something restarted it while the stun is still running.
		if ( this.IsStun && this._owner.CacheAnimator.speed > 0 ) {
			// スタン中だが再生中になっている場合は停止させる
			this._owner.CacheAnimator.speed = 0;
		}
	}
	
	/// <summary>Call when character dyed.</summary>
	/// <param name="target">Dyed character.</param>
	public void OnCharacterDie(CharacterBase target) {
		if ( this.IsStun ) {
			this.ClearStun();
		}
	}

	public void Setup () {
		if ( this.IsStun ) {
			// 停止させておく
			this._owner.CacheAnimator.speed = 0;
		}
	}

	private void Awake () {

		this._owner = this.GetComponent<CharacterBase>();
	}

	/// <summary>
	/// Keeps the pause and the effect correct when the object is activated again while stunned.
	/// </summary>
	private void OnEnable() {

		if (this.IsStun && this._owner.CacheAnimator != null) {
			// 再生状態に戻すのは解除タイミングだけなので再生状態になっているはず（有効化直後限定）
			this._owner.CacheAnimator.speed = 0;
		}
		this.UpdateEffect();
	}
	
	/// <summary>
	/// Restarts the animator while the object is inactive, even though the stun continues.
	/// </summary>
	private void OnDisable() {
		this.UpdateEffect();

		if (this.IsStun && this._owner.CacheAnimator != null) {
			this._owner.CacheAnimator.speed = 1;
		}
	}

	/// <summary>
	/// 対象のスタンエフェクトを取得する
	/// </summary>
	/// <returns>EffectSession.</returns>
	private EffectSession GetEffect (Logic_Character_Effect effect) {
		return effect.StunEffect;
	}
	
	/// <summary>スタンエフェクトを更新する</summary>
	private void UpdateEffect() {
		var effect = this._owner.Effect;
		if (effect != null) {
			var target = this.GetEffect(effect);
			if (target != null) {
				// The effect is shown only while stunned and active in the hierarchy; otherwise it
				// is ended and the animator runs at normal speed.
				if (this.IsStun && this.gameObject.activeInHierarchy) {
					target.Begin();
					target.EffectInstance.gameObject.SetLayer(LayerMaskDef.Player);
				}
				else {
					target.End();
					if (this._owner.CacheAnimator != null) {
						this._owner.CacheAnimator.speed = 1;
					}
				}
			}
		}
	}
}
