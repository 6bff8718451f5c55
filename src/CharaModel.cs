using System;
using System.Collections.Generic;

/// <summary>
/// One of the user's characters: its look and the equipment it wears.
/// </summary>
[Serializable]
public class CharaModel
{
	public int id;
	public string name;
	public AvatarModel avatar;
	public WeaponModel weapon;
	public HeadModel head;
	public BodyModel body;
	public AccessoryModel accessory;
	public int charaId;
	public bool leader;
	public int hp;
	public int cost;
	public int maxCost;
	public int freeCount;
	public List<SkillModel> skills = new List<SkillModel>();
	public SynergyModel synergy;
}
