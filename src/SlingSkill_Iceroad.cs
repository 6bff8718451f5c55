using UnityEngine;

/// <summary>
/// スキル: ダブルスラッシュ
/// </summary>
public class SlingSkill_Iceroad : SlingSkill_RoadBase
{
	/// <summary>
	/// スキルに使われるエフェクト群のパス
	/// </summary>
	public override string EFFECT_WORLD_PATH
	{
		get
		{
			// Shares the snowstorm background with the water road.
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
