using UnityEngine;

/// <summary>
/// ¼ 閃体のビットサウンド制御クラス
/// </summary>
public class Logic_GiantBit_Sound : Logic_Monster_Sound
{
	// ゲームオブジェクト取得
	GiantBit m_owner = null;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="parameter"></param>
	public override void Init(CharacterParameter parameter)
	{
		base.Init(parameter);
		// Cached after base Init, so the Play methods must not run before Init.
		m_owner = (GiantBit)Owner;
	}


	public void PlayMagic()
	{
		// 攻撃サウンド再生
		PlaySE(m_owner.SEParam.GiantBit_Magic);
	}

	public void PlayCharge()
	{
		// チャージサウンド再生
		PlaySE(m_owner.SEParam.GiantBit_Charge);
	}
}
