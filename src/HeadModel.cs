using System;
using System.Collections.Generic;

/// <summary>
/// The head part a character wears, as EquipmentModel.ToHeadModel makes it.
/// </summary>
[Serializable]
public class HeadModel : IHasSkillList
{
	public int id;
	public int equipmentId;
	public string model;
	public int modelVersion;
	public int hp;
	public int def;
	public int material;
	public int rapidity;
	public int rarity;
	public int cost;
	public int addedParamByAwake;
	public List<SkillModel> skills;

	public List<SkillModel> GetSkillModels()
	{
		return skills;
	}

	public HeadParameter ToHeadParameter()
	{
		return new HeadParameter { Skills = skills, Material = material };
	}

	/// <summary>
	/// The equipment form of the head part (position HEAD).
	/// </summary>
	public EquipmentModel ToEquipmentModel()
	{
		return new EquipmentModel { id = id, position = (int)EQUIPMENT_TYPE.HEAD, equipmentId = equipmentId, model = model,
			modelVersion = modelVersion, hp = hp - addedParamByAwake, def = def, material = material, rapidity = rapidity,
			rarity = rarity, cost = cost, skills = skills, addedParamByAwake = addedParamByAwake };
	}
}
