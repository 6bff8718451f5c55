/// <summary>
/// A barrier that seals the character's skills for a number of turns.
/// </summary>
[RestorableClass]
public class SkillBarrierStatus : BadStatusBase, ITurnStartHandler, ICharacterDeathHandler
{
	CharacterBase _owner;

	[RestoreField("skill_barrier_turn_count")]
	protected int _turnCount;

	[RestoreField("skill_barrier_type")]
	protected SKILL_BARRIER_TYPE _type;

	public bool IsSkillBarrier { get { return _turnCount >= 1; } }

	public override void ClearStatus()
	{
		_turnCount = 0;
	}

	public void MakeBarrier(SKILL_BARRIER_TYPE type, int turnCount)
	{
		if (_owner.IsDead || IsSkillBarrier) return;
		_type = type;
		// One extra turn, as the count goes down at the start of the turn.
		_turnCount = turnCount + 1;
		Singleton<BattleManager>.I.achievementParams.AbnormalStateNum++;
	}

	public void OnTurnStart()
	{
		if (IsSkillBarrier) _turnCount--;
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
