/*
 * Friend counters for the player: pending followers, follow and follower counts, invites left, the
 * next invite reward and messages.
 */
using System;

[System.Serializable]
public class FriendInfoModel : BaseModel<FriendInfoModel> {
  public int newFollowerCount;      // 承認待ちフレンドの数
  public int followCount;           // フォロー中の数
  public int followerCount;         // フォローされている数
  public int canInviteCount;        // 今日紹介できる残りの人数
  public int inviteNextGem;         // 次のフォローアップでもらえるダイヤの数
  public int mcount;                // メッセージが来ている数（本体には含まれない）

  public FriendInfoModel() {}

  /// <summary>
  /// Read-only view of mcount.
  /// </summary>
  public int messageCount {
    get { return mcount; }
  }
}
