/*
 * Wind variant of the charged sword skill: overriding only the four effect paths makes
 * registration, spawning and unloading use wind effects, while all behaviour stays inherited.
 */
using UnityEngine;

public class SlingSkill_WindPoursSword : SlingSkill_PoursSword
{
    protected override string SWORD_PATH {
        get { return "Effects/Skil/s_Skill_pourssword_wind"; }
    }
    
    protected override string CHARGE_SWORD_PATH {
        get { return "Effects/Skil/PoursSword_wind"; }
    }

    protected override string HIT_EFFECT_PATH {
        get{return "Effects/Skil/s_Skill_pourssword_HIT_wind";}
    }

    protected override string WAVE_EFFECT_PATH {
        get { return "Effects/Skill/pours_sword_wave_wind"; }
    }
}
