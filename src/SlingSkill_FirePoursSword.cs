/*
 * Fire variant of the pours-sword skill that only swaps the sword, charged-sword, hit and wave
 * effect paths for fire versions.
 */
using UnityEngine;

public class SlingSkill_FirePoursSword : SlingSkill_PoursSword {
    protected override string SWORD_PATH {
        get { return "Effects/Skil/s_Skill_pourssword_fire"; }
    }
    
    protected override string CHARGE_SWORD_PATH {
        get { return "Effects/Skil/PoursSword_fire"; }
    }

	protected override string HIT_EFFECT_PATH {
		get { return "Effects/Skil/s_Skill_pourssword_HIT_fire"; }
	}

    //  再生する「剣の波動」エフェクト
    protected virtual string WAVE_EFFECT_PATH
    {
        get { return "Effects/Skill/pours_sword_wave_fire"; }
    }
}
