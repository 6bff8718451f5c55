using System;

/// <summary>
/// The skill points of every weapon type and rarity.
/// </summary>
public class SkillPointsList
{
    private readonly SkillPoints[] _points;

    public SkillPointsList(WeaponSkillPointsModel[] models)
    {
        _points = Array.ConvertAll(models, m => new SkillPoints(m));
    }
}
