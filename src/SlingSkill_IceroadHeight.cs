using UnityEngine;

/// <summary>
/// スキル: ダブルスラッシュ
/// </summary>
public class SlingSkill_IceroadHeight : SlingSkill_RoadHeightBase
{
	/// <summary>
	/// スキルに使われるエフェクト群のパス
	/// </summary>
	public override string EFFECT_WORLD_PATH
	{
		get
		{
			// Uses the base sounds, which are silent at launch and play the icicle edge sound
			// while sweeping.
			return "Effects/Sling_Skill/prefab/back_ground/background_Snowstorm_01";
		}
	}
	
	/// <summary>
	/// スキルに使われるエフェクトのパス
	/// </summary>
	protected override string EFFECT_PATH
	{
		get
		{
			return "Effects/Sling_Skill/prefab/ICE_road";
		}
	}
}
