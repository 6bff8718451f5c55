/*
 * Status-destruction skill variant that supplies its own effect prefab and passes
 * REDUCED_PARAM_TYPE.SPD as its reduce type.
 */
using UnityEngine;

public class SlingSkill_QuickDestruction : SlingSkill_StatusDestruction
{
	protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/SlingSkill_QuickDestruction"; } }
    protected override int REDUCE_TYPE { get { return (int)REDUCED_PARAM_TYPE.SPD; } }
}
