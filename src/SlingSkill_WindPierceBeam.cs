/*
 * Pierce beam skill that differs from its base only in the beam effect prefab.
 */
using UnityEngine;

public class SlingSkill_WindPierceBeam : SlingSkill_PierceBeam 
{
	protected override string BEAM_EFFECT_PATH { get{ return "Effects/Sling_Skill/prefab/windbeam_effect"; } }
}
