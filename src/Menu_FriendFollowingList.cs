/// <summary>
/// Lists the accounts the player follows, from /friend/list. Selection opens the detail as
/// following, and as followed only when followStatus is 2. Chat always opens, follow does nothing,
/// and a successful unfollow reloads the page so the entry drops out.
/// </summary>
public class Menu_FriendFollowingList : Menu_FriendListBase
{
    protected override string GetFriendModelAPIString()
    {
        return "/friend/list";
    }

    protected override string GetFooterKey()
    {
        return "FriendFollowingList";
    }

    protected override string GetNoFriendAdviceString()
    {
        return GameString.GetString(Message.Common_msg.FRIEND_NO_FOLLOWING_MESSAGE, -1);
    }

    protected override void RequestFriendCountImpl(FriendsModel friendsModel, MyModel myModel, Menu_FriendListBase.FriendCountRequestDelegate friendCountRequest)
    {
        // Uses followCount against maxFollowCnt in FOLLOWING mode.
        friendCountRequest(friendsModel.followCount, myModel.maxFollowCnt, FriendCounterWindow.MODE.FOLLOWING);
    }

    protected override void OnFriendSelected(FriendModel friendModel)
    {
        base.ShowDetail(friendModel, true, friendModel.followStatus == 2);
    }

    protected override void OnSendMessageRequested(FriendModel friendModel)
    {
        base.ShowChatRoom(friendModel);
    }

    protected override void OnFollowRequested(FriendModel friendModel)
    {
    }

    protected override void OnUnfollowRequested(FriendModel friendModel)
    {
        base.RequestUnfollowFriend(friendModel, delegate
        {
            base.RemoveFriendFromList(friendModel);
        });
    }
}
