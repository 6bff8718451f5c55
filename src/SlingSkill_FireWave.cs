/// <summary>
/// Specializes the wave sling skill with the FireWave effect prefab and the Skill_Pull_FireBeam
/// skill sound.
/// </summary>
public class SlingSkill_FireWave : SlingSkill_Wave
{

    protected override string EFFECT_PATH {
        get { return "Effects/Sling_Skill/prefab/FireWave"; }
    }

    protected override void PlaySkillSE()
    {
		Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Pull_FireBeam);
    }
}
