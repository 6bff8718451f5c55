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
}
