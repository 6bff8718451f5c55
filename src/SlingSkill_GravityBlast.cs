/// <summary>
/// Blast skill with the gravity-blast hit effect and lance background, the same as BlastBase's own
/// defaults.
/// </summary>
public class SlingSkill_GravityBlast : SlingSkill_BlastBase
{
	public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_lance_01"; } }
    protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/SlingSkill_GravityBlast"; } }
}
