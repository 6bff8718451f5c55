/*
 * This is serializable special-quest data: a list of SpecialDungeonModel entries and a message.
 * Each dungeon carries a difficulty and its QuestDataModel list, and exposes nId, nt and ntv
 * through read-only NewsId, NewsTexture and NewsTextureVersion.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class UserSpecialQuestModel : BaseModel<UserSpecialQuestModel>
{
	public List<SpecialDungeonModel> dungeons;
    public string msg;
}

[Serializable]
public class SpecialDungeonModel
{
	public int id;
	public string name;
    public int difficulty;
	public int x;
	public int y;
	public List<QuestDataModel> quests;
    public string texture;
	public string msg;

	public int nId;
	public string nt;
	public int ntv;

	public int NewsId
	{
		get
		{
			return nId;
		}
	}
	
	public string NewsTexture
	{
		get
		{
			return nt;
		}
	}
	
	public int NewsTextureVersion
	{
		get
		{
			return ntv;
		}
	}
}

/// <summary>
/// UserUSPresentModel pairs a type code with an attributes string.
/// </summary>
[Serializable]
public class UserUSPresentModel
{
    public int type;
    public string attributes;
}
