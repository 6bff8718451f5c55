/*
 * Victory needs only the enemies flagged IsObjective to be dead, so other enemies may survive;
 * defeat comes when no player is alive.
 */
using System.Linq;
public class NormalVictoryOrDefeatCondition : VictoryOrDefeatConditionBase
{
	public NormalVictoryOrDefeatCondition(StageObjectManager stageObjectManager, QuestType type) :
		base(type)
	{
		this.stageObjectManager = stageObjectManager;
	}

	public override bool isVictory
	{
		get
		{
			return !(from c in stageObjectManager.Characters.Enemies().Alive()
					  where c.IsObjective == true
					  select c).Any();
		}
	}

	public override bool isDefeat
	{
		get
		{
			return !(stageObjectManager.Players.Alive()).Any();
		}
	}

	protected StageObjectManager stageObjectManager;
}
