/*
 * Ice variant of the pours-sword skill that only overrides the sword, charged-sword, hit and wave
 * effect paths with ice versions.
 */
using UnityEngine;

public class SlingSkill_IcePoursSword : SlingSkill_PoursSword {
    protected override string SWORD_PATH {
        get { return "Effects/Skil/s_Skill_pourssword_ice"; }
    }
    
    protected override string CHARGE_SWORD_PATH {
        get { return "Effects/Skil/PoursSword_ice"; }
    }

    protected override string HIT_EFFECT_PATH {
        get { return "Effects/Skil/s_Skill_pourssword_HIT_ice"; }
    }

    //  再生する「剣の波動」エフェクト
    protected override string WAVE_EFFECT_PATH
    {
        get { return "Effects/Skill/pours_sword_wave_ice"; }
    }
}
