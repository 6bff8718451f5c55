using System;
using System.Collections.Generic;

/// <summary>
/// One of the user's characters: its look (avatar), the equipment it wears and its synergy.
/// The model files of head and body hold "%s" where the face ("m1", "f1") goes.
/// </summary>
[Serializable]
public class CharaModel
{
	public int id;
	public int charaId;
	public string name;
	public string userName;
	public int hp;
	public int freeCount;
	public bool leader;
	public AvatarModel avatar;
	public WeaponModel weapon;
	public HeadModel head;
	public BodyModel body;
	public AccessoryModel accessory;
	public SynergyModel synergy;

	/// <summary>
	/// The character equipment of that gender is shown on (see CharaModels).
	/// </summary>
	public static CharaModel GetMannequinModel(GENDER gender, CharaModels charas)
	{
		return charas.GetCharaForEquipmentDetail(gender);
	}

	/// <summary>
	/// Sets the face, whose first letter gives the gender ("m2" to "f2").
	/// </summary>
	public void ChangeGender(string face)
	{
		avatar.face = face;
	}

	public bool IsMan()
	{
		return avatar != null && avatar.face != null && avatar.face.StartsWith("m");
	}

	/// <summary>
	/// Whether the character is of the gender; equipment for all or other genders fits anyone.
	/// </summary>
	public bool TestGender(GENDER gender)
	{
		if (gender == GENDER.MALE) return IsMan();
		if (gender == GENDER.FEMALE) return !IsMan();
		return true;
	}

	public string GetWeaponModelPath()
	{
		return weapon.model;
	}

	public string GetHeadModelPath()
	{
		return head.model.Replace("%s", avatar.face);
	}

	public string GetBodyModelPath()
	{
		return body.model.Replace("%s", avatar.face);
	}

	/// <summary>
	/// What the character's models need loaded: head, body and weapon.
	/// </summary>
	public List<LoadCommand> GetLoadCommandList()
	{
		return new List<LoadCommand> {
			new LoadCommand(GetHeadModelPath(), head.modelVersion),
			new LoadCommand(GetBodyModelPath(), body.modelVersion),
			new LoadCommand(GetWeaponModelPath(), weapon.modelVersion),
		};
	}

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
		return param;
	}
}
