/// <summary>
/// Specializes the wave sling skill with the HolyWave effect prefab and the Skill_Pull_Cosmic skill
/// sound.
/// </summary>
public class SlingSkill_HolyWave : SlingSkill_Wave
{
    protected override string EFFECT_PATH {
        get { return "Effects/Sling_Skill/prefab/HolyWave"; }
    }

    protected override void PlaySkillSE()
    {
		Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Pull_Cosmic);
    }

}
