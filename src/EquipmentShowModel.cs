/*
 * Serializable response model wrapping one equipment record as detail.
 */
using System;

[Serializable]
public class EquipmentShowModel  : BaseModel<EquipmentShowModel> {
	public EquipmentModel detail;

	public EquipmentShowModel() : base() {

	}
}
