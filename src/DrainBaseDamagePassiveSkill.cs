/// <summary>
/// Gets or adds a BaseDamageDrain on the player and adds the skill rate over 100 as recovery rate,
/// so 25 adds 0.25.
/// </summary>
public class DrainBaseDamagePassiveSkill : PassiveSkillBase
{
	public override void Apply(Player target, SkillModel skill)
	{
		BaseDamageDrain drain = target.gameObject.GetComponent<BaseDamageDrain>();
		if (drain == null)
		{
			drain = target.gameObject.AddComponent<BaseDamageDrain>();
		}
		drain.AddRecoveryRate((float)skill.rate / 100f);
	}
}
