/// <summary>
/// Gets or adds a GivePlayerSP component and sets its rate to the skill rate over 100, so 50
/// becomes 0.5.
/// </summary>
public class GivePlayerSPPassiveSkill : PassiveSkillBase
{
	public override void Apply(Player target, SkillModel skill)
	{
		GivePlayerSP givePlayerSP = target.GetComponent<GivePlayerSP>();
		if (givePlayerSP == null)
		{
			givePlayerSP = target.gameObject.AddComponent<GivePlayerSP>();
		}
		givePlayerSP.SetRate((float)skill.rate / 100f);
	}
}
