/*
 * Feeds the mini dragon's tail attack values to the shared tail attack state. It starts the tail
 * trail and sound when the attack starts and ends the trail when the attack ends.
 */
using System.Linq;

/// <summary>
/// The mini dragon's tail counter, with its tail trail and sound.
/// </summary>
public class MiniDragonTailAttackState : TailAttackStateBase
{
	public MiniDragon Owner { get { return (MiniDragon)base.Owner; } }

	/// <summary>
	/// ElementAtOrDefault gives 0 when AttackPowers has no entry at the tail attack index.
	/// </summary>
	protected override int TailAttackPower { get { return Owner.Parameter.AttackPowers.ElementAtOrDefault(MiniDragon.ATTACK_NUMBERS.TAIL_ATTACK); } }
	protected override int TailElementAttackPower { get { return Owner.GetElementAttackPower(MiniDragon.ATTACK_NUMBERS.TAIL_ATTACK); } }
	protected override float KnockBackSpeed { get { return 3f; } }
	protected override float KnockBackDuration { get { return 0.8f; } }

	protected override void OnTailAttackStart()
	{
		Owner.Effect.TailAttackTrailEffect.Begin();
		((Logic_MiniDragon_Sound)Owner.Sound).TailAttackSE();
	}

	protected override void OnTailAttackEnd()
	{
		Owner.Effect.TailAttackTrailEffect.End();
	}
}
