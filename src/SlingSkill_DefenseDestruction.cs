using UnityEngine;

/// <summary>
/// Status destruction skill that lowers the defense stat.
/// </summary>
public class SlingSkill_DefenseDestruction : SlingSkill_StatusDestruction
{
	protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/SlingSkill_DefenseDestruction"; } }
    protected override int REDUCE_TYPE { get { return (int)REDUCED_PARAM_TYPE.DEF; } }
}
