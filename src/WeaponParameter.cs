/*
 * Serializable weapon data built from a WeaponModel or a bare name, holding stats, skills, rarity
 * and model details, with attack power kept in an XorFloat. Weapon type is inferred from
 * substrings of the name, and sling ability from whether any skill's class name resolves to a
 * SlingSkillBase subclass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
[Serializable]
public class WeaponParameter
{
	public enum TYPE {
		NONE = -1,
		BLADE = 0x0,
		HAMMER = 0x1,
		LANCE = 0x2,
		ROD = 0x3,
		GLOVE = 0x4,
		MAX_NUM = 0x5
	}

	public List<SkillModel> Skills
	{
		get
		{
			return m_Skills;
		}
		set
		{
			// A null list is replaced by an empty one, so Skills stays non-null after any
			// assignment.
			if (value == null) {
				m_Skills = new List<SkillModel>();
			} else {
				m_Skills = value;
			}
		}
	}

	public RARITY_TYPE Rarity
	{
		get
		{
			return m_rarity;
		}
		set
		{
			m_rarity = value;
		}
	}

	public string Name
	{
		get
		{
			return m_Name;
		}
		set
		{
			m_Name = value;
		}
	}

	public float AttackPower
	{
		get
		{
			return m_AttackPower.value;
		}
		set
		{
			m_AttackPower.value = value;
		}
	}

	public int EffectLevel
	{
		get
		{
			return m_EffectLevel;
		}
		set
		{
			m_EffectLevel = value;
		}
	}

	public bool HaveSling
	{
		get
		{
			// Computed from the skill list; the setter ignores its value, so HaveSling always
			// reflects the skills.
			return GetSlingSkills().Count > 0;
		}
		set
		{
		}
	}

	public int ModelVersion
	{
		get
		{
			return modelVersion;
		}
		set
		{
			modelVersion = value;
		}
	}

	public int Material
	{
		get
		{
			return material;
		}
	}

	public static TYPE GetWeaponTypeByName(string name)
	{
		// Names shorter than two characters, or with none of the markers, fall back to GLOVE;
		// markers are tried in the order blade, lance, hammer, glove, rod, e.g. "w_l01" gives
		// LANCE.
		if (name.Length < 2) {
			return TYPE.GLOVE;
		}
		TYPE result = TYPE.GLOVE;
		if (name.Contains("w_b")) {
			result = TYPE.BLADE;
		} else if (name.Contains("w_l")) {
			result = TYPE.LANCE;
		} else if (name.Contains("w_h")) {
			result = TYPE.HAMMER;
		} else if (name.Contains("w_g")) {
			result = TYPE.GLOVE;
		} else if (name.Contains("w_r")) {
			result = TYPE.ROD;
		}
		return result;
	}

	public static int GetWeaponType(string weaponName)
	{
		// Maps the third character through "bhlrg" to a TYPE index, e.g. "w_h01" gives 1, HAMMER;
		// unknown letters give 0, and names shorter than three characters throw.
		int typeIndex = "bhlrg".IndexOf(weaponName[2]);
		return (typeIndex != -1) ? typeIndex : 0;
	}

	public TYPE GetWeaponType()
	{
		return GetWeaponTypeByName(m_Name);
	}

	public Dictionary<Type, SkillModel> GetSlingSkills()
	{
		Dictionary<Type, SkillModel> result = new Dictionary<Type, SkillModel>();
		if (Skills == null) {
			return result;
		}
		// Keeps only skills whose class name resolves to a subclass of SlingSkillBase, keyed by
		// the resolved type; two skills of the same type make ToDictionary throw.
		return (from skill in Skills
				select new { 
	skill = skill, 
	type = TypeHelper.GetType(skill.classname, false) 
} into a
		where a.type != null
		where a.type.IsSubclassOf(typeof(SlingSkillBase))
		select a).ToDictionary(x => x.type, x => x.skill);
	}

	public WeaponParameter()
	{
	}

	public WeaponParameter(string weaponName)
	{
		this.Name = weaponName;
	}

	public WeaponParameter(WeaponModel weapon)
	{
		this.AttackPower = weapon.atk;
		this.Name = weapon.model;
		this.Rarity = (RARITY_TYPE)weapon.rarity;
		this.Skills = weapon.skills;
		this.HaveSling = weapon.haveSling;
		this.ModelVersion = weapon.modelVersion;
		this.material = weapon.material;
		this.HasTrans = weapon.hasTrans;
		this.TransRequireSp = weapon.transReqSp;
	}

	[SerializeField]
	private RARITY_TYPE m_rarity;
	[SerializeField]
	private XorFloat m_AttackPower = (XorFloat)1f;
	[SerializeField]
	private string m_Name;
	[SerializeField]
	private int m_EffectLevel;
	[SerializeField]
	private List<SkillModel> m_Skills = new List<SkillModel>();
	[SerializeField]
	private int material;
	private int modelVersion;
	public bool HasTrans;
	public int TransRequireSp;
}
