/// <summary>
/// Attack skill data holding an integer effect level and an attack radius.
/// </summary>
[System.Serializable]
public class HammerSkillData : AttackSkillData
{
    public int         EffectLevel;
    public float       AttackRadius;
}
