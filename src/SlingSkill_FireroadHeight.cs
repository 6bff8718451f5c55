using UnityEngine;

/// <summary>
/// スキル: ダブルスラッシュ
/// </summary>
public class SlingSkill_FireroadHeight : SlingSkill_RoadHeightBase{
	/// <summary>
	/// スキルに使われるエフェクト群のパス
	/// </summary>
	public override string EFFECT_WORLD_PATH {
		get{
			// Keeps the base sounds: no launch sound, and the icicle edge sound while sweeping.
			return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01";
		}
	}

	/// <summary>
	/// スキルに使われるエフェクトのパス
	/// </summary>
	protected override string EFFECT_PATH {
		get{
			return "Effects/Sling_Skill/prefab/Fire_road";
		}
	}
}
