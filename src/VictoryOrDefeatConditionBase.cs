/// <summary>
/// Abstract end-of-battle test: subclasses supply isVictory and isDefeat, keep the quest type, and
/// may override the empty defeat reason.
/// </summary>
public abstract class VictoryOrDefeatConditionBase
{
	protected VictoryOrDefeatConditionBase(QuestType type) {
		this.type = type;
	}
	public QuestType type
	{
		get;
		private set;
	}
	public virtual string defeatReasonText
	{
		get {
			return string.Empty;
		}
	}
	public abstract bool isVictory {
		get;
	}
	public abstract bool isDefeat {
		get;
	}
}
