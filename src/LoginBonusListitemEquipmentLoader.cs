/*
 * Shows a list item that already exists instead of loading an asset. Load activates it and lets
 * the subclass fill it from the data, and Unload deactivates it again.
 */
using UnityEngine;

public abstract class LoginBonusListItemEquipmentLoader : ILoginBonusGameObjectLoarder
{
	protected ListItemEquipment listItemEquipment;
	
	public LoginBonusListItemEquipmentLoader(ListItemEquipment listItemEquipment)
	{
		this.listItemEquipment = listItemEquipment;
	}

	#region ILoginBonusGameObjectLoarder implementation

    /// <summary>
    /// The callback is not called here; the item is ready as soon as this method returns.
    /// </summary>
    public void LoadLoginBonusGameObject(ILoginBonusData data, System.Action<GameObject> callback)
	{
		listItemEquipment.gameObject.SetActive(true);
		PrepareListItemEquipment(data, listItemEquipment);
	}
	
	protected abstract void PrepareListItemEquipment(ILoginBonusData data, ListItemEquipment listItemEquipment);

	public void UnloadGameObject()
	{
		listItemEquipment.gameObject.SetActive(false);
	}
	#endregion
}
