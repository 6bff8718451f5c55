/*
 * One page of the friend list, with page counts and follow, follower and mutual counters;
 * FriendModel is a single entry.
 */
using System.Collections.Generic;

[System.Serializable]
public class FriendsModel : BaseModel<FriendsModel> {
  public List<FriendModel> friends;             // フレンドリストの配列
  public int page;                            // 現在のページ
  public int pages;                           // 全ページ数
  public int followCount;                     // フォローフォロワー画面で使用
  public int followerCount;                     // 〃
  public int mutualCount;                          // フォロー承認待ち通知で使用

  public FriendsModel() {}
}

[System.Serializable]
public class FriendModel {
  public int id;					// ユーザーid
  public string name;					// ユーザー名
  public int lv;						// ユーザーランク
  public int lastLoginAt;				// ユーザーの最終ログイン日時
  public CharaModel chara;				// キャラ情報
  public string appeal;				// 自己紹介文
  public bool isNew;						// 初めてフォローしましたかどうか
  public int followStatus;					// 0=フォロー外、1＝FWフォロー中、2=相互フォロー中
  public int mcount;							// メッセージの数（本体には含まれない）

  public FriendModel() {}

  /// <summary>
  /// Read-only view of mcount, as in FriendInfoModel.
  /// </summary>
  public int messageCount {
    get { return mcount; }
  }
}
