using UnityEngine;


/// <summary>
/// ドラゴン用の石
/// </summary>
public class DragonStone : StageGimmickBase
{
	/// <summary>
	/// 半径
	/// </summary>
	public const float RADIUS = 0.8f;

	/// <summary>
	/// 防御力に参照されないダメージ量
	/// </summary>
	private float _defense = 0;


	/// <summary>
	/// オーナー
	/// </summary>
	public Dragon Owner { get { return (Dragon)base.Owner; } }


	/// <summary>
	/// ステータスを取得する
	/// </summary>
	public override BattleCharacterStats GetStats()
	{
		// 基本ステータスから防御力を固定値で設定する
		var stats = base.GetStats();
		// Defense is forced to _defense, which is 0, so the stone's base defense never reduces
		// damage.
		stats.Defense = _defense;

		return stats;
	}


	/// <summary>
	/// HPリングを表示する
	/// </summary>
	protected override bool ShowHPRing { get { return true; } }

	/// <summary>
	/// 状態異常ノックバックが可能か
	/// </summary>
	protected override bool CanKnockBack { get { return false; } }

	/// <summary>
	/// 破壊可能か
	/// </summary>
	protected override bool IsDestroyable { get { return true; } }


	public override void Init(CharacterBase owner, GIMMICK_TYPE type, GimmickResource resource)
	{
		// Type is stored before base Init, so anything base Init reads already sees it.
		m_GimmickType = type;
		base.Init(owner, type, resource);
	}

	/// <summary>
	/// 殺すときのパラメーメーター計算を行わない
	/// </summary>
	public override void Kill(CharacterBase attacker)
	{
		// Effect plays before base Kill while the stone is still in place.
		Owner.EffectPlayer.PlayEffectOneShot("METEOR_DESTROY", CacheTrans.position);

		base.Kill(attacker);


		// 除去を追加
		StageObjectManager.I.RemoveStageObject(this);

	}

}
