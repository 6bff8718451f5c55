/*
 * Stationary golem wait between wind-up and smash. Entry clears NormalDamage, aborts a running
 * stone attack, shows ranges at the StonePositions set by GolemSmashWaitOperation, and plays the
 * wait sound.
 */
using UnityEngine;

[StationaryState]
public class GolemSmashWait : State_Character_Wait
{
	public Golem Owner
	{
		get
		{
			return (Golem)base.Owner;
		}
	}

	public Vector3[] StonePositions { get; set; }

	public override void OnEnter()
	{
		base.OnEnter();

		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("NormalDamage"), false);

		Owner.AbortStoneAttack();

		Owner.AppearAttackRange(StonePositions, null);
		Owner.Sound.StoneAttackWaitSound();
	}

	public override void OnExit()
	{
		base.OnExit();
	}
}
