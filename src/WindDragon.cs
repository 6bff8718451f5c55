/*
 * Wind version of the holy dragon. It keeps HolyDragon's model and bone colliders but brings its
 * own ATTACK_NUMBERS, its own AI component, a wind-attribute shockwave and tornado tuning. The
 * nested ATTACK_NUMBERS hides HolyDragon's, so code inside this class reads the wind indices,
 * while members not overridden here keep HolyDragon's numbering. For example, minion HP is read
 * from index 24 here but from index 39 in HolyDragon.
 */
using System.Collections.Generic;

public class WindDragon : HolyDragon
{
	public static class ATTACK_NUMBERS
	{
		public const int FIRE_BALL = 0;
		public const int METEOR = 1;
		public const int TAIL_ATTACK = 2;
		public const int SHOCKWAVE = 3;
		public const int ROAR = 4;
		public const int BOMB = 5;
		public const int EX_ELEMENT_RATE = 6;

		public const int FLUTTER_RATE_1 = 7;
		public const int FLUTTER_RATE_2 = 8;

		public const int BREATH_RATE_1 = 9;
		public const int BREATH_RATE_2 = 10;

		public const int TORNADO_RATE_1 = 11;
		public const int TORNADO_RATE_2 = 12;
		public const int TORNADO_TURN = 13;
		public const int TORNADO_ROT = 14;
		public const int TORNADO_SPEED_RATE = 15;
		public const int TORNADO_MIN_SPEED = 16;

		public const int SUMMON_CNT_MAX = 17;
		public const int SUMMON_CNT_MIDDLE = 18;
		public const int SUMMON_CNT_MIN = 19;
		public const int SUMMON_RATE_1 = 20;
		public const int SUMMON_RATE_2 = 21;
		public const int SUMMON_RATE_3 = 22;

		public const int MINI_DRA_ATB = 23;
		public const int MINI_DRA_HP = 24;
		public const int MINI_DRA_DEF = 25;
		public const int MINI_DRA_LV = 26;
		public const int MINI_DRA_TACKLE = 27;
		public const int MINI_DRA_BREATH = 28;
		public const int MINI_DRA_TAIL = 29;
		public const int MINI_DRA_ELEM_RATE = 30;
		public const int MINI_DRA_BREATH_RANGE = 31;
	}

	public WindDragonParameter Parameter { get { return (WindDragonParameter)base.Parameter; } }

	public override IEnumerable<LoadCommand> GetResourceLoadingCommands(MonsterParameter parameter)
	{
		foreach (var command in base.GetResourceLoadingCommands(parameter))
			yield return command;
	}

	/// <summary>
	/// This adds to HolyDragon's own +5, so the wind dragon's camera sits 10 units past the base
	/// Dragon distance.
	/// </summary>
	public override float CameraDistance { get { return base.CameraDistance + 5; } }

	/// <summary>
	/// Looks for WindDragonAI rather than HolyDragonAI and reuses one if it is already attached.
	/// </summary>
	public override ICharacterAI AddAI()
	{
		var ai = GetComponent<WindDragonAI>();
		if (ai != null)
			return ai;
		return gameObject.AddComponent<WindDragonAI>();
	}

	protected override AttackInfo[] GetShockwaveSubAttack()
	{
		return new[]
		{
			new AttackInfo()
			{
				// The single sub-attack takes its power from the shockwave index, 3, and carries
				// the wind attribute.
				Attack = GetElementAttackPower(ATTACK_NUMBERS.SHOCKWAVE),
				Attributes = AttackAttributes.Wind
			}
		};
	}

	protected override int ElementRateIndex { get { return ATTACK_NUMBERS.EX_ELEMENT_RATE; } }


	/// <summary>
	/// Raw_Maytra からとってきたとりあえずの値。
	/// </summary>
	public override void SetMiniDraParam(ref MiniDragonParameter parameter)
	{
		parameter.Atb = GetParameter(ATTACK_NUMBERS.MINI_DRA_ATB, 50);
		parameter.MaxHP = GetParameter(ATTACK_NUMBERS.MINI_DRA_HP, 4050);
		parameter.Defense = GetParameter(ATTACK_NUMBERS.MINI_DRA_DEF, 245);
		parameter.Level = GetParameter(ATTACK_NUMBERS.MINI_DRA_LV, 10);

		parameter.AttackPowers = new int[]
		{
			GetParameter(ATTACK_NUMBERS.MINI_DRA_TACKLE, 456),
			GetParameter(ATTACK_NUMBERS.MINI_DRA_BREATH, 912),
			GetParameter(ATTACK_NUMBERS.MINI_DRA_TAIL, 319),
			GetParameter(ATTACK_NUMBERS.MINI_DRA_ELEM_RATE, 100),
			GetParameter(ATTACK_NUMBERS.MINI_DRA_BREATH_RANGE, 6),
		};
	}

	public override int GetTornadoTurn()
	{
		return GetParameter(ATTACK_NUMBERS.TORNADO_TURN, 3);
	}

	public override float GetTornadoRot()
	{
		// The integer parameter is returned as a float without scaling, with a default of 30.
		return GetParameter(ATTACK_NUMBERS.TORNADO_ROT, 30);
	}

	public override float GetTornadoSpeedRate()
	{
		// The value is stored in tenths: the default 10 gives 1.0, and a stored 15 gives 1.5.
		return GetParameter(ATTACK_NUMBERS.TORNADO_SPEED_RATE, 10) / 10f;
	}

	public override float GetTornadeMinSpeed()
	{
		// Uses the same tenths scaling as the speed rate, so the default 10 gives 1.0.
		return GetParameter(ATTACK_NUMBERS.TORNADO_MIN_SPEED, 10) / 10f;
	}
}
