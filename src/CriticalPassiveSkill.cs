using UnityEngine;

/// <summary>
/// Gives the owner's hits a chance (the skill's prob, in percent) of extra damage (the skill's
/// rate, in percent), drawn again for every hit in CharacterBase.
/// </summary>
public class CriticalPassiveSkill : PassiveSkillBase
{
	protected Player player;
	float probability;
	float damageMultiplier;
	bool isActive;

	public virtual bool IsActive
	{
		get { return isActive; }
		protected set { isActive = value; }
	}

	public float DamageMultiplier
	{
		get { return damageMultiplier; }
	}

	public override void Apply(Player target, SkillModel skill)
	{
		player = target;
		probability = (float)skill.prob;
		damageMultiplier = (float)skill.rate / 100f;
	}

	public void UpdateLottery()
	{
		IsActive = Random.Range(0f, 100f) < probability;
		if (IsActive)
		{
			player.Effect.PlayPassiveSkillEffect(PASSIVE_EFFECT_TYPE.CRITICAL, true);
		}
	}
}
