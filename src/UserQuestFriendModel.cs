/*
 * This is serializable friend-list data: UserQuestFriendModel holds friends and strangers as
 * QuestFriendModel lists, plus a reward record. QuestFriendModel nests a FOLLOW_STATUS enum whose
 * members take their values from the top-level FOLLOW_STATUS. The int followStatus can therefore
 * be cast to either enum with the same result.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class UserQuestFriendModel : BaseModel<UserQuestFriendModel>
{
	public List<QuestFriendModel> friends;
    public List<QuestFriendModel> strangers;
    public QuestFriendRewardModel reward;
}

[Serializable]
public class QuestFriendModel
{
	public int id;
	public string name;
	public int lv;
	public string appeal;
    public int followStatus;
	public int atendLimit;
	public int point;
	public int lastLoginAt;
	public CharaModel chara;

	/// <summary>
	/// The follow states of followStatus under the map's names.
	/// </summary>
	public enum FOLLOW_STATUS
	{
		/// <summary>
		/// global:: is needed here because the bare name FOLLOW_STATUS inside this class would
		/// resolve to the nested enum itself.
		/// </summary>
		NOTHING = global::FOLLOW_STATUS.NONE_FOLLOW,
		FOLLOW_A = global::FOLLOW_STATUS.SINGLE_FOLLOW,
		MUTUALITY = global::FOLLOW_STATUS.RERATION_FOLLOW,
	}
}

[Serializable]
public class StrangerModel
{
    public int id;
    public string name;
    public int lv;
    public int followStatus;
    public int point;
    public string appeal;
    public CharaModel chara;
}

[Serializable]
public class QuestFriendRewardModel
{
	public int rewardItemId;
	public int rewardItemType;
	public int rewardItemCount;
	public string rewardItemAttributes;
	public int rewardItemOrder;
}
