using System;
using System.Collections.Generic;

/// <summary>
/// The body part a character wears, as EquipmentModel.ToBodyModel makes it.
/// </summary>
[Serializable]
public class BodyModel : IHasSkillList
{
	public int id;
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
}
