/*
 * This serializable normal-quest data nests dungeons, balloons and quests. Each NormalDungeonModel
 * holds QuestBalloonModel entries, and each balloon holds QuestDataModel items with field
 * synergies, sub quests and completion rewards. QuestDataModel exposes id, name and requiredAction
 * as BossId, Name and RequiredAction. IsEnableMaterial returns false for a null or empty
 * fieldSynergy; otherwise it caches the first synergy whose material is neither 0 nor 99, or a
 * material-99 entry when none exists. SubQuestModel derives NowAchieved, IsComplete and IsVisible
 * from its user and view codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class UserNormalQuestModel : BaseModel<UserNormalQuestModel>
{
	public List<NormalDungeonModel> dungeons;
    public int rewardItemType;
    public string rewardItemAttributes;
    public string questName;
}

[Serializable]
public class NormalDungeonModel
{
	public int id;
	public string name;
	public List<QuestBalloonModel> balloons;
    public RecipeModel recipe;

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

[Serializable]
public class QuestBalloonModel
{
	public int id;
	public string name;
	public int x;
	public int y;
	public int charaId;
	public string msg;
	public List<QuestDataModel> quests;
}

[Serializable]
public class QuestDataModel : IQuestData
{
    /// <summary>
    /// fieldSynergy starts as an empty list rather than null, and IsEnableMaterial still handles
    /// null.
    /// </summary>
    public List<FieldSynergy> fieldSynergy = new List<FieldSynergy>();

	public int id;
	public string name;
	public int requiredAction;
    public int requiredTicket;
    public int ticket;
	public int phaseCount;
    public string desc;
	public int userStatus;
	public string version;
	public bool enableFlag;
    public int difficulty;
    public string addMsg;
    public ImageInfoModel iconImageInfo;
    public List<SubQuestModel> sub;
    public List<UserUSPresentModel> compReward;

	/// <summary>
	/// BossId returns the quest id itself; there is no separate boss field.
	/// </summary>
	public int BossId
	{
		get
		{
			return id;
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
	}

	public int RequiredAction
	{
		get 
		{
			return requiredAction;
		}
	}

    /// <summary>
    /// isTicket is true only when ticket equals exactly 1.
    /// </summary>
    public bool isTicket
    {
        get
        {
            return ticket == 1;
        }
    }

    /// <summary>
    /// m_FsCache is set on the first IsEnableMaterial call that passes the empty checks and is
    /// never reset. Later changes to fieldSynergy are therefore not reflected in it.
    /// </summary>
    private FieldSynergy m_FsCache = null;

    public bool IsEnableMaterial
    {
        get
        {
            // A null or empty fieldSynergy returns false before the cache is touched.
            if( fieldSynergy == null )
            {
                return false;
            }

            if( !fieldSynergy.Any() )
            {
                return false;
            }

            if( m_FsCache == null )
            {
                // This takes the first entry whose material is neither 0 nor 99. For example,
                // materials [0, 99, 3, 7] yield the entry with 3.
                FieldSynergy fs = fieldSynergy.Find( s => s.material != 0 && s.material != 99 );
                // With no match, a FieldSynergy with material 99 and rate 0 is cached, so the
                // search is not repeated on later calls.
                if( fs == null )
                {
                    fs = new FieldSynergy();
                    fs.material = 99;
                    fs.rate = 0.0f;
                }
                m_FsCache = fs;
            }

            if( m_FsCache == null )
            {
                return false;
            }

            return true;
        }
    }
}

[Serializable]
public class FieldSynergy
{
    public int material;
    public float rate;
}

[Serializable]
public class SubQuestModel
{
    public int user;
    public List<UserUSPresentModel> rewards;
    public string desc = string.Empty;
    /// <summary>
    /// view defaults to ViewStatus.ALWAYS_VISIBLE, stored as its int value.
    /// </summary>
    public int view = (int)ViewStatus.ALWAYS_VISIBLE;

    public int userStatus
    {
        get
        {
            return this.user;
        }
    }

    public int viewStatus
    {
        get
        {
            return this.view;
        }
    }

    public bool NowAchieved
    {
        get
        {
            // NowAchieved is true only when user equals UserStatus.NOW_ACHIEVED.
            if (this.userStatus == (int)UserStatus.NOW_ACHIEVED)
            {
                return true;
            }
            return false;
        }
    }

    public bool IsComplete
    {

        get
        {
            // IsComplete is true only when user equals UserStatus.ACHIEVED.
            if (this.userStatus == (int)UserStatus.ACHIEVED)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// A sub quest that is not complete is shown only when it is always visible, or when it is
    /// invisible until achieved and has just been achieved.
    /// </summary>
    public bool IsVisible
    {
        get
        {
            // A complete sub quest is shown whatever its view value.
            if (this.IsComplete)
            {
                return true;
            }

            if (this.viewStatus == (int)ViewStatus.INVISIBLE_UNTIL_ACHIEVED)
            {
                return this.NowAchieved;
            }

            if (this.viewStatus == (int)ViewStatus.ALWAYS_VISIBLE)
            {
                return true;
            }

            return false;
        }
    }
}
