/*
 * Item list response; the list constructor stores the given list reference as it is.
 */
using System.Collections.Generic;

[System.Serializable]
public class ItemModels : BaseModel<ItemModels> {
  public List<ItemModel> items;                                               // アイテムの配列
  public ItemModels() {}
  public ItemModels(List<ItemModel> items) {
    this.items = items;
  }
}
