using System;
using System.Collections.Generic;

/// <summary>
/// One of the user's characters: its look (avatar), the equipment it wears and its synergy.
/// The model files of head and body hold "%s" where the face ("m1", "f1") goes.
/// </summary>
[Serializable]
public partial class CharaModel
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
	public int cost;
	public int maxCost;
	public List<SkillModel> skills;

	/// <summary>
	/// The character equipment of that gender is shown on (see CharaModels); without the user's
	/// characters, a figure of that gender in the first equipment's models.
	/// </summary>
	public static CharaModel GetMannequinModel(GENDER gender, CharaModels charas = null)
	{
		if (charas != null)
			return charas.GetCharaForEquipmentDetail(gender);
		return new CharaModel { avatar = new AvatarModel { face = gender == GENDER.FEMALE ? "f1" : "m1" },
			weapon = new WeaponModel { model = "w_0001" }, head = new HeadModel { model = "h_0001_%s" }, body = new BodyModel { model = "b_0001_%s" } };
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
}
