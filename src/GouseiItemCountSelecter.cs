/*
 * Lets the player pick a count of one item with a slider, shows the count and the rarity, and
 * raises CountUpdated with the cached item. A touch reaches the slider only if it begins inside
 * the slider area, and isTouched gates the later updates and the release. During a held touch a
 * count of 0 changes the text but is not reported; on release with the slider at 0, that 0 is
 * reported once.
 */
using System;
using UnityEngine;

/// <summary>
/// カウント選択を行う。
/// </summary>
public class GouseiItemCountSelecter : MonoBehaviour
{
  [SerializeField]
  private PrefabLocator _countSelectSliderLocator;

  [SerializeField] TextMesh textItemCount;
  [SerializeField] UIRarityIcon rarityIcon;

  ItemModel cachedItemModel;

  bool isTouched;

  public event Action<ItemModel, int> CountUpdated;

  private CountSelectSlider countSelectSlider {
    get {
      return _countSelectSliderLocator.GetInstance<CountSelectSlider>();
    }
  }

  /// <summary>
  /// 選択クラスを初期化する。
  /// </summary>
  public void Init()
  {
    cachedItemModel = null;
    rarityIcon.SetRarityIconIndex(RARITY_TYPE.C);

    // Removing before adding keeps exactly one subscription when Init is called again.
    countSelectSlider.CountUpdated -= OnCountUpdated;
    countSelectSlider.CountUpdated += OnCountUpdated;
  }

  /// <summary>
  /// シーンを開始した時に呼ぶこと。
  /// </summary>
  public void ResetTween()
  {
    rarityIcon.GetComponent<PunchScaleTween>().ResetTween();
    textItemCount.GetComponent<PunchScaleTween>().ResetTween();
  }

  /// <summary>
  /// アイテムの情報を設定する。
  /// </summary>
  /// <param name="itemModel">アイテム</param>
  /// <param name="count">デフォルトカウント</param>
  /// <param name="max">最大カウント</param>
  public void SetItemInfo(ItemModel itemModel, int count, int max)
  {
    cachedItemModel = itemModel;

    rarityIcon.SetRarityIconIndex(itemModel.GetRarity());

    // The slider range is 0 to max, starting at count.
    countSelectSlider.Init(0, max, count);
    SetTextCount(count);
  }

  /// <summary>
  /// 選択中のアイテム情報を取得する。
  /// </summary>
  /// <returns>選択中のアイテム</returns>
  public ItemModel GetItemInfo(out int count)
  {
    count = countSelectSlider.GetCurrentValue ();
    return cachedItemModel;
  }

  /// <summary>
  /// アニメーションを開始する。
  /// </summary>
  public void StartAppearAnimation()
  {
    rarityIcon.GetComponent<PunchScaleTween>().Play();
  }

  /// <summary>
  /// カウントアップのアニメーションを開始する。
  /// </summary>
  public void StartCountUpAnimation()
  {
    textItemCount.GetComponent<PunchScaleTween>().Play();
  }

  /// <summary>
  /// 表示制御についてはこのクラスの外部で扱う。
  /// </summary>
  public bool IsInSliderArea(Vector3 inputPosition)
  {
    return countSelectSlider.IsInSliderArea (inputPosition);
  }

  /// <summary>
  /// 変更値をスライダーへ渡す。
  /// </summary>
  /// <param name="inputPosition"></param>
  public void TouchBegan(Vector3 inputPosition)
  {
    if (!IsInSliderArea(inputPosition))
    {
			return;
    }
    isTouched = true;
    countSelectSlider.TouchBegan(inputPosition);
  }

  public void TouchUpdated(Vector3 inputPosition)
  {
    if (!isTouched)
    {
			return;
    }
    countSelectSlider.TouchUpdated(inputPosition);
  }

  public void TouchReleased(Vector3 inputPosition)
  {
    if (!isTouched)
    {
			return;
    }
    isTouched = false;
    countSelectSlider.TouchReleased(inputPosition);

    // Zeros during the drag were suppressed; isTouched is now false, so this reports 0.
    if (countSelectSlider.GetCurrentValue() == 0)
    {
      OnCountUpdated(0);
    }
  }

  private void OnCountUpdated(int count)
  {
    SetTextCount(count);

    // For example, dragging 3 to 0 to 2 shows 0 without raising it, then raises 2.
    if (isTouched && 0 == count)
    {
      return;
    }
    InvokeCountUpdatedDelgate(cachedItemModel, count);
  }

  private bool AreSameItems(ItemModel itemA, ItemModel itemB)
  {
    return (itemA.GetMaterialType() == itemB.GetMaterialType()) && (itemA.GetRarity() == itemB.GetRarity());
  }

  private void SetTextCount(int count)
  {
    textItemCount.text = "x" + count;
  }

  private void InvokeCountUpdatedDelgate(ItemModel itemModel, int count)
  {
    if (CountUpdated != null)
    {
      // Sends cachedItemModel rather than the itemModel parameter; at the one call site they are
      // the same.
      CountUpdated (cachedItemModel, count);
    }
  }
}
