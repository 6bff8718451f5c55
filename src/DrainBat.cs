/*
 * A Bat variant that narrows Parameter to DrainBatParameter, makes sure it has exactly one
 * DrainBatAI, and names the slots in its parameter list that the drain attack and AI read.
 */
using UnityEngine;

public class DrainBat : Bat
{
	public new DrainBatParameter Parameter
	{
		get { return (DrainBatParameter)base.Parameter; }
	}

	public override ICharacterAI AddAI()
	{
		// The existing AI component is reused so that repeated calls never stack a second one.
		var ai = GetComponent<DrainBatAI>();
		if (ai != null)
			return ai;
		return gameObject.AddComponent<DrainBatAI>();
	}

	protected override void Init(CharacterParameter param)
	{
		base.Init(param);
	}
	
	protected override int ElementRateIndex { get { return ATTACK_NUMBERS_EX.ELEMENT_RATE; } }

	/// <summary>
	/// These are positions in the AttackPowers list and GetParameter slots, so reordering them
	/// changes which value each reader gets.
	/// </summary>
	public static class ATTACK_NUMBERS_EX
	{
		public const int ATTACK = 0;
		public const int SP_ATTACK = 1;
		public const int SONIC_ATTACK = 2;
		public const int CURE_RATE = 3;
		public const int ELEMENT_RATE = 4;
		public const int SP_COMBO_DAMAGE = 5;
		public const int SP_COMBO_DAMAGE_RATE = 6;
		public const int SP_SKILL_DAMAGE = 7;
		public const int SP_ATTACK_RATE = 8;
		public const int SP_ATTACK_RATE_LOW = 9;
		public const int SP_COMBO_RATE = 10;
		public const int SP_COMBO_RATE_LOW = 11;
		public const int SP_SKILL_RATE = 12;
		public const int SP_SKILL_RATE_LOW = 13;
	}
}
