/*
 * Golem effect logic. It lists the golem-specific effect names and creates long-running sessions
 * for the idle, idle moji, stone-wait, wait moji and core effects. It also offers one-shot helpers
 * for stone drops, punches and death. Only the idle session is started at init; the stone-wait
 * sessions are begun and ended by the smash states.
 */
using System.Collections.Generic;
using UnityEngine;

public class Logic_Golem_Effect : Logic_Character_Effect
{
	public EffectSession IdleEffect { get; private set; }
	public EffectSession IdleMojiEffect { get; private set; }

	public EffectSession StoneAttackWaitEffect { get; private set; }
	public EffectSession StoneAttackWaitMojiEffect { get; private set; }
	public EffectSession CoreEffect { get; private set; }

	/// <summary>
	/// Every golem effect name handed to the base class, including one-shot effects and the fire
	/// golem's stone landing.
	/// </summary>
	protected override IEnumerable<string> UniqueEffects
	{
		get
		{
			yield return this.Parameter.Golem_Idle;					// 初期で休眠状態で入ってる。
			yield return this.Parameter.Golem_IdleMoji;
			yield return this.Parameter.Golem_StoneAttackWait;		// 石硬め攻撃準備中
			yield return this.Parameter.Golem_Exhausted;
			yield return this.Parameter.Golem_AttackWaitMoji;
			yield return this.Parameter.Golem_Stone_Attack;			// 石攻撃着弾 ゴーレム産
			yield return Parameter.Fire_Golem_Stone_Attack;			// 石攻撃着弾 炎ゴーレム産
			yield return this.Parameter.Golem_Stone_Disappear;
			yield return this.Parameter.Golem_Stone_Destroy;
			yield return this.Parameter.Golem_Stone_Indigator;		// 石射出範囲表示
			yield return this.Parameter.Golem_Stone_Swing;
			yield return Parameter.Golem_Jump;
			yield return this.Parameter.Golem_DropMoji;				// モジエフェクト。
			yield return this.Parameter.Golem_DestructionLevel1;	// 破壊レベル1エフェクト
			yield return this.Parameter.Golem_DestructionLevel2;	// 破壊レベル2エフェクト
			yield return this.Parameter.Golem_Core;					// コア。
			yield return this.Parameter.Golem_Attack;				// 攻撃（拳打）着弾エフェクト
			yield return this.Parameter.Golem_Die;					// 消滅エフェクト。モジを含む。
		}
	}

	public override void Init(CharacterParameter parameter)
	{
		base.Init(parameter);

		this.IdleEffect = new EffectSession( this, this.Parameter.Golem_Idle );
		this.IdleMojiEffect = new EffectSession( this, this.Parameter.Golem_IdleMoji );
		this.StoneAttackWaitEffect = new EffectSession( this, this.Parameter.Golem_StoneAttackWait );
		this.StoneAttackWaitMojiEffect = new EffectSession( this, this.Parameter.Golem_AttackWaitMoji );
		this.CoreEffect = new EffectSession( this, this.Parameter.Golem_Core );

		// Only the dormant idle effect starts here; the other sessions stay off until something
		// begins them.
		this.IdleEffect.Begin();
	}

	void OnDisable()
	{
		// The null checks cover a disable before Init has created the sessions; the stone-wait
		// sessions are not ended here.
		if ( IdleEffect != null ) IdleEffect.End();
		if ( IdleMojiEffect != null )IdleMojiEffect.End();
		if ( CoreEffect != null )CoreEffect.End();
	}

	public void StoneDropEffect( Vector3 position )
	{
		// Fire golems use their own landing effect, and the drop moji effect plays for both kinds.
		if( Owner.CharacterType == CHARA_TYPE.FIRE_GOLEM )
		{
			this.ActivateEffectOneShot( this.Parameter.Fire_Golem_Stone_Attack, position );
		}
		else
		{
			this.ActivateEffectOneShot( this.Parameter.Golem_Stone_Attack, position );
		}
		this.ActivateEffectOneShot( this.Parameter.Golem_DropMoji, position );
	}

	public void AttackEffect( Vector3 position )
	{
		this.ActivateEffectOneShot( this.Parameter.Golem_Attack, position );
	}

	protected override void DieEffect()
	{
		this.ActivateEffectOneShot( this.Parameter.Golem_Die );
	}
}
