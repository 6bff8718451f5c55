/*
 * Victory comes when every enemy is dead; defeat comes from the turn limit, except when the battle
 * manager's LimitType is 1.
 */
using System.Linq;
public class USTurnVictoryOrDefeatCondition : VictoryOrDefeatConditionBase
{
	public USTurnVictoryOrDefeatCondition(StageObjectManager stageObjectManager, QuestType type) :
		base(type)
	{
		this.stageObjectManager = stageObjectManager;
	}

	public override bool isVictory
	{
		get
		{
			return !(stageObjectManager.Characters.Enemies().Alive()).Any();
		}
	}

	public override bool isDefeat
	{
		get
		{
			if (Singleton<BattleManager>.I.LimitType == 1) {
				return false;
			}
			// With LimitTurn 10, turn number 10 already counts as defeat because the test is <=.
			return Singleton<BattleManager>.I.LimitTurn <= Singleton<BattleManager>.I.CurrentTurnNo;
		}
	}

	protected StageObjectManager stageObjectManager;
}
