/*
 * Dark arrow-up with the lance background and cut sound; the shorter 0.1 s delay between each
 * effect and its damage makes the three strikes quicker.
 */
using UnityEngine;

public class SlingSkill_ArrowUpDark : SlingSkill_ArrowUpBase
{
	public override string EFFECT_WORLD_PATH
	{
		get { return "Effects/Sling_Skill/prefab/back_ground/background_lance_01"; }
	}

    protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/arrow_up/arrow_up_dark"; } }

    protected override string BATTLE_SE_PATH { get { return Singleton<Sounds>.I.BattleSE.Player_AttackCut; } }

    protected override float EFFECT_TO_DAMAGE_WAIT_SEC { get { return 0.1f; } }
}
