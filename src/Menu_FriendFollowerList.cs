/// <summary>
/// Lists the player's followers from /friend/followerlist and lets the detail menu follow back,
/// unfollow or open chat. Selection opens the detail with isFollowed true, and with isFollowing
/// true only when followStatus is 2. Follow and unfollow change the friend's status in place and
/// refresh the list and the detail without reloading. A followStatus of 1 blocks both chat and
/// unfollow.
/// </summary>
public class Menu_FriendFollowerList : Menu_FriendListBase
{
    protected override string GetFriendModelAPIString()
    {
        return "/friend/followerlist";
    }

    protected override string GetFooterKey()
    {
        return "FriendFollowerList";
    }

    protected override string GetNoFriendAdviceString()
    {
        return GameString.GetString(Message.Common_msg.FRIEND_NO_FOLLOWER_MESSAGE, -1);
    }

    protected override void RequestFriendCountImpl(FriendsModel friendsModel, MyModel myModel, Menu_FriendListBase.FriendCountRequestDelegate friendCountRequest)
    {
        // Uses the server's followerCount against maxFollowerCnt, not the size of the current
        // page.
        friendCountRequest(friendsModel.followerCount, myModel.maxFollowerCnt, FriendCounterWindow.MODE.FOLLOWER);
    }

    protected override void OnFriendSelected(FriendModel friendModel)
    {
        base.ShowDetail(friendModel, friendModel.followStatus == 2, true);
    }

    protected override void OnSendMessageRequested(FriendModel friendModel)
    {
        if (friendModel.followStatus == 1)
        {
            return;
        }
        base.ShowChatRoom(friendModel);
    }

    protected override void OnFollowRequested(FriendModel friendModel)
    {
        base.RequestFollowFriend(friendModel, delegate
        {
            // Runs only after a successful follow. UpdateFollowStatus redraws the list and
            // UpdateDetail refreshes the open detail menu.
            base.UpdateFollowStatus(friendModel, FOLLOW_STATUS.RERATION_FOLLOW);
            base.UpdateDetail(friendModel, true, true);
        });
    }

    protected override void OnUnfollowRequested(FriendModel friendModel)
    {
        if (friendModel.followStatus == 1)
        {
            return;
        }
        base.RequestUnfollowFriend(friendModel, delegate
        {
            // Only after a successful unfollow; the entry stays in the list with its status
            // lowered.
            base.UpdateFollowStatus(friendModel, FOLLOW_STATUS.SINGLE_FOLLOW);
            base.UpdateDetail(friendModel, false, true);
        });
    }
}
