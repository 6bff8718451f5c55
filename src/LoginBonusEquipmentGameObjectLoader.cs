/*
 * Maps login bonus data onto a new EquipmentModel and passes it to SetEquipmentData on the list
 * item that the base loader activated. The id goes to equipmentId, and the model name and version
 * go to the model fields.
 */
using UnityEngine;

public class LoginBonusEquipmentGameObjectLoader : LoginBonusListItemEquipmentLoader
{
	public LoginBonusEquipmentGameObjectLoader(ListItemEquipment listItemEquipment) : base(listItemEquipment)
	{
	}
	
	protected override void PrepareListItemEquipment(ILoginBonusData data, ListItemEquipment listItemEquipment)
	{
		EquipmentModel model = new EquipmentModel();
		model.equipmentId = data.Id;
		model.name = data.Name;
		model.rarity = data.Rarity;
		model.model = data.ModelName;
		model.modelVersion = data.ModelVersion;
		listItemEquipment.SetEquipmentData(model, true);
	}
}
