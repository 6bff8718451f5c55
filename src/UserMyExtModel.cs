/*
 * UserMyExtModel is a serializable wrapper for one MyExtModel. MyExtModel stores gold, a friend
 * count, invite codes and account flags, plus four static readonly constants.
 */
using System;

[Serializable]
public class UserMyExtModel : BaseModel<UserMyExtModel>
{
    public MyExtModel myExt;

    public UserMyExtModel() { }

    public UserMyExtModel(MyExtModel myExt)
    {
        this.myExt = myExt;
    }
}

[Serializable]
public class MyExtModel
{
    /// <summary>
    /// These four values are static, not instance data, so deserializing a MyExtModel leaves them
    /// as declared. Each is fixed at 1 or 5.
    /// </summary>
    public static readonly int RECOVER_GOLD_NUM = 1;
    public static readonly int COST_TO_CHANGEC_CHARACTER = 5;
    public static readonly int BOX_EXTEND_GEM_COUNT = 1;
    public static readonly int BOX_EXTEND_BOX_COUNT = 5;

    public int gold;

    /// <summary>
    /// フレンド数
    /// </summary>
    public int friCnt;

	/// <summary>
	/// プレーヤーの招待コード
	/// </summary>
	public string inviteCode;

    /// <summary>
    /// プレーヤーのカスタム招待コード
    /// </summary>
    public string customInviteCode;

    public bool mpass;
    public bool isAgeAuthenticated;
    public bool is13thOver;

    public bool isAdvancedUser;
    public bool isAdvancedUserGoogle;
    public bool isSetGooglePassword;
    public string advancedUserMail;
}
