/*
 * Keeps the pours-sword skill behaviour as inherited and swaps its sword, charged sword, hit and
 * wave effects for their dark-named resources.
 */
using UnityEngine;

public class SlingSkill_DarkPoursSword : SlingSkill_PoursSword
{
	protected override string SWORD_PATH
	{
		get { return "Effects/Skil/s_Skill_poursword_dark"; }
	}

	protected override string CHARGE_SWORD_PATH
	{
		get { return "Effects/Skil/PoursSword_dark"; }
	}

	protected override string HIT_EFFECT_PATH
	{
		get { return "Effects/Skil/s_Skill_pourssword_HIT_dark"; }
	}

	protected override string WAVE_EFFECT_PATH
	{
		get { return "Effects/Skill/pours_sword_wave_dark"; }
	}
}
