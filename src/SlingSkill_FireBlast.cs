/// <summary>
/// Uses a 4 s lockout in place of the base 3.3 s.
/// </summary>
public class SlingSkill_FireBlast : SlingSkill_BlastBase
{
	protected override float DESTROY_TIME { get { return 4f; } }
	
	public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_lance_01"; } }
    protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/SlingSkill_FireBlast"; } }
}
