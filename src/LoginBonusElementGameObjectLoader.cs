/*
 * Turns login bonus data into a new ElementModel and gives it to SetElementData on the list item
 * that the base loader activated. The model name and version go into the element's image fields.
 */
using UnityEngine;

public class LoginBonusElementGameObjectLoader : LoginBonusListItemEquipmentLoader
{
	public LoginBonusElementGameObjectLoader(ListItemEquipment listItemEquipment) : base(listItemEquipment)
	{
	}
	
	protected override void PrepareListItemEquipment(ILoginBonusData data, ListItemEquipment listItemEquipment)
	{
		ElementModel model = new ElementModel();
		model.id = data.Id;
		model.name = data.Name;
		model.rarity = data.Rarity;
		model.image = data.ModelName;
		model.imageVersion = data.ModelVersion;
		listItemEquipment.SetElementData(model, true);
	}
}
