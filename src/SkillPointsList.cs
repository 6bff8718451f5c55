using System;

/// <summary>
/// The skill points of every weapon type and rarity.
/// </summary>
public class SkillPointsList
{
    private readonly SkillPoints[] _points;

    public SkillPointsList(SkillPoints[] points)
    {
        _points = points;
    }

    public SkillPointsList(WeaponSkillPointsModel[] models) : this(Array.ConvertAll(models, m => new SkillPoints(m)))
    {
    }
}
