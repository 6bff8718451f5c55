using System;
using System.Collections.Generic;

/// <summary>
/// The weapon a character wears, as EquipmentModel.ToWeaponModel makes it.
/// </summary>
[Serializable]
public class WeaponModel : IHasSkillList
{
	public int id;
	public int equipmentId;
	public string model;
	public int modelVersion;
	public int atk;
	public int material;
	public int rapidity;
	public int rarity;
	public int cost;
	public int addedParamByAwake;
	public bool haveSling;
	public bool hasTrans;
	public int transReqSp;
	public List<SkillModel> skills;

	public List<SkillModel> GetSkillModels()
	{
		return skills;
	}

	public WeaponParameter ToWeaponParameter()
	{
		return new WeaponParameter(this);
	}

	/// <summary>
	/// The equipment form of the weapon (position WEAPON).
	/// </summary>
	public EquipmentModel ToEquipmentModel()
	{
		return new EquipmentModel { id = id, position = (int)EQUIPMENT_TYPE.WEAPON, equipmentId = equipmentId, model = model,
			modelVersion = modelVersion, atk = atk - addedParamByAwake, material = material, rapidity = rapidity, rarity = rarity,
			cost = cost, skills = skills, addedParamByAwake = addedParamByAwake };
	}
}
