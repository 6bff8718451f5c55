using System;

/// <summary>
/// The accessory a character wears, as EquipmentModel.ToAccessoryModel makes it.
/// </summary>
[Serializable]
public class AccessoryModel
{
	public int id;
	public string name;
	public string model;
	public int material;
	public int rarity;
	public int cost;
	public int addedParamByAwake;
}
