/*
 * Inherits the pierce beam skill unchanged except for the beam effect prefab.
 */
using UnityEngine;

public class SlingSkill_FirePierceBeam : SlingSkill_PierceBeam 
{
	protected override string BEAM_EFFECT_PATH { get{ return "Effects/Sling_Skill/prefab/firebeam_effect"; } }
}
