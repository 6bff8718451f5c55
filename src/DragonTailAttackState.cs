/*
 * Sets the shared tail attack in TailAttackStateBase to the dragon's values. Attack powers come
 * from the owner's TAIL_ATTACK slot, knockback uses speed 10 for 0.8 s, and the start and end
 * hooks do nothing.
 */
using System.Linq;
using UnityEngine;


/// <summary>
/// しっぽ攻撃
/// </summary>
public class DragonTailAttackState : TailAttackStateBase
{

	public DragonTailAttackState()
		: base()
	{
	}

	/// <summary>
	/// オーナー
	/// </summary>
	public Dragon Owner { get { return (Dragon)base.Owner; } }

	/// <summary>
	/// ElementAtOrDefault yields 0 when AttackPowers has no TAIL_ATTACK entry.
	/// </summary>
	protected override int TailAttackPower { get { return Owner.Parameter.AttackPowers.ElementAtOrDefault(Dragon.ATTACK_NUMBERS.TAIL_ATTACK); } }
	protected override int TailElementAttackPower { get { return Owner.GetElementAttackPower(Dragon.ATTACK_NUMBERS.TAIL_ATTACK); } }

	/// <summary>
	/// 吹き飛ばしの速いと時間
	/// </summary>
	protected override float KnockBackSpeed { get { return 10.0f; } }

	protected override float KnockBackDuration { get { return 0.8f; } }

	/// <summary>
	/// しっぽ攻撃が始まるときのアニメーション
	/// </summary>
	protected override void OnTailAttackStart()
	{
	}

	/// <summary>
	/// しっぽ攻撃が終わるときのアニメーション
	/// </summary>
	protected override void OnTailAttackEnd()
	{
	}
}
