/// <summary>
/// Adds a skill-gauge-up buff built from rate2, then adds rate, truncated to an int, to the speed
/// of the target's speed-counter group; for example, a rate of 2.7 adds 2.
/// </summary>
public class QuickMovePassiveSkill : PassiveSkillBase
{
	public override void Apply(Player target, SkillModel skill)
	{
		Buff skillGageUpBuff = new Buff(skill.rate2, 1, true, -1);

		target.Buff.AddBuff(BUFF_TYPE.SKILL_GAUGE_UP, skillGageUpBuff);
		target.SpeedCounter.GetGroup().AddDeltaSpeed((int)skill.rate);
	}
}
