/*
 * Summon skill using the bull prefab and bull hit effect; when fired it sets the animator's moving
 * and attack flags and plays the bull attack clip.
 */
using UnityEngine;


public class SlingSkill_SummonBull : SlingSkill_SummonMonster
{
    protected override string EFFECT_PATH
    {
        get { return "Effects/bullet/new_bullet/summon_bull"; }
    }
    protected override string HIT_EFFECT_PATH
    {
        get { return "Effects/Sling_Skill/prefab/bull_hit"; }
    }
	
    public BullSEParameter m_SEParameter
    {
    	// The cast throws InvalidCastException unless the se asset is a BullSEParameter or null.
    	get { return (BullSEParameter)m_separameter; }
    }

    protected override void PlayAnimation(Animator anim)
    {
	    base.PlayAnimation(anim);
        anim.SetBool(AnimatorHashes.GetHash("IsMoving"), true);
        anim.SetBool(AnimatorHashes.GetHash("Attack"), true);
	}
	
	protected override void PlaySE()
	{
		PlayMonsterSE(m_SEParameter.Bull_Attack);
	}
}
