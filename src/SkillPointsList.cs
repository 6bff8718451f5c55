using System;

/// <summary>
/// The skill points a weapon's combo gives, one entry for each weapon type and rarity.
/// </summary>
public class SkillPointsList
{
	private readonly SkillPoints[] pointsDatas;

	public SkillPointsList(SkillPoints[] pointsDatas)
	{
		this.pointsDatas = pointsDatas;
	}

	public SkillPointsList(WeaponSkillPointsModel[] models) : this(Array.ConvertAll(models, (x) => { return new SkillPoints(x); }))
	{
	}
}
