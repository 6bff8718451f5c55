/*
 * Serializable response model with no fields of its own.
 */
using System;

[Serializable]
public class EquipmentReduceModel  : BaseModel<EquipmentReduceModel> {


  public EquipmentReduceModel() : base() {

  }
}
