/// <summary>
/// Result of a user search that can be converted to the FriendModel used by friend lists;
/// SearchUserModel holds the found user's profile.
/// </summary>
[System.Serializable]
public class FriendSearchModel : BaseModel<FriendSearchModel> {
  public SearchUserModel user;                                  // ユーザー情報：ランクや名前など
  public CharaModel chara;                                  // キャラ情報
  public bool isFollowing;                                     // ログインユーザがフォローしている場合＝true
  public bool isFollower;                                      // ログインユーザがフォローされている場合＝true

  public FriendSearchModel() {}

  /// <summary>
  /// A missing user marks an empty result, and ToFriendModel then returns null.
  /// </summary>
  public bool IsNull() {
    return user == null;
  }

  /// <summary>
  /// Copies the profile fields and shares the chara reference; isNew and mcount keep their
  /// defaults.
  /// </summary>
  public FriendModel ToFriendModel() {
    if (IsNull()) {
      return null;
    }

    FriendModel f = new FriendModel();
    f.id = user.id;					                // ユーザーID
    f.name = user.name;					            // ユーザー名
    f.lv = user.lv;						                // ユーザーランク
    f.appeal = user.appeal;				            // 自己紹介文
    f.lastLoginAt = user.lastLoginAt;		        // ユーザーの最終ログイン日時
    f.chara = chara;					              // キャラ情報
    // Exactly one of the two flags being true gives 1, whichever flag it is.
    if (isFollowing && isFollower) {                // isFollowing && isFollower=true→相互フォロー中=2
      f.followStatus = 2;
    }
    else if (!isFollowing && !isFollower) {          // isFollowing = false && isFollower=false→フォロー外=0
      f.followStatus = 0;
    }
    else {                                          // それ以外はフォロー中=1
      f.followStatus = 1;
    }
    return f;
  }
}

[System.Serializable]
public class SearchUserModel {
	public int id;				//ユーザーid
	public string name;			//ユーザ名
	public int lv;				//ユーザランク
	public string appeal;		//自己紹介文
	public int lastLoginAt;		//ユーザーの最終ログイン日時
}
