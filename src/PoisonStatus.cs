using UnityEngine;

/// <summary>
/// Poison: at each turn start the character loses HP (a fixed amount, or a percentage of its max
/// HP) until the turns run out. Only deadly poison can kill; the others leave 1 HP.
/// </summary>
[RestorableClass]
public class PoisonStatus : BadStatusBase, ITurnStartHandler, ICharacterDeathHandler
{
	CharacterBase _owner;

	[RestoreField("poison_turn_count")]
	protected int _poisonTurnCount;

	[RestoreField("poison_damage_type")]
	protected POISON_DAMAGE_TYPE _damageType;

	[RestoreField("poison_damage")]
	protected float _damage;

	public int PoisonTurnCount
	{
		get { return _poisonTurnCount; }
		set { _poisonTurnCount = value; }
	}

	public POISON_DAMAGE_TYPE DamageType { get { return _damageType; } }

	public float Damage
	{
		get { return _damage; }
		set { _damage = value; }
	}

	public bool IsPoisoned { get { return _poisonTurnCount >= 1; } }

	bool _immuneToPoison;

	/// <summary>
	/// Set by a passive skill; setting it either way also ends any current poison.
	/// </summary>
	public bool IsImmuneToPoison
	{
		get { return _immuneToPoison; }
		set { _immuneToPoison = value; _poisonTurnCount = 0; }
	}

	public override bool IsCancelableOnDualSkill { get { return true; } }

	public override void ClearStatus()
	{
		_poisonTurnCount = 0;
	}

	public void MakePoisoned(POISON_DAMAGE_TYPE type, float damage, int turnCount)
	{
		if (_owner.IsDead || _immuneToPoison) return;
		_damageType = type;
		_damage = damage;
		_poisonTurnCount = turnCount;
		Singleton<BattleManager>.I.achievementParams.AbnormalStateNum++;
	}

	public void OnTurnStart()
	{
		if (!IsPoisoned || _owner.IsDead) return;
		_poisonTurnCount--;
		var flags = _damageType == POISON_DAMAGE_TYPE.DEADLY_POISON ? DAMAGE_FLAGS.NONE : DAMAGE_FLAGS.DONT_DIE;
		if (_damageType == POISON_DAMAGE_TYPE.ABSOLUTE)
		{
			_owner.Status.DirectDamage(Mathf.RoundToInt(_damage), flags, null);
		}
		else
		{
			_owner.Status.PercentDamage(_damage, flags);
		}
	}

	public void OnCharacterDie(CharacterBase target)
	{
		ClearStatus();
	}

	private void Awake()
	{
		_owner = GetComponent<CharacterBase>();
	}
}
