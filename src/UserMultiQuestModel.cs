/*
 * This is serializable multi-quest data: a list of MultiDungeonModel entries plus ft, which
 * FirstTouchAfterRecovery reads and writes. Each dungeon exposes nId, nt and ntv through read-only
 * NewsId, NewsTexture and NewsTextureVersion.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class UserMultiQuestModel : BaseModel<UserMultiQuestModel>
{
    public List<MultiDungeonModel> dungeons;
    public bool ft;

    public bool FirstTouchAfterRecovery
    {
        get
        {
            return ft;
        }

        set
        {
            ft = value;
        }
    }
}

[Serializable]
public class MultiDungeonModel
{
    public int id;
    public string name;
    public List<QuestDataModel> quests;
    /// <summary>
    /// msg starts as an empty string rather than null.
    /// </summary>
    public string msg = string.Empty;
    public string texture;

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
