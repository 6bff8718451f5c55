using System.Linq;

/// <summary>
/// Skill points a weapon type and rarity gives per combo count (the last value for longer combos).
/// </summary>
public class SkillPoints : WeaponRarityValuesSet
{
    public SkillPoints(WeaponSkillPointsModel model)
        : base(model.weapon, model.rarity, model.points.ToArray())
    {
    }

    public SkillPoints(int weapon, int rarity, float[] points)
        : base(weapon, rarity, points.ToArray())
    {
    }

    public float[] GetPoints()
    {
        return values;
    }

    public float GetPoint(int combo)
    {
        return Get(combo);
    }
}
