/// <summary>
/// Attack skill data with an effect level and an attack width.
/// </summary>
[System.Serializable]
public class LanceSkillData : AttackSkillData
{
    public int         EffectLevel;
    public float       AttackWidth;
}
