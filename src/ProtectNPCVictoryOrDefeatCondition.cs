/*
 * Loses the quest under the base rules or once no friendly human on the stage counts as alive, and
 * then reports a dedicated defeat reason.
 */
using System.Linq;

public class ProtectNPCVictoryOrDefeatCondition : NormalVictoryOrDefeatCondition
{

	public ProtectNPCVictoryOrDefeatCondition(StageObjectManager stageObjectManager, QuestType type) :
		base(
			stageObjectManager: stageObjectManager,
			type: type)
	{
	}

	public override bool isDefeat
	{
		get
		{
			return base.isDefeat || this.npcIsDead;
		}
	}

	private bool npcIsDead
	{
		get
		{
			// Also true when the stage holds no friendly humans at all.
			return !stageObjectManager.Characters
				.Where(x => x.characterType == CharacterType.FriendlyHuman)
				.Alive()
				.Any();
		}
	}

	public override string defeatReasonText
	{
		get
		{
			// Checked first, so this message wins when both defeats apply.
			if (this.npcIsDead)
			{
				return GameString.GetString(Message.Common_msg.SAVENPC_DEFEAT_REASON);
			}
			return base.defeatReasonText;
		}
	}
}
