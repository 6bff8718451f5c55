/*
 * The base pierce beam skill, with only the beam effect path replaced.
 */
using UnityEngine;

public class SlingSkill_IcePierceBeam : SlingSkill_PierceBeam 
{
	protected override string BEAM_EFFECT_PATH { get{ return "Effects/Sling_Skill/prefab/icebeam_effect"; } }
}
