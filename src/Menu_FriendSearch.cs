/*
 * Shows one search result, held in the public friendSearch field, as a one-entry list with detail,
 * chat, follow and unfollow. No list request is made: the null API path makes the base load finish
 * right after /user/my. ShowViews is replaced so the entry is built from friendSearch once its
 * character resources load. Follow and unfollow pick the new followStatus from isFollower and keep
 * friendSearch.isFollowing in step for the detail. Open sets m_BackToPub so that Close reopens the
 * pub, and BackLogic clears the flag once its transition runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Menu_FriendSearch : Menu_FriendListBase
{
    /// <summary>
    /// Must be set before the menu loads. ShowViews, OnFriendSelected and the follow handlers read
    /// it, and the follow handlers write isFollowing back.
    /// </summary>
    public FriendSearchModel friendSearch;
    [SerializeField]
    private bool m_BackToPub;

    private static readonly int START_Y_POSITION = 200;

    private static readonly int MARGIN_HEIGHT = 200;

    /// <summary>
    /// Replaces the base Initialize, so no pager, counter or advice window is set up here. The
    /// selection handler is combined with any handler already on the field; the base OnClosed
    /// resets that field to null.
    /// </summary>
    protected override void Initialize()
    {
        base.friendScrollView.Init();
        base.friendScrollView.SetParentController(this);
        FriendScrollView friendScrollView = base.friendScrollView;
        friendScrollView.ButtonSelectPressed = (Action<FriendModel>)Delegate.Combine(friendScrollView.ButtonSelectPressed, new Action<FriendModel>(this.OnFriendSelected));
    }

    /// <summary>
    /// The base ShowViews reads m_FriendsModel, which is never filled here, so drawing goes through
    /// SetFriendSearch instead.
    /// </summary>
    protected override void ShowViews(bool withAnimation)
    {
        this.SetFriendSearch(this.friendSearch, withAnimation);
    }

    private void SetFriendSearch(FriendSearchModel friendSearch, bool withAnimation)
    {
        // Collects the load commands for the found character's resources.
        List<LoadCommand> list = new List<LoadCommand>();
        list.AddRange(friendSearch.chara.GetLoadCommandList());
        // With nothing to load for the character, the result is shown at once.
        if (list.Count == 0)
        {
            base.friendScrollView.SetFriends(new List<FriendModel> { friendSearch.ToFriendModel() }, withAnimation);
            return;
        }
        // The entry is set only after every resource has loaded.
        Singleton<ResourceManager>.I.Load(list, delegate (Dictionary<string, ResourceHolder> holders)
        {
            List<FriendModel> friends = new List<FriendModel>
            {
                friendSearch.ToFriendModel()
            };
            base.friendScrollView.SetFriends(friends, withAnimation);
        }, null, null);
    }

    /// <summary>
    /// Calls the base open and marks that closing should return to the pub.
    /// </summary>
    public override void Open(string animationName)
    {
        base.Open(animationName);
        this.m_BackToPub = true;
    }

    /// <summary>
    /// Closes the footer first. If m_BackToPub is still set, it clears the flag and opens the pub
    /// before closing this menu, so a second Close does not reopen the pub.
    /// </summary>
    public override void Close(string animationName)
    {
        GUIManager.CloseFooter();
        if (this.m_BackToPub)
        {
            this.m_BackToPub = false;
            GUIManager.GetMenu<Menu_Pub>(false).OpenPanel("None", true);
        }
        base.Close(animationName);
    }

    /// <summary>
    /// Runs the base open animation, then the named EX2D transition on this object.
    /// </summary>
    protected override void PlayOpenAnimation(string animationName)
    {
        base.PlayOpenAnimation(animationName);
        EX2D_GUITransition.ExecAnimation(base.gameObject, animationName);
    }

    /// <summary>
    /// Same pairing as the open animation, for closing.
    /// </summary>
    protected override void PlayCloseAnimation(string animationName)
    {
        base.PlayCloseAnimation(animationName);
        EX2D_GUITransition.ExecAnimation(base.gameObject, animationName);
    }

    public override void OnClosed()
    {
        base.OnClosed();
    }

    /// <summary>
    /// Passes drag input to the scroll view and returns true without calling the base handler.
    /// </summary>
    protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
    {
        base.friendScrollView.OnTouchMoved(inputPosition, deltaPosition);
        return true;
    }

    protected override string GetFriendModelAPIString()
    {
        // Null makes RequestAndCacheModels finish right after /user/my, skipping the friends
        // request.
        return null;
    }

    protected override string GetFooterKey()
    {
        // Null makes OnOpened skip SetFooterKey.
        return null;
    }

    protected override string GetNoFriendAdviceString()
    {
        return string.Empty;
    }

    /// <summary>
    /// No counter is shown, so nothing is reported.
    /// </summary>
    protected override void RequestFriendCountImpl(FriendsModel friendsModel, MyModel myModel, Menu_FriendListBase.FriendCountRequestDelegate friendCountRequest)
    {
    }

    protected override void OnFriendSelected(FriendModel friendModel)
    {
        // The detail's follow flags come from the search result, not from the FriendModel.
        base.ShowDetail(friendModel, this.friendSearch.isFollowing, this.friendSearch.isFollower);
    }

    protected override void OnSendMessageRequested(FriendModel friendModel)
    {
        // Chat opens only when followStatus is 2.
        if (friendModel.followStatus != 2)
        {
            return;
        }
        base.ShowChatRoom(friendModel);
    }

    protected override void OnFollowRequested(FriendModel friendModel)
    {
        base.RequestFollowFriend(friendModel, delegate
        {
            // A follow becomes RERATION_FOLLOW when the result already follows the player,
            // otherwise SINGLE_FOLLOW.
            if (this.friendSearch.isFollower)
            {
                base.UpdateFollowStatus(friendModel, FOLLOW_STATUS.RERATION_FOLLOW);
            }
            else
            {
                base.UpdateFollowStatus(friendModel, FOLLOW_STATUS.SINGLE_FOLLOW);
            }
            // Kept in step so that both the detail and later actions see the new state.
            this.friendSearch.isFollowing = true;
            base.UpdateDetail(friendModel, this.friendSearch.isFollowing, this.friendSearch.isFollower);
        });
    }

    protected override void OnUnfollowRequested(FriendModel friendModel)
    {
        base.RequestUnfollowFriend(friendModel, delegate
        {
            // An unfollow falls back to SINGLE_FOLLOW when isFollower holds, otherwise
            // NONE_FOLLOW.
            if (this.friendSearch.isFollower)
            {
                base.UpdateFollowStatus(friendModel, FOLLOW_STATUS.SINGLE_FOLLOW);
            }
            else
            {
                base.UpdateFollowStatus(friendModel, FOLLOW_STATUS.NONE_FOLLOW);
            }
            this.friendSearch.isFollowing = false;
            base.UpdateDetail(friendModel, this.friendSearch.isFollowing, this.friendSearch.isFollower);
        });
    }

    private void BackLogic()
    {
        // Transitions to the pub and clears m_BackToPub in the transition callback, so a later
        // Close does not open the pub again.
        Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_Pub>(false), delegate
        {
            this.m_BackToPub = false;
        }, null, "bg_02", true, true);
    }

    private void GoHome()
    {
        // Shows home, then closes this menu with the "None" animation.
        base.ShowHome(delegate
        {
            base.Close("None");
        }, false);
    }

    public enum FriendType
    {
        FOLLOW,
        FOLLOWER
    }
}
