/*
 * Arrow-up skill with the lance background, the plain arrow-up effect and the cut attack sound,
 * using the base three strikes at 0.2 s.
 */
using UnityEngine;

public class SlingSkill_ArrowUp : SlingSkill_ArrowUpBase
{
	public override string EFFECT_WORLD_PATH
	{
		get { return "Effects/Sling_Skill/prefab/back_ground/background_lance_01"; }
	}

    protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/arrow_up/arrow_up"; } }

    protected override string BATTLE_SE_PATH { get { return Singleton<Sounds>.I.BattleSE.Player_AttackCut; } }
}
