/*
 * Summon skill that reuses the bull prefab and bull hit paths and plays the slime attack clip when
 * fired.
 */
using UnityEngine;


public class SlingSkill_SummonSlime : SlingSkill_SummonMonster
{
    protected override string EFFECT_PATH
    {
        get { return "Effects/bullet/new_bullet/summon_bull"; }
    }
    protected override string HIT_EFFECT_PATH
    {
        get { return "Effects/Sling_Skill/prefab/bull_hit"; }
    }
	
    public SlimeSEParameter m_SEParameter
    {
    	// The cast throws unless the se asset is a SlimeSEParameter or null.
    	get { return (SlimeSEParameter)m_separameter; }
    }
	
	protected override void PlaySE()
	{
		PlayMonsterSE(m_SEParameter.Slime_Attack);
	}
}
