using UnityEngine;

/// <summary>
/// A lowered attack, defence, move or speed: while it lasts the character carries a debuff of the
/// rate (in percent) on that value.
/// </summary>
[RestorableClass]
public class ReduceStatus : BadStatusBase, ITurnStartHandler, ICharacterDeathHandler
{
	CharacterBase _owner;

	[RestoreField("reduce_enabled_count")]
	protected int _enabledCount;

	public int EnabledCount
	{
		get { return _enabledCount; }
		set { _enabledCount = value; }
	}

	/// <summary>
	/// Set by a passive skill: no reduction takes hold while it is set.
	/// </summary>
	public bool IsImmuneToReduce { get; set; }

	public override bool IsCancelableOnDualSkill { get { return true; } }

	public override void ClearStatus()
	{
		_enabledCount = 0;
		foreach (REDUCED_PARAM_TYPE type in System.Enum.GetValues(typeof(REDUCED_PARAM_TYPE)))
		{
			_owner.Buff.ClearBuff(BuffTypeOf(type), (int)REDUCED_ID.EnemyAttack);
		}
	}

	public void MakeReduce(REDUCED_PARAM_TYPE type, REDUCED_ID rid, REDUCED_OP_TYPE rop, float reduceRate, int turnCount)
	{
		if (_owner.IsDead || IsImmuneToReduce) return;
		var buffType = BuffTypeOf(type);
		// A move reduction is a positive REDUCE_MOVE value; the others are negative buffs.
		float value = buffType == BUFF_TYPE.REDUCE_MOVE ? reduceRate : -reduceRate;
		_owner.Buff.ClearBuff(buffType, (int)rid);
		_owner.Buff.AddBuff(buffType, new Buff(value, turnCount, false, (int)rid));
		_enabledCount = Mathf.Max(_enabledCount, turnCount);
		Singleton<BattleManager>.I.achievementParams.AbnormalStateNum++;
	}

	public void OnTurnStart()
	{
		if (_enabledCount > 0) _enabledCount--;
	}

	public void OnCharacterDie(CharacterBase target)
	{
		ClearStatus();
	}

	private static BUFF_TYPE BuffTypeOf(REDUCED_PARAM_TYPE type)
	{
		switch (type)
		{
			case REDUCED_PARAM_TYPE.ATK: return BUFF_TYPE.ATTACK;
			case REDUCED_PARAM_TYPE.DEF: return BUFF_TYPE.DEFENSE;
			case REDUCED_PARAM_TYPE.MOV: return BUFF_TYPE.REDUCE_MOVE;
			default: return BUFF_TYPE.SPEED;
		}
	}

	private void Awake()
	{
		_owner = GetComponent<CharacterBase>();
	}
}
