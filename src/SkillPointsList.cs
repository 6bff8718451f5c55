using System;
using System.Linq;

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

    /// <summary>
    /// The points of the highest listed rarity at or below the weapon's (below C counts as C).
    /// </summary>
    public SkillPoints GetPointsData(WeaponParameter.TYPE weaponType, RARITY_TYPE rarity)
    {
        if (rarity < RARITY_TYPE.C) rarity = RARITY_TYPE.C;
        return _points.Where(p => p.GetWeaponType() == weaponType && p.rarity <= rarity).OrderBy(p => p.rarity).LastOrDefault();
    }
}
