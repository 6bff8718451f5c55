/*
 * Sound component for the MiniDragon. Init caches the owner as a MiniDragon after base setup, and
 * every sound name below is read from that owner's SEParam, so none of these members can be used
 * before Init.
 */
using UnityEngine;

public class Logic_MiniDragon_Sound : Logic_Monster_Sound
{
	private MiniDragon owner_minidragon;

	public override void Init(CharacterParameter parameter)
	{
		base.Init(parameter);
		owner_minidragon = (MiniDragon)Owner;
	}

	protected override string IdleSE
	{
		get { return owner_minidragon.SEParam.MiniDragon_Idle; }
	}

	protected override string DamageSE
	{
		get { return owner_minidragon.SEParam.MiniDragon_Damage; }
	}

	protected override string DieSE
	{
		get { return owner_minidragon.SEParam.MiniDragon_Die; }
	}

	public void BreathSE() {
		PlaySE(owner_minidragon.SEParam.MiniDragon_Breath);
	}

	public void TailAttackSE() {
		PlaySE(owner_minidragon.SEParam.MiniDragon_TailAttack);
	}

	public void FreezeBreathSE()
	{
		PlaySE(owner_minidragon.SEParam.MiniDragon_FreezeBreath);
	}
}
