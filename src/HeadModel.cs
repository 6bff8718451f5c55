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
}
