/// <summary>
/// Blast skill with the lightning hit effect and sound, keeping BlastBase's radius, timing, hit
/// count and lance background.
/// </summary>
public class SlingSkill_LightningBlast : SlingSkill_BlastBase
{
	public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_lance_01";} } 
	
    protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/SlingSkill_LightningBlast"; } }
    protected override void PlaySE() { Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.SKill_Lightning); }
}
