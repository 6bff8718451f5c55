using System.Collections.Generic;

/// <summary>
/// The character's status as the battle counts it (passive skills, battle parameters), apart from
/// CharaModel.cs so that the answers' data stands without the battle classes.
/// </summary>
public partial class CharaModel
{
	/// <summary>
	/// The status with the passive skills applied; the party skills of friends count only while
	/// the character is in the squad with them.
	/// </summary>
	PassiveSkillUtils.SkillAppliedStatus GetAppliedStatus(CharaModel[] friends, bool inSquad)
	{
		return PassiveSkillUtils.ApplyPassiveSkill(this, inSquad ? friends : null, synergy == null ? 0 : synergy.upRate);
	}

	public int GetAtkIncludingPassiveSkill(CharaModel[] friends = null, bool inSquad = true)
	{
		return GetAppliedStatus(friends, inSquad).atk;
	}

	public int GetHpIncludingPassiveSkill(CharaModel[] friends = null, bool inSquad = true)
	{
		return GetAppliedStatus(friends, inSquad).hp;
	}

	public int GetDefIncludingPassiveSkill(CharaModel[] friends = null, bool inSquad = true)
	{
		return GetAppliedStatus(friends, inSquad).def;
	}

	/// <summary>
	/// The battle parameters of the character in deck slot index.
	/// </summary>
	public PlayerParameter ToPlayerParameter(int index)
	{
		PlayerParameter param = new PlayerParameter();
		param.PlayerCharacterName = name;
		param.WeaponParam = weapon.ToWeaponParameter();
		param.HeadParam = head.ToHeadParameter();
		param.BodyParam = body.ToBodyParameter();
		param.AccessoryParam = new AccessoryParameter();
		param.ElementParam = new ElementParameter { Skills = new List<SkillModel>() };
		param.HeadPath = GetHeadModelPath();
		param.HeadVersion = head.modelVersion;
		param.BodyPath = GetBodyModelPath();
		param.BodyVersion = body.modelVersion;
		param.MaxHP = head.hp;
		param.Defense = body.def;
		param.EyeType = avatar.eye;
		param.IsMan = IsMan();
		param.TakeWeaponRates();
		return param;
	}
}
