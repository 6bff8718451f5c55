/*
 * Tracks petrification as a turn counter on a character, where any count of 1 or more means
 * petrified. While petrified, the owner's animator is frozen, player models get a stone shader,
 * and hits from an attacker are scaled by the stored rate. Every change to the count goes through
 * UpdateEffect, which starts the petrify effect or ends it and restores animation and shaders. The
 * count, type and rate are saved and restored, and OnRestored then re-applies the visuals.
 */
using System;
using UnityEngine;

[RestorableClass]
public class PetrifiedStatus : BadStatusBase, ITurnStartHandler, ICharacterDamageHandler, ICharacterDeathHandler, ICharacterDamageMultiplyHandler, IRestorationHandler
{
	CharacterBase _owner;
	[RestoreField( "petrified_turn_count" )]
	protected int _petrifiedTurnCount;
	[RestoreField( "petrified_type" )]
	protected PETRIFIED_TYPE _petrifiedType;
	[RestoreField( "petrified_damage_rate" )]
	protected float _petrifiedDamageRate;
	bool _immuneToPetrified;

	#region IRestorationHandler

	public void OnRestored()
	{
		UpdateEffect();
		Setup();
	}

	#endregion

	#region property

	public int PetrifiedTurnCount
	{
		get { return _petrifiedTurnCount; }
		set
		{
			_petrifiedTurnCount = value;
			UpdateEffect();
		}
	}

	public PETRIFIED_TYPE PetrifiedType
	{
		get { return _petrifiedType; }
		private set { _petrifiedType = value; }
	}

	public float PetrifiedDamageRate
	{
		get { return _petrifiedDamageRate; }
		set { _petrifiedDamageRate = value; }
	}

	/// <summary>
	/// 耐性
	/// </summary>
	public bool IsImmuneToPetrified
	{
		get { return _immuneToPetrified; }
		set
		{
			// Setting immunity either way clears the current petrification; UpdateEffect then ends
			// the effect and resumes animation.
			_immuneToPetrified = value;

			_petrifiedTurnCount = 0;
			UpdateEffect();
		}
	}

	public bool IsPetrified
	{
		get { return _petrifiedTurnCount >= 1; }
	}

	public override bool IsCancelableOnDualSkill
	{
		get { return true; }
	}

	#endregion

	public override void ClearStatus()
	{
		ClearPetrified();
	}

	/// <summary>
	/// 石化
	/// </summary>
	public void MakePetrified( PETRIFIED_TYPE type, float damageRate, int turnCount )
	{
		if( _owner.IsDead )
		{
			return;
		}

		if( _immuneToPetrified )
		{
			return;
		}

		if( IsPetrified )
		{
			// 繰り返さない
			return;
		}

		// アニメーション速度低下
		_owner.CacheAnimator.speed = 0f;

		PetrifiedType = type;
		PetrifiedDamageRate = damageRate;
		// One extra turn is stored because OnTurnStart subtracts first. For example, turnCount 2
		// stores 3, which drops to 2 and 1 over the next two turn starts (still petrified) and
		// reaches 0 on the third.
		PetrifiedTurnCount = turnCount + 1;

		// Counted only when petrification actually takes hold, after the dead, immune and
		// already-petrified guards.
		++Singleton<BattleManager>.I.achievementParams.AbnormalStateNum;

		SetOwnerShader();
	}

	void SetOwnerShader()
	{
		var player = _owner.GetComponent<Player>();
		if( player != null && player.CharacterGenerator != null )
		{
			var skeletonClone = player.CharacterGenerator.SkeletonClone;
			var renderers = skeletonClone.GetComponentsInChildren<Renderer>();

			// 石化しながら戦う場合はシェーダ・戦い中のみ変更
			CharacterModelUtil.ReplaceStoneShader(
				player.Parameter.BodyPath, renderers, false );
			CharacterModelUtil.ReplaceStoneShader(
				player.Parameter.HeadPath, renderers, false );
			CharacterModelUtil.ReplaceStoneShader(
				player.Parameter.WeaponParam.Name, renderers, false );
		}
	}

	void ResetOwnerShader()
	{
		var player = _owner.GetComponent<Player>();
		if( player != null && player.CharacterGenerator != null )
		{
			var skeletonClone = player.CharacterGenerator.SkeletonClone;
			var renderers = skeletonClone.GetComponentsInChildren<Renderer>();

			// 戦い終わったらリセット
			CharacterModelUtil.CheckAndSetRarefyShader(
				player.Parameter.BodyPath, renderers, false );
			CharacterModelUtil.CheckAndSetRarefyShader(
				player.Parameter.HeadPath, renderers, false );
			CharacterModelUtil.CheckAndSetRarefyShader(
				player.Parameter.WeaponParam.Name, renderers, false );
		}
	}

	/// <summary>
	/// 石化解除
	/// </summary>
	public void ClearPetrified()
	{
		// 石化解除
		PetrifiedTurnCount = 0;

		// アニメーション復帰
		_owner.CacheAnimator.speed = 1f;

		ResetOwnerShader();
	}

	#region ITurnStartHandler

	/// <summary>
	/// 毎ターン開始時
	/// </summary>
	public void OnTurnStart()
	{
		if( IsPetrified )
		{
			// 残りターン数を消化
			PetrifiedTurnCount -= 1;

			// 石化継続
			if( IsPetrified )
			{
				// 毎ターン開始時にリセットしてやる
				//	フィールド変更等によるアニメーション変化に対応
				// 毎ターンやるのはさすがに重そうだったので、ターン開始時のみに変更
				if( _owner.CacheAnimator.speed > 0f )
				{
					_owner.CacheAnimator.speed = 0;
				}
			}
		}
	}

	#endregion

	#region ICharacterDamageHandler

	/// <summary>
	/// 被ダメージ時
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="damage">Damage.</param>
	/// <param name="attackAttributes">Attack attributes.</param>
	/// <param name="attacker">Attacker.</param>
	/// <param name="flags">Flags.</param>
	public void OnCharacterDamage( CharacterBase target, int damage, AttackAttributes attackAttributes,
		CharacterBase attacker = null, DAMAGE_FLAGS flags = DAMAGE_FLAGS.NONE )
	{
	}

	#endregion

	#region ICharacterDamageMultiplyHandler

	public float OnCharacterDamageMultiply( CharacterBase attacker, AttackAttributes attackAttributes,
		DAMAGE_FLAGS flags = DAMAGE_FLAGS.NONE )
	{
		if( IsPetrified )
		{
			// エンチャント石化時
			if( ( null != attacker ) )
			{
				// Only damage with an attacker passed is scaled; a null attacker, or no
				// petrification, leaves damage unchanged at 1.
				return PetrifiedDamageRate;
			}
		}

		return 1f;
	}

	#endregion

	#region ICharacterDeathHandler

	public void OnCharacterDie( CharacterBase target )
	{
		if( IsPetrified )
		{
			ClearPetrified();
		}
	}

	#endregion

	/// <summary>
	/// 生成時・BE開始時に呼ぶ
	/// </summary>
	public void Setup()
	{
		// 石化継続
		if( IsPetrified )
		{
			// 戦闘開始前に石化している場合
			//	戦闘開始直後のOnTurnStartが呼ばれるタイミングより前に
			//	Animatorが動いてしまうのであらかじめ止めておく
			_owner.CacheAnimator.speed = 0;

			SetOwnerShader();
		}
	}

	void Awake()
	{
		_owner = GetComponent<CharacterBase>();
	}

	void OnEnable()
	{
		// 石化継続
		if( IsPetrified )
		{
			// シーン&ダイアログ遷移のタイミングがタイミングよく合うとBE開始前にここが呼び出されるのでガードを入れる
			if( _owner.CacheAnimator != null )
			{
				// 戦闘開始１ターン目から石化している場合、
				// Awake時にAnimatorが無く、Setup時には既にSuspendされているので
				// 動き出している。ここでもう一度Suspendする
				_owner.CacheAnimator.speed = 0;
			}

			SetOwnerShader();
		}

		// エフェクト切り替え
		UpdateEffect();
	}

	void OnDisable()
	{
		// エフェクト切り替え
		UpdateEffect();

		// 石化継続
		if( IsPetrified && _owner.CacheAnimator != null )
		{
			// アニメーション復帰
			// ここで復帰しないと死んだ時に困る
			_owner.CacheAnimator.speed = 1f;

			ResetOwnerShader();
		}
	}

	EffectSession GetEffect( Logic_Character_Effect effect )
	{
		return effect.PetrifiedEffect;
	}

	void UpdateEffect()
	{
		var effect = _owner.Effect;
		if( effect != null )
		{
			var session = GetEffect( effect );
			if( session != null )
			{
				// The effect runs only while petrified and active in the hierarchy; in every other
				// case it is ended and the owner's animator and shader are restored, if it has an
				// animator.
				if( IsPetrified && base.gameObject.activeInHierarchy )
				{
					// エフェクト生成
					session.Begin();

					// レイヤ適用
					session.EffectInstance.gameObject.SetLayer( LayerMaskDef.Player );
				}
				else
				{
					// エフェクト削除（なければ何もしない）
					session.End();

					// アニメーション復帰
					if( _owner.CacheAnimator != null )
					{
						_owner.CacheAnimator.speed = 1f;

						ResetOwnerShader();
					}
				}
			}
		}
	}
}
