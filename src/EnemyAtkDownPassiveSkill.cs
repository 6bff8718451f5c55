/// <summary>
/// Selects ATK as the parameter that the shared enemy-debuff Apply reduces.
/// </summary>
public class EnemyAtkDownPassiveSkill : EnemyParamDownPassiveSkill
{
	protected override REDUCED_PARAM_TYPE type
	{
		get
		{
			return REDUCED_PARAM_TYPE.ATK;
		}
	}
}
