using System;
using System.Collections.Generic;

/// <summary>
/// The user's characters, as "/chara/list" answers them.
/// </summary>
[Serializable]
public class CharaModels : BaseModel<CharaModels>
{
	public List<CharaModel> charas;

	public CharaModels()
	{
	}

	public CharaModels(List<CharaModel> charas)
	{
		this.charas = charas;
	}

	/// <summary>
	/// The leader of the party, or the first character when none is marked.
	/// </summary>
	public CharaModel GetLeader()
	{
		return charas.Find(c => c.leader) ?? charas[0];
	}

	/// <summary>
	/// The character to show equipment of that gender on: the leader if it fits, else the first
	/// that does, else the leader.
	/// </summary>
	public CharaModel GetCharaForEquipmentDetail(GENDER gender)
	{
		CharaModel leader = GetLeader();
		if (leader.TestGender(gender))
			return leader;
		return charas.Find(c => c.TestGender(gender)) ?? leader;
	}

	public CharaModel GetCharaForEquipmentDetail(EquipmentModel equipment)
	{
		return GetCharaForEquipmentDetail((GENDER)equipment.gender);
	}

	public CharaModel GetCharaForId(int charaId)
	{
		return charas.Find(c => c.charaId == charaId);
	}

	/// <summary>
	/// The cost of everything the characters wear; with an equipment and a character id, as if
	/// that character wore the equipment in its place instead.
	/// </summary>
	public int CalculateTotalCost(EquipmentModel change, int charaId)
	{
		int total = 0;
		foreach (CharaModel c in charas)
		{
			int[] costs = { c.weapon == null ? 0 : c.weapon.cost, c.head == null ? 0 : c.head.cost, c.body == null ? 0 : c.body.cost };
			if (change != null && c.charaId == charaId && 1 <= change.position && change.position <= 3)
				costs[change.position - 1] = change.cost;
			foreach (int cost in costs) total += cost;
		}
		return total;
	}
}
