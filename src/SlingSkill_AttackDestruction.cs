/*
 * Status-destruction skill variant that supplies its own effect prefab and passes
 * REDUCED_PARAM_TYPE.ATK as its reduce type.
 */
using UnityEngine;

public class SlingSkill_AttackDestruction : SlingSkill_StatusDestruction
{
	protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/SlingSkill_AttackDestruction"; } }
    protected override int REDUCE_TYPE { get { return (int)REDUCED_PARAM_TYPE.ATK; } }
}
