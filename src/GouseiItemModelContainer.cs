/*
 * Holds one item slot's model, count and multiplier and controls how the slot is shown. Setters
 * only cache values, except that SetItemInfo also passes the model to the material view. Commit
 * shows the rarity icon and the material and writes the count and multiplier text, showing each
 * only when nonzero. Hide turns everything off, and Reset, which Start calls, clears the cache and
 * hides.
 */
using UnityEngine;

/// <summary>
/// アイテムの表示用のデータとコンポーネントを管理する。
/// </summary>
public class GouseiItemModelContainer : MonoBehaviour
{
  [SerializeField]
  private PrefabLocator itemMaterialLocator;
  [SerializeField]
  private PrefabLocator raritySpriteLocator;
  [SerializeField] exSpriteFont textCount;
  [SerializeField] exSpriteFont textMultiplier;

  ItemModel cachedItemModel;
  int cachedCount;
  float cachedMultiplier;

  void Start()
  {
    Reset();
  }

  /// <summary>
  /// リセットする。
  /// </summary>
  public void Reset()
  {
    var itemMaterial = itemMaterialLocator.GetInstance<ItemMaterial>();
    itemMaterial.Reset();

    cachedItemModel = null;
    cachedCount = 0;
    cachedMultiplier = 0.0f;

    Hide();
  }

  public ItemModel GetItemInfo()
  {
    return cachedItemModel;
  }

  public int GetCount()
  {
    return cachedCount;
  }

  public float GetMultiplier()
  {
    return cachedMultiplier;
  }

  /// <summary>
  /// アイテム情報を設定する。
  /// </summary>
  /// <param name="itemModel"></param>
  public void SetItemInfo(ItemModel itemModel)
  {
    cachedItemModel = itemModel;

    var itemMaterial = itemMaterialLocator.GetInstance<ItemMaterial>();
    itemMaterial.SetParam(cachedItemModel);
  }

  public void SetCount(int count)
  {
    cachedCount = count;
  }

  public void AddCount()
  {
    // The field is incremented first and SetCount writes the same value back, so 2 becomes 3.
    SetCount(++cachedCount);
  }

  public void SetMultiplier(float multiplier)
  {
    cachedMultiplier = multiplier;
  }

  /// <summary>
  /// 表示などの確定処理を行う。
  /// </summary>
  public void Commit()
  {
    raritySpriteLocator.gameObject.SetActive(true);
    itemMaterialLocator.gameObject.SetActive(true);
    // The count hides at 0, and the multiplier hides unless it is above float.Epsilon.
    textCount.gameObject.SetActive(cachedCount != 0);
    textMultiplier.gameObject.SetActive(cachedMultiplier > float.Epsilon);

    // Reads cachedItemModel, so it needs a non-null model from SetItemInfo since the last Reset.
    raritySpriteLocator.GetInstance<UIRarityIcon>().SetRarityIconIndex(cachedItemModel.GetRarity());

    var itemMaterial = itemMaterialLocator.GetInstance<ItemMaterial>();
    itemMaterial.RegistLayer(LayerMaskDef.GUIModel);
    itemMaterial.Commit();

    textCount.text = "x" + cachedCount.ToString();
    textCount.Commit();

    textMultiplier.text = cachedMultiplier.ToString();
    textMultiplier.Commit();
  }

  /// <summary>
  /// アイテムを表示していない状態にする。
  /// </summary>
  public void Hide()
  {
    itemMaterialLocator.gameObject.SetActive(false);
    raritySpriteLocator.gameObject.SetActive(false);
    textCount.gameObject.SetActive(false);
    textMultiplier.gameObject.SetActive(false);
  }

  /// <summary>
  /// Empty and Equals read the model held by ItemMaterial, not cachedItemModel; Empty is true when
  /// its material and rarity are both 0.
  /// </summary>
  public bool Empty()
  {
    var itemMaterial = itemMaterialLocator.GetInstance<ItemMaterial>();
    return (itemMaterial.itemModel.material == 0) && (itemMaterial.itemModel.rarity == 0);
  }

  public bool Equals(ItemModel itemModel)
  {
    var itemMaterial = itemMaterialLocator.GetInstance<ItemMaterial>();
    // Only material and rarity are compared.
    return (itemMaterial.itemModel.material == itemModel.material) && (itemMaterial.itemModel.rarity == itemModel.rarity);
  }
}
