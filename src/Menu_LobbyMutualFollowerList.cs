/*
 * Shows the player's mutual followers who are accepting invitations and sends a lobby invitation
 * to the one chosen. initParam stores the lobby token and two callbacks. Selecting a friend opens
 * a yes/no dialog; on yes, the token and the friend's id are posted to the invite API. An error
 * opens an error dialog, and success opens an OK dialog that then runs invitationFinishedAction.
 * The back button closes the panel, then runs closeAction.
 */
using Message;
using System.Collections.Generic;
using System;

public class Menu_LobbyMutualFollowerList : Menu_FriendListBase
{

	Action closeAction;
	Action invitationFinishedAction;

	string lobbyToken;

	//Override------------
	protected override void Initialize(){
		base.Initialize();
		// フレンドリストに相互かつ受入中なフレンドを含む
		addRequestParam = "adout=1";//adout=1 lstatus=1 adout受入中
	}
	protected override string GetFriendModelAPIString(){
		return "/friend/mutuallist";
	}

	protected override string GetFooterKey() {
		return "LobbyMutualFollower";
	}

	protected override string GetNoFriendAdviceString(){
		return GameString.GetString(Common_msg.BATTLE_INVITE_MUTUAL_FRIEND_MESSAGE);
	}

	protected override void RequestFriendCountImpl(FriendsModel friendsModel, MyModel myModel, FriendCountRequestDelegate friendCountRequest)
	{
		// The counter pairs the mutual-friend count with the player's follow limit, in mutual
		// mode.
		friendCountRequest.Invoke(friendsModel.mutualCount, myModel.maxFollowCnt, FriendCounterWindow.MODE.MUTUAL);
	}

	protected override void OnFriendSelected(FriendModel friendModel){
		// Input stays off while the dialogs and the request are pending. It comes back on No, on
		// error, or after the success dialog when a finish callback is set.
		ControllerEnabled = false;
		Dialog.Open("ScaleIn",String.Format(GameString.GetString(Common_msg.LOBBY_MUTUAL_FOLLOWER), friendModel.name),
			EX2D_DialogType.YESNO, (EX2D_DialogButtonType buttonType) =>
			{
				if(buttonType == EX2D_DialogButtonType.YES)
				{
					printd("招待申請を送る");
					var param = new Dictionary<string, string>()
					{
						{ "toUserId", friendModel.id.ToString()},
			            { "lbt", lobbyToken},
					};
					Singleton<HTTPRequest2>.I.RequestAPI<CoopInviteModel>(
						"/friend/mutualinvite",
						param,
						(CoopInviteModel result) => 
						{
							if(result.GetErrorCode() != ErrorCode.ERR_NONE)
							{
								//通信失敗したのでエラーディアログを開き歯車再表示
								if(result.GetErrorCode() == ErrorCode.ERR_UNKNOWN){
									Dialog.ErrorDialog(result,(ErrorCode errorCode) => {
										ControllerEnabled = true;
										ReturnTitle();
									});
								}else{
									Dialog.ErrorDialog(result,(ErrorCode errorCode) => {
										ControllerEnabled = true;
									});
								}
							}
							else
							{
								Dialog.Open("ScaleIn",GameString.GetString(Common_msg.MSG_SEND_LOBBY_MUTUAL_FOLLOWER),EX2D_DialogType.OK, (EX2D_DialogButtonType buttonType2) =>
								{
									if(buttonType2 == EX2D_DialogButtonType.OK)
									{
										if(invitationFinishedAction != null)
										{
											ControllerEnabled = true;
											invitationFinishedAction();
										}
									}
								},null);	
							}
						}
					);
				}
				else
				{
					ControllerEnabled = true;
				}
			},null);
	}


	/// <summary>
	/// Messaging, follow and unfollow do nothing in this menu.
	/// </summary>
	protected override void OnSendMessageRequested(FriendModel friendModel){

	}
	protected override void OnFollowRequested(FriendModel friendModel){
		
	}
	protected override void OnUnfollowRequested(FriendModel friendModel){
		
	}
	public override void OnBackButtonPressed ()
	{
		ClosePanel();
		if(closeAction != null)
		{
			closeAction();
		}
	}

	//Public method---
	public void initParam(Action closeAction,Action invitationFinishedAction,string lobbyToken)
	{
		this.closeAction = closeAction;
		this.invitationFinishedAction = invitationFinishedAction;
		this.lobbyToken = lobbyToken;
	}

	// Debug print of the menu's steps.
	static void printd(object message)
	{
		UnityEngine.Debug.Log(message);
	}

}
