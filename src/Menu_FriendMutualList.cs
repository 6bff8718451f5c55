/// <summary>
/// Lists mutual friends from /friend/mutuallist. Tapping an entry goes straight to the chat room
/// instead of the detail menu. Follow does nothing, and a successful unfollow reloads the current
/// page.
/// </summary>
public class Menu_FriendMutualList : Menu_FriendListBase
{
    protected override string GetFriendModelAPIString()
    {
        return "/friend/mutuallist";
    }

    protected override string GetFooterKey()
    {
        return "FriendMutualList";
    }

    protected override string GetNoFriendAdviceString()
    {
        return GameString.GetString(Message.Common_msg.FRIEND_NO_MUTUAL_MESSAGE, -1);
    }

    protected override void RequestFriendCountImpl(FriendsModel friendsModel, MyModel myModel, Menu_FriendListBase.FriendCountRequestDelegate friendCountRequest)
    {
        // Uses mutualCount against maxFollowCnt in MUTUAL mode.
        friendCountRequest(friendsModel.mutualCount, myModel.maxFollowCnt, FriendCounterWindow.MODE.MUTUAL);
    }

    protected override void OnFriendSelected(FriendModel friendModel)
    {
        base.ShowChatRoom(friendModel);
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
            this.RemoveFriendFromList(friendModel);
        });
    }
}
