/// <summary>
/// Reports the critical skill as inactive whenever the player is in a skill state and otherwise
/// defers to the base value; the setter only forwards to the base.
/// </summary>
public class OneShotKillPassiveSkill : CriticalPassiveSkill
{
	public override bool IsActive
	{
		get
		{
			if (player.State.IsSkillState)
			{
				return false;
			}
			else
			{
				return base.IsActive;
			}
		}
		protected set
		{
			base.IsActive = value;
		}
	}
}
