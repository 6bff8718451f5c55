/// <summary>
/// Reuses the player's EnemyParamDown component, adding one if it is missing, so that several
/// subclasses share it. It then records a reduction of the subclass's parameter type with the skill
/// rate and count, with count cast to int.
/// </summary>
public abstract class EnemyParamDownPassiveSkill : PassiveSkillBase
{
	protected abstract REDUCED_PARAM_TYPE type { get; }

	public override void Apply(Player target, SkillModel skill)
	{
		EnemyParamDown enemyParamDown = target.gameObject.GetComponent<EnemyParamDown>();
		if (enemyParamDown == null)
		{
			enemyParamDown = target.gameObject.AddComponent<EnemyParamDown>();
		}
		enemyParamDown.AddReduceStatusParam(type, (float)skill.rate, (int)skill.count);
	}
}
