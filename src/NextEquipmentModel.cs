/*
 * Serializable summary of the equipment an item evolves into; GetRarityList reads its rarity.
 */
using System;

[Serializable]
public class NextEquipmentModel  {
  public int cost;
  public int rarity;
  public string model;
  public string name;
  public int gender;
  public int material;

  /// <summary>
  /// Copies only cost, rarity, model, name, gender and material, so the result keeps
  /// EquipmentModel's defaults elsewhere, such as id 0 and atk, def and hp of -1.
  /// </summary>
  public EquipmentModel ToEquipmentModel() {
    EquipmentModel equipmentModel = new EquipmentModel();

    equipmentModel.cost = this.cost;
    equipmentModel.rarity = this.rarity;
    equipmentModel.model = this.model;
    equipmentModel.name = this.name;
    equipmentModel.gender = this.gender;
    equipmentModel.material = this.material;

    return equipmentModel;
  }
}
