using System;
using System.Collections.Generic;

/// <summary>
/// The body part a character wears, as EquipmentModel.ToBodyModel makes it.
/// </summary>
[Serializable]
public class BodyModel : IHasSkillList
{
	public int id;
	public int equipmentId;
	public string name;
	public string model;
	public int modelVersion;
	public int def;
	public int material;
	public int rarity;
	public int cost;
	public int addedParamByAwake;
	public List<SkillModel> skills;

	public List<SkillModel> GetSkillModels()
	{
		return skills;
	}

	public BodyParameter ToBodyParameter()
	{
		return new BodyParameter(this);
	}

	/// <summary>
	/// The equipment form of the body part (position BODY).
	/// </summary>
	public EquipmentModel ToEquipmentModel()
	{
		return new EquipmentModel { id = id, position = (int)EQUIPMENT_TYPE.BODY, equipmentId = equipmentId, name = name,
			model = model, modelVersion = modelVersion, def = def - addedParamByAwake, material = material, rarity = rarity,
			cost = cost, skills = skills, addedParamByAwake = addedParamByAwake };
	}
}
