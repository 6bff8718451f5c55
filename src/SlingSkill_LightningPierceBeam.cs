/*
 * Pierce beam skill whose single change is the beam effect prefab it loads.
 */
using UnityEngine;

public class SlingSkill_LightningPierceBeam : SlingSkill_PierceBeam 
{
	protected override string BEAM_EFFECT_PATH { get{ return "Effects/Sling_Skill/prefab/lightningbeam_effect"; } }
}
