/*
 * Lists rescuer candidates for an event quest and hands the chosen one, with a character order,
 * back to the caller. OpenPanel stores the ready callback, the quest data and an optional caption
 * owner, then the base class loads /friend/rescuerlist. Tapping a friend, or the no-friend button
 * (which passes null), hides the list and pager and opens Menu_CharacterOrderSelect. That menu's
 * first delegate reports the friend and the ordered list to onReadySelected, and its second
 * restores the footer, list and pager. Back closes only this panel, and the footer gets a null
 * home action.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Menu_FriendEventRescuerList : Menu_FriendListBase
{
    /// <summary>
    /// Set by OpenPanel and called with the picked friend (null when picked through the no-friend
    /// button) and the order list. When it is null, a confirmed order is dropped.
    /// </summary>
    private Action<FriendModel, List<int>> onReadySelected;
    private Menu_CharacterOrderSelect.IHasCaptionObject captionObjectOwner;
    private IQuestData questData;
    [SerializeField, AutoSet]
    private EX2D_Button buttonNoFriend;

    /// <summary>
    /// Wired in Awake rather than Initialize, because Initialize runs on every data load and only
    /// hides the button.
    /// </summary>
    private void Awake()
    {
        this.buttonNoFriend.SetOnPressedDelegate(new OnButtonPressedDelegate(this.OnButtonNoFriendPressed));
    }

    /// <summary>
    /// Call this rather than the base OpenPanel, so the callback and quest data are in place before
    /// a selection can open the character order menu.
    /// </summary>
    public void OpenPanel(Action<FriendModel, List<int>> onReadySelected, IQuestData questData, Menu_CharacterOrderSelect.IHasCaptionObject captionObjectOwner = null)
    {
        this.onReadySelected = onReadySelected;
        this.questData = questData;
        this.captionObjectOwner = captionObjectOwner;
        base.OpenPanel("None", true);
    }

    /// <summary>
    /// A failed load closes this panel instead of going home as the base does; true is returned as
    /// in the base.
    /// </summary>
    protected override bool OnLoadDataFailed()
    {
        this.OnBackButtonPressed();
        return true;
    }

    /// <summary>
    /// The character order menu may still be open over this list, so it is closed along with it.
    /// </summary>
    protected override void OnPreClose()
    {
        Menu_CharacterOrderSelect menu = GUIManager.GetMenu<Menu_CharacterOrderSelect>(false);
        menu.ClosePanel("None");
    }

    protected override void Initialize()
    {
        base.Initialize();
        // Hidden on each load; ShowViews shows it again through OnNoFriendDetected when the count
        // is zero or less.
        this.buttonNoFriend.gameObject.SetActive(false);
    }

    protected override string GetFriendModelAPIString()
    {
        return "/friend/rescuerlist";
    }

    protected override string GetFooterKey()
    {
        return "EventRescuerList";
    }

    protected override string GetNoFriendAdviceString()
    {
        return GameString.GetString(Message.Common_msg.FRIEND_NO_RESCUER_MESSAGE, -1);
    }

    protected override void RequestFriendCountImpl(FriendsModel friendsModel, MyModel myModel, Menu_FriendListBase.FriendCountRequestDelegate friendCountRequest)
    {
        // The count is the size of the returned friends list, not a server total, and it is
        // measured against maxFollowCnt.
        friendCountRequest(friendsModel.friends.Count, myModel.maxFollowCnt, FriendCounterWindow.MODE.MUTUAL);
    }

    /// <summary>
    /// Closes only this panel, with no transition to the pub.
    /// </summary>
    public override void OnBackButtonPressed()
    {
        base.ClosePanel("None");
    }

    protected override Action GoHome()
    {
        return null;
    }

    protected override void OnFriendSelected(FriendModel friendModel)
    {
        // List input and the pager stay off while the order menu is open; the cancel delegate
        // below turns them back on.
        base.friendScrollView.EnableFriendModels(false);
        base.pagingOperator.gameObject.SetActive(false);
        Menu_CharacterOrderSelect menu_Character = GUIManager.GetMenu<Menu_CharacterOrderSelect>(false);
        // Confirm delegate: forwards the friend captured here together with the chosen order.
        menu_Character.SetDelegates(delegate (List<int> ordered)
        {
            if (this.onReadySelected != null)
            {
                this.onReadySelected(friendModel, ordered);
            }
        }, delegate
        {
            // Cancel delegate: restores this menu's footer with the same back and home actions
            // OnOpened used, re-enables list and pager, and closes the order menu.
            GUIManager.OpenFooter(this, LayerMaskDef.GUIOverClip, new Action(this.OnBackButtonPressed), this.GoHome());
            base.friendScrollView.EnableFriendModels(true);
            base.pagingOperator.gameObject.SetActive(true);
            menu_Character.ClosePanel("None");
            // With no friends, the no-friend button hidden when it was pressed is shown again.
            if (this.m_FriendCount <= 0)
            {
                this.buttonNoFriend.gameObject.SetActive(true);
            }
        });
        menu_Character.SetCaptionObject(this.captionObjectOwner);
        menu_Character.OpenPanel(this.questData);
    }

    protected void OnButtonNoFriendPressed(EX2D_Button btn)
    {
        this.buttonNoFriend.gameObject.SetActive(false);
        // Takes the same path as a real pick, so onReadySelected receives a null friend.
        this.OnFriendSelected(null);
    }

    protected override void OnNoFriendDetected()
    {
        this.buttonNoFriend.gameObject.SetActive(true);
    }

    /// <summary>
    /// Messaging and following do nothing in this list.
    /// </summary>
    protected override void OnSendMessageRequested(FriendModel friendModel)
    {
    }

    protected override void OnFollowRequested(FriendModel friendModel)
    {
    }

    protected override void OnUnfollowRequested(FriendModel friendModel)
    {
        // Once the server accepts the unfollow, the current page is reloaded.
        base.RequestUnfollowFriend(friendModel, delegate
        {
            this.RemoveFriendFromList(friendModel);
        });
    }
}
