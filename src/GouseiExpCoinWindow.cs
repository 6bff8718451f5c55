/*
 * Shows the coin cost and the owned coins for synthesis. It punches the cost text when the cost
 * changes while active, and blinks it toward costOverColor while the cost exceeds the owned coins.
 * The default text color is read in Awake, and is restored by Reset and whenever the cost becomes
 * affordable.
 */
using System;
using UnityEngine;

/// <summary>
/// 合成ウィンドウの経験値&コイン部分のフレームを制御する。
/// </summary>
public class GouseiExpCoinWindow : MonoBehaviour
{
  [SerializeField] TextMesh textCostCoin;
  [SerializeField] TextMesh textOwnCoin;

  Color defautTextColor;
  int previousCostCoin = 0;
	int previousExp = 0;

	[SerializeField]
	Color costOverColor = Color.red;

  void Awake()
  {
    defautTextColor = textCostCoin.color;
  }

  /// <summary>
  /// リセットする。
  /// </summary>
  public void Reset()
  {
    textOwnCoin.text = string.Empty;
    textCostCoin.text = string.Empty;

    textCostCoin.color = defautTextColor;
  }

	/// <summary>
	/// コイン表示を更新する。
  /// </summary>
	/// <param name="cost">消費コイン</param>
	/// <param name="own">所持コイン</param>
  public void SetCoin(int cost, int own)
  {
    textCostCoin.text = cost.ToString();
    textOwnCoin.text = own.ToString();

    // previousCostCoin starts at 0, so a first cost of 0 is not a change; Reset does not clear it.
    var changedCost = (previousCostCoin != cost);

    previousCostCoin = cost;

    // アクティブなときのみ、<消費>アニメーションを再生する。
    if (changedCost && gameObject.activeSelf)
    {
      textCostCoin.gameObject.SetActive(true);
      textCostCoin.GetComponent<PunchScaleTween>().Play();
    }

		// cost の方が多い場合は、赤ブリンクを始める。
		if (cost > own)
		{
			// The tween is named CostOver so that the else branch stops only this tween; each call
			// while cost exceeds own starts another ValueTo under that name.
			iTween.ValueTo(
				textCostCoin.gameObject,
				iTween.Hash(
					"name", "CostOver",
					"time", 1.5f,
					"from", defautTextColor,
					"to", costOverColor,
					"looptype", iTween.LoopType.pingPong, 
					"easetype", iTween.EaseType.linear,
					"onupdate", new Action<Color>(colorOut => {
						textCostCoin.color = colorOut;
					})
				)
			);
		}
		else
		{
			iTween.StopByName (textCostCoin.gameObject, "CostOver");

			textCostCoin.color = defautTextColor;
		}
  }
}
