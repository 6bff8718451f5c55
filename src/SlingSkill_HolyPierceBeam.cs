/*
 * Same pierce beam behaviour as the base, drawn with its own beam effect prefab.
 */
using UnityEngine;

public class SlingSkill_HolyPierceBeam : SlingSkill_PierceBeam 
{
	protected override string BEAM_EFFECT_PATH { get{ return "Effects/Sling_Skill/prefab/holybeam_effect"; } }
}
