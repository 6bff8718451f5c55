/*
 * Reuses the whole pierce beam skill, changing only which beam effect prefab is loaded.
 */
using UnityEngine;

public class SlingSkill_DarkPierceBeam : SlingSkill_PierceBeam
{
	protected override string BEAM_EFFECT_PATH {
		get {
			return "Effects/Sling_Skill/prefab/darkbeam_effect";
		}
	}
}
