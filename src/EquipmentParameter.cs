using System.Collections.Generic;

/// <summary>
/// What every piece of equipment carries into a battle: its skills and its material (element).
/// </summary>
[System.Serializable]
public class EquipmentParameter
{
	List<SkillModel> m_Skills = new List<SkillModel>();

	public List<SkillModel> Skills
	{
		get { return m_Skills; }
		// Null is stored as an empty list, as in WeaponParameter, so callers can always iterate.
		set { m_Skills = value ?? new List<SkillModel>(); }
	}

	public int Material;
}
