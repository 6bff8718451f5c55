/*
 * Effect controller for the bit. It lists the charge and discharge effects as its unique effects,
 * and its death-effect hook has an empty body, so this class plays nothing there. Init only defers
 * to the base class.
 */
using UnityEngine;

/// <summary>
/// 閃影のビットのエフェクト制御クラス
/// </summary>
public class Logic_GiantBit_Effect : Logic_Character_Effect
{
    /// <summary>
    /// 所有者
    /// </summary>
    public GiantBit Owner { get { return (GiantBit)base.Owner; } }

    protected override void DieEffect()
    {
    }

	protected override System.Collections.Generic.IEnumerable<string> UniqueEffects
	{
		get
		{
			yield return Parameter.GiantBit_Charge;
			yield return Parameter.GiantBit_Discharge;
		}
	}
    /// <summary>
    /// 閃影のビットのエフェクト制御クラスを初期化するメソッド
    /// </summary>
    /// <param name="parameter">閃影のビットのパラメータ</param>
    public override void Init(CharacterParameter parameter)
    {
        base.Init(parameter);
    }

    void OnDisable()
    {

    }
}
