/*
 * Copies login bonus data into a new ItemModel, with the model name and version in its model
 * fields, and passes it to SetItemData on the list item that the base loader activated.
 */
using UnityEngine;

public class LoginBonusItemGameObjectLoader : LoginBonusListItemEquipmentLoader
{
	public LoginBonusItemGameObjectLoader(ListItemEquipment listItemEquipment) : base(listItemEquipment)
	{
	}
	
	protected override void PrepareListItemEquipment(ILoginBonusData data, ListItemEquipment listItemEquipment)
	{
		ItemModel model = new ItemModel();
		model.id = data.Id;
		model.name = data.Name;
		model.rarity = data.Rarity;
		model.model = data.ModelName;
		model.modelVersion = data.ModelVersion;
		listItemEquipment.SetItemData(model, true);
	}
}
