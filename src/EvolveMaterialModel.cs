/*
 * Serializable evolution material that can be turned into an ItemModel for display or use as an
 * item.
 */
using System;

[Serializable]
public class EvolveMaterialModel  {
  public int id;
  public int count;
  public int material;
  public int rarity;
  public string model;
  public int modelVersion;

  /// <summary>
  /// Copies all six fields into a new ItemModel; ItemModel fields not set here stay at their
  /// defaults.
  /// </summary>
  public ItemModel ToItemModel()  {
    ItemModel model = new ItemModel();
    model.id = this.id;
    model.count = this.count;
    model.material = this.material;
    model.rarity = this.rarity;
    model.model = this.model;
    model.modelVersion = modelVersion;
    return model;
  }
}
