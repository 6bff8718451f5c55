using UnityEngine;

/// <summary>
/// The undead knight's turn. Downed, it waits out its resurrection count and then rises. Else it
/// charges the nearest opponent; a skeleton reaper may instead raise its barrier or charge to lay
/// a countdown death.
/// </summary>
public class UndeadKnightAI : MonoBehaviour, ICharacterAI
{
	const int COUNT_DOWN_DEATH_TURNS = 3;

	private UndeadKnight _owner;

	public void Play()
	{
		if (_owner.ResurrectionTrigger.RemainingTurnsToResurrect.HasValue)
		{
			if (_owner.ResurrectionTrigger.CountDown())
				_owner.Operator.ExecuteOperations(new CharacterStateOperation { State = Logic_Character_State.STATE.UNDEAD_KNIGHT_RESURRECT });
			else
				_owner.Operator.ExecuteOperations(new FinishTurnOperation());
			return;
		}

		var target = StageObjectUtils.NearestOpponent(_owner);
		// With no opponent, the turn ends so the turn order does not stall.
		if (target == null)
		{
			_owner.Operator.ExecuteOperations(new CharacterStateOperation(), new FinishTurnOperation());
			return;
		}

		var isReaper = _owner.CharacterType == CHARA_TYPE.UNDEAD_SKELETON_REAPER || _owner.CharacterType == CHARA_TYPE.UNDEAD_KING_SKELETON_REAPER;
		var choice = isReaper ? new UnityRandomLottery().ChooseIndex(new double[] { 50, 25, 25 }) : 0;
		if (choice == 1)
		{
			_owner.Operator.ExecuteOperations(new CharacterStateOperation { State = Logic_Character_State.STATE.UNDEAD_REAPER_SKILL_BARRIER });
			return;
		}

		// path[1] is the first step after the knight's own position.
		var point = StageObjectUtils.FindPath(_owner, target)[1];
		if (choice == 2)
		{
			var charge = _owner.ComponentCache.GetComponent<UndeadReaperCountDownDeathChargeState>(true);
			charge.TargetPoint = point;
			charge.TurnCount = COUNT_DOWN_DEATH_TURNS;
			_owner.Operator.ExecuteOperations(new CharacterStateOperation { State = Logic_Character_State.STATE.UNDEAD_REAPER_COUNT_DOWN_CHARGE });
			return;
		}
		_owner.Operator.ExecuteOperations(new UndeadKnightChargeOperation { TargetPoint = point });
	}

	private void Awake()
	{
		_owner = GetComponent<UndeadKnight>();
	}
}
