/*
 * Wraps the FriendModel for a received friend request.
 */
using System;

[System.Serializable]
public class FriendStatusModel : BaseModel<FriendStatusModel> {
  public FriendModel status;   // 送られてきたリクエストを示すFriendModel 送られてきたリクエストを送信したユーザの情報

  public FriendStatusModel() {}
}
