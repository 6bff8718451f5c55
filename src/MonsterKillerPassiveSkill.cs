/*
 * Base for the killer skills: IsTarget is false unless a subclass overrides it, and the Rate
 * setter stores the value over 100.
 */
using UnityEngine;

public abstract class MonsterKillerPassiveSkill : PassiveSkillBase
{
	[SerializeField]
	private float rate;

	public virtual bool IsTarget(StageObjectBase character)
	{
		return false;
	}

	public float Rate
	{
		get
		{
			return rate;
		}
		set
		{
			rate = value / 100f;
		}
	}
}
