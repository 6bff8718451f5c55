/// <summary>
/// Attack skill data with an integer effect level and an attack radius.
/// </summary>
[System.Serializable]
public class GloveSkillData : AttackSkillData
{
    public int         EffectLevel;
    public float       AttackRadius;
}
