/*
 * Holy variant of the pours-sword skill that only overrides the sword, charged-sword, hit and wave
 * effect paths with holy versions.
 */
using UnityEngine;

public class SlingSkill_HolyPoursSword : SlingSkill_PoursSword {
    protected override string SWORD_PATH {
        get { return "Effects/Skil/s_Skill_pourssword_holy"; }
    }
    
    protected override string CHARGE_SWORD_PATH {
        get { return "Effects/Skil/PoursSword_holy"; }
    }

    protected override string HIT_EFFECT_PATH {
        get { return "Effects/Skil/s_Skill_pourssword_HIT_holy"; }
    }

    //  再生する「剣の波動」エフェクト
    protected override string WAVE_EFFECT_PATH
    {
        get { return "Effects/Skill/pours_sword_wave_holy"; }
    }
}
