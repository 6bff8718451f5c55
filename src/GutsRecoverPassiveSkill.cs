/// <summary>
/// Runs the base guts setup first, then gets or adds GutsAndRecover and sets its survive rate to
/// rate2 over 100.
/// </summary>
public class GutsRecoverPassiveSkill : GutsPassiveSkill
{
	public override void Apply(Player target, SkillModel skill)
	{
		base.Apply(target, skill);
		GutsAndRecover gutsAndRecover = target.GetComponent<GutsAndRecover>();
		if (gutsAndRecover == null)
		{
			gutsAndRecover = target.gameObject.AddComponent<GutsAndRecover>();
		}
		gutsAndRecover.SetSurviveRate(skill.rate2 / 100f);
	}
}
