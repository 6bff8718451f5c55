/*
 * Shows a paged list of followed users or of followers and lets the player follow, unfollow or
 * remove entries from it. LoadAPIData resets paging and requests the first page. Each page
 * response replaces Friends, and CreateCharacter loads every friend's character resources in one
 * batch before it rebuilds the scroll list. Taps are routed by button name to a confirmation
 * dialog and then to a follow, unfollow or remove-follower request; a successful response updates
 * the cached own-user model and the visible list. m_IsDownloadingPage stops page requests from
 * overlapping, and m_ErrorOcurred suppresses later screen setup and decides how Menu_Pub is
 * reopened on close.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Text;
using MiniJSON;

// フレンド一覧図鑑画面.
public class Menu_Friend : EX2D_GUIController
{
	/// <summary>
	/// Chooses the list endpoint, the header title and what tapping an item offers. FOLLOW is 0, so
	/// itemType is FOLLOW until SetFriendType is called.
	/// </summary>
	public enum FriendType
	{
		FOLLOW = 0,
		FOLLOWER,
	}

	#region Constants.
	// キャラクター名一覧の開始時Y座標.
	private static readonly int START_Y_POSITION = 200;
	// リスト要素の上下間隔.
	private static readonly int MARGIN_HEIGHT = 200;
	#endregion

	#region Members.
	/// <summary>
	/// Holds the page number the server last returned. LoadAPIData sets it to 0 so the first
	/// next-page request asks for page 1.
	/// </summary>
	private int									m_CurrentPageIndex;	// 現在ページ.
	/// <summary>
	/// Taken from the response's pages field. The initial value of 1 lets the first request
	/// through, because 1 &lt;= 0 is false.
	/// </summary>
	private int									m_MaxPageNum;		// 最大ページ数.
	public  GameObject							m_ListItemPrefab;	// リスト要素のプレファブ.
	public FriendsModel							m_Friends;			// フレンド情報.
	public EX2D_ScrollView_Helper				ScrollViewHelper;
	private FriendType							itemType;
	/// <summary>
	/// Set in OnOpened and consumed once by CloseMenu, which uses it to reopen Menu_Pub.
	/// </summary>
	[SerializeField]
	private bool								m_BackToPub;
	/// <summary>
	/// Once set, OnOpened and OnLoadedData return early, and CloseMenu passes it on so Menu_Pub
	/// opens with !isError.
	/// </summary>
	private bool								m_ErrorOcurred;
	/// <summary>
	/// Set when a page request is sent. It is cleared when the resource load finishes building the
	/// list or when the list response reports an error.
	/// </summary>
	private bool								m_IsDownloadingPage;

	public FriendsModel Friends
	{
		get { return m_Friends; }
		set { m_Friends = value; }
	}
	#endregion

	#region Interface.
	// フレンド一覧を画面に貼り付け.
	private void CreateCharacter()
	{
		// Gathers the load commands of every friend's character into a single batch, so that one
		// callback can build all list items.
		List<LoadCommand> loadQueue = new List<LoadCommand>();
		foreach( FriendModel friend in Friends.friends )
		{
			loadQueue.AddRange( friend.chara.GetLoadCommandList() );	
		}

		Singleton<ResourceManager>.I.Load(loadQueue, delegate (Dictionary<string, ResourceHolder> holders)
		{
			// A null holder map counts as a failed load: an error dialog is shown, then the error
			// flag is set and the game returns to the title.
			if (holders == null)
			{
				Dialog.ErrorDialog(Message.error_msg.ERR_UNKNOWN, delegate 
				{
					m_ErrorOcurred = true;
					this.ReturnTitle();
				});
				return;
			}

			// Hides the connecting indicator that RequestFriendList turned on.
			Singleton<GUIManager>.I.DispConnecting(false);
			m_IsDownloadingPage = false;
			// Drops the previous page's items and scroll offset before the new page is built.
			ScrollViewHelper.Clear(true);
			ScrollViewHelper.ScrollView.ResetScrollPos();
			for( int i = 0; i < Friends.friends.Count; i++ )
			{
				GameObject insGO = Instantiate(m_ListItemPrefab) as GameObject;
				insGO.name = "ListItemButton";
				Transform transIns = insGO.transform;
				transIns.parent = ScrollViewHelper.ScrollView.transform;
				// Items stack downward from y = 200 in steps of 200, so items 0, 1 and 2 sit at
				// 200, 0 and -200.
				transIns.localPosition = new Vector3(0, START_Y_POSITION - (i * MARGIN_HEIGHT), -1);

				ListItemCharacter listItem = insGO.GetComponent<ListItemCharacter>();
				listItem.SetData(Friends.friends[i], this, LayerMaskDef.GUI);
				// フレンド一覧は時間短縮のためにロングタップ対応する.
				var button = listItem.GetComponent<EX2D_Button>();
				if (button != null)
				{
					button.LongTapDetect = true;
				}

				// リフォロー許可を付ける
				listItem.SetRefollowIcon(Friends.friends[i].followStatus == 2);

				listItem.SetCallbackClass("UnffollowButton", this.gameObject);
				// ScrollViewHelper.AddItemは座標を移動させてくれないので、上の処理を実装.
				ScrollViewHelper.AddItem(insGO);
			}
			// Recomputes the content size once all items are added, so the scroll bounds match the
			// new item count.
			ScrollViewHelper.UpdateScrollContentSize();
		});
	}

	/// <summary>
	/// Registered on the scroll view in LoadAPIData as its previous-page callback.
	/// </summary>
	private void OnPagingPrevList()
	{
		RequestFriendList(false);
	}

	private void OnPagingNextList()
	{
		RequestFriendList(true);
	}

	private void RequestFriendList(bool isNext)
	{
		// Ignores paging while a page is still loading, which also blocks repeated paging
		// gestures.
		if (m_IsDownloadingPage)
			return;
		// Going forward stops at the last page: on page 3 of 3, 3 <= 3 returns.
		if (isNext)
		{
			// 最大ページ数かどうかの確認. 最大ページ数以上なら何もしない.
			if (m_MaxPageNum <= m_CurrentPageIndex)
				return;
		}
		if (!isNext)
		{
			// Going back stops at page 1.
			if (m_CurrentPageIndex == 1)
				return;
		}

		
		// The indicator stays on until CreateCharacter's load callback hides it.
		Singleton<GUIManager>.I.DispConnecting(true);
		m_IsDownloadingPage = true;
		// リストページを取得する.
		string api = "/friend/list";
		// The follower list uses its own endpoint; any other type uses the follow list.
		if (itemType == FriendType.FOLLOWER)
		{
			api = "/friend/followerlist";
		}
		m_ConnectCount++;
		Dictionary<string, string> param = new Dictionary<string, string>();
		// 次ページがリクエストされた時の処理.
		int pageValue = m_CurrentPageIndex + 1;
		if (!isNext)
		{
			// 前ページがリクエストされた時の処理.
			pageValue = m_CurrentPageIndex - 1;
		}
		// The page sent is one step from the current page: from page 2, next sends "3" and
		// previous sends "1".
		param.Add("page", pageValue.ToString());
		// リストページを取得するためのリクエスト.
		Singleton<HTTPRequest2>.I.RequestAPI<FriendsModel>(api, param,
		   delegate ( FriendsModel friends ) {
			m_LoadSuccessCount++;
			// Paging state comes from the response, not from pageValue, so the page the server
			// actually returned becomes current.
			m_CurrentPageIndex = friends.page;
			m_MaxPageNum = friends.pages;
			// フレンド一覧画面を表示する.
			OperateFriendsResponse(friends,
				delegate ()
				{
				   // Friends is replaced before CreateCharacter runs, because CreateCharacter
				   // reads Friends.friends.
				   this.Friends = friends;
				   CreateCharacter();
				},
				delegate ()
				{
					// Clears the downloading flag so paging can be tried again after the error
					// dialog.
					m_ErrorOcurred = true;
					m_IsDownloadingPage = false;
				}
			);
		} );
	}
	
	#endregion

	#region Unity Events.
	protected override void LoadAPIData()
	{
		// Must run before RequestFriendList(true) so the first request asks for page 1 and passes
		// the last-page check.
		m_CurrentPageIndex = 0;
		m_MaxPageNum = 1;
		m_ErrorOcurred = false;

		base.LoadAPIData();	
		ScrollViewHelper.ScrollView.CallbackPrevPaging = this.OnPagingPrevList;
		ScrollViewHelper.ScrollView.CallbackNextPaging = this.OnPagingNextList;
		RequestFriendList(true);
	}
	
	protected override void OnLoadedData()
	{
		// Skips header, scroll and footer setup when the first page request failed.
		if (m_ErrorOcurred)
			return;
		// ヘッダー.
		if (itemType == FriendType.FOLLOWER)
		{
			this.TitleText = Message.Common_msg.FRIEND_FOLLOWERLIST_BUTTON.ToString();
		}
		else
		{
			this.TitleText = Message.Common_msg.FRIEND_FOLLOWLIST_BUTTON.ToString();
		}
		ScrollViewHelper.ScrollView.ResetScrollPos();
		ScrollViewHelper.UpdateStartPosition();
		// The footer's back action runs OnEscape and its home action runs ShowHome.
		GUIManager.SetFooterKey("Friend");
		GUIManager.OpenFooter(this
			, delegate {
				OnEscape();
			}, delegate () {
				this.ShowHome();
			});
	}
	
	public override void OnOpened()
	{
		if (m_ErrorOcurred)
			return;
		base.OnOpened();
		// Marks that closing this screen should reopen Menu_Pub.
		m_BackToPub = true;
		// An empty list shows a not-found dialog, and dismissing it closes the screen.
		if (Friends.friends.Count == 0)
		{
			Dialog.Open("None", GameString.GetString(Message.Common_msg.FRIEND_NOT_FOUND),
				EX2D_DialogType.OK, delegate (EX2D_DialogButtonType buttonTYpe) {
					OnEscape();
				});
		}
	}

	public override void OnClosed()
	{
		base.OnClosed();
		CloseMenu(m_ErrorOcurred);
	}

	private void CloseMenu(bool isError = false)
	{
		GUIManager.CloseFooter();
		// The flag is cleared before Menu_Pub is opened, so it reopens only once per opening of
		// this screen.
		if (m_BackToPub)
		{
			m_BackToPub = false;
			GUIManager.GetMenu<Menu_Pub>().OpenPanel(!isError);
		}
		ScrollViewHelper.Clear(true, true);
		HideTitle();
	}

	protected override void PlayOpenAnimation(string animationName)
	{
		base.PlayOpenAnimation(animationName);
		GameObject animationObj = this.gameObject;
		EX2D_GUITransition.ExecAnimation(animationObj, animationName);
	}

	protected override void PlayCloseAnimation(string animationName)
	{
		base.PlayCloseAnimation(animationName);
		GameObject animationObj = this.gameObject;
		EX2D_GUITransition.ExecAnimation(animationObj, animationName);
	}

	protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
	{
		// Forwards drags to the scroll view and reports the touch as handled.
		ScrollViewHelper.ScrollView.Scroll (inputPosition, deltaPosition);
		return true;
	}
	#endregion

	#region Button Events.
	/**
	* @brief	ボタンが長押しに入った時に呼ばれる.
	*/
	public override void OnButtonLongPressed( EX2D_Button iButton )
	{
		// Long presses that arrive while the list is scrolling are ignored.
		if (ScrollViewHelper.ScrollView.IsScrolling ()) {
			return;
		}

		ListItemCharacter pressedListItem = iButton.GetComponent<ListItemCharacter>();
		if (pressedListItem == null || pressedListItem.CharaModel == null)
		{
			return;
		}

		Menu_FriendDetail friendDetail = GUIManager.GetMenu<Menu_FriendDetail>();
	}
	#endregion
	
	#region Friends
	/// <summary>
	/// Blocks input while a dialog is up by disabling this controller and each item's button and
	/// collider. An item with no EX2D_Button also keeps its collider unchanged, because of the
	/// continue.
	/// </summary>
	private void SetListActive( bool active )
	{
		this.ControllerEnabled = active;
		foreach( GameObject item in ScrollViewHelper.Items )
		{
			if( item == null )continue;
			EX2D_Button button = item.GetComponent< EX2D_Button >();
			if( button == null )continue;
			button.enabled = active;
			
			BoxCollider boxCollider = item.GetComponent< BoxCollider >();
			if( boxCollider == null )continue;
			boxCollider.enabled = active;
		}
	}

	/**
	 * @brief ボタンが押されたときに呼ばれる.
	 */
	private void OnPushedListItem( EX2D_Button iButton )
	{
		ListItemCharacter item_character = iButton.GetComponent< ListItemCharacter >();
		if( item_character == null || item_character.FriendModel == null )
		{
			return;
		}

		// In the follow list a tap offers to unfollow. In the follower list only entries whose
		// followStatus is 1 offer to follow, and any other status does nothing.
		if (itemType == FriendType.FOLLOW)
		{
			// 触られた時の処理.
			SetListActive( false );

			string message = GameString.GetString(Message.Common_msg.FRIEND_FOLLOW_DELETE_CONF);
			message = string.Format(message, item_character.FriendModel.name);
			Dialog.Open("None", message,
			            EX2D_DialogType.YESNO, delegate (EX2D_DialogButtonType buttonType) {
				// The list is re-enabled before the answer is acted on, whichever button was
				// chosen.
				SetListActive( true );
					
				if( buttonType == EX2D_DialogButtonType.YES ) {
					// フォロー解除のapiを追加.
					UnfollowUser(item_character.FriendModel, iButton);
				}
			});
		}
		else
		{
			if (item_character.FriendModel.followStatus == 1)
			{
				SetListActive( false );

				string message = GameString.GetString(Message.Common_msg.FRIEND_FOLLOW_CONF);
				message = string.Format(message, item_character.FriendModel.name);
				Dialog.Open("None", message,
				            EX2D_DialogType.YESNO, delegate (EX2D_DialogButtonType buttonType) {
					SetListActive( true );
					if( buttonType == EX2D_DialogButtonType.YES ) {
						FollowUser(item_character.FriendModel);
					}
				});
			}
		}
	}
	#endregion

	public override void OnEscape()
	{
		// Escape is ignored while any dialog is open, so closing cannot interrupt a confirmation.
		if( !Dialog.IsOpening )
		{
			ClosePanel("RightOut");
		}
	}

	/**
	 * @brief	前回押しと同じ相手でも重複して呼ばれます。
	 */
	public override void OnButtonPressed( EX2D_Button iButton )
	{
		if (ScrollViewHelper.ScrollView.IsScrolling ()) {
			return;
		}


		string button_name = iButton.name;
		// Dispatches by GameObject name. "ListItemButton" is the name CreateCharacter gives each
		// list item.
		switch (button_name)
		{
			case "ListItemButton":
			{
				OnPushedListItem( iButton );
				break;
			}
			case "ButtonFollow":
			{
                // These child buttons find their list item through GetComponentInParent and read
                // its FriendModel for the confirmation text and the request.
                ListItemCharacter item = iButton.gameObject.GetComponentInParent<ListItemCharacter>();
                ShowConfirm(string.Format(GameString.GetString(Message.Common_msg.FRIEND_FOLLOW_CONF), item.FriendModel.name), () => FollowUser(item.FriendModel));
				break;
			}
			case "ButtonUnfollow":
			{
                ListItemCharacter item = iButton.gameObject.GetComponentInParent<ListItemCharacter>();
                ShowConfirm(string.Format(GameString.GetString(Message.Common_msg.FRIEND_FOLLOW_DELETE_CONF), item.FriendModel.name), () => UnfollowUser(item.FriendModel));
				break;
			}
			case "ButtonUnfollowInFollowerList":
			{
                ListItemCharacter item = iButton.gameObject.GetComponentInParent<ListItemCharacter>();
                ShowConfirm(string.Format(GameString.GetString(Message.Common_msg.FRIEND_FOLLOW_DELETE_CONF), item.FriendModel.name), () => UnfollowUser(item.FriendModel));
                break;
			}
			case "ButtonRemoveFollower":
			{
                ListItemCharacter item = iButton.gameObject.GetComponentInParent<ListItemCharacter>();
                ShowConfirm(string.Format(GameString.GetString(Message.Common_msg.FRIEND_FOLLOWER_DELETE_CONF), item.FriendModel.name), () => RemoveFollowerUser(item.FriendModel));
				break;
			}
		}
	}

	/// <summary>
	/// Has to be called before the list is requested, because itemType picks the endpoint and the
	/// tap behavior.
	/// </summary>
	public void SetFriendType (FriendType type)
	{
		itemType = type;
	}

	#region API Connection
	/**
	 * @brief	フレンドに入る
	 */
	public void FollowUser(FriendModel friend)
	{
		// Posts the friend's id. On success it refreshes the cached own-user model if one was
		// returned, sets the friend's followStatus to 2, redraws the refollow icons and shows a
		// success message.
		Singleton<HTTPRequest2>.I.RequestAPI<FollowModel>("/friend/follow", HTTP.MakePostParams2("id", friend.id.ToString()), 
			delegate (FollowModel response) {
				OperateFriendResponse(response,
					                      delegate() {
						if (response.my != null)
						{
							Singleton<LocalCacheManager>.I.My.Update(new UserMyModel(response.my));
						}

						// レスポンスが成功している場合.
						// 通信成功時の処理.
						// 触られたキャラクターのフォロー状態を変える.
						friend.followStatus = 2;
						// フォロー状態からリアクションするアイコンがあるなら、リアクションする.
						UpdateFollowStates();

						// 通信成功時の通知.
						ShowMessage(string.Format(GameString.GetString(Message.Common_msg.FRIEND_FOLLOW_SUCCESS), friend.name));
					});
			});
	}

	/**
	 * @brief	指定ユーザのフォローを解除する
	 */
	public void UnfollowUser(FriendModel friend, EX2D_Button button = null)
	{
		// On success removes the item and its model from the list before showing the confirmation.
		// If the list is then empty, a not-found dialog follows and closes the screen.
		Singleton<HTTPRequest2>.I.RequestAPI<UnfollowModel>("/friend/unfollow", HTTP.MakePostParams2("id", friend.id.ToString()), 
			delegate (UnfollowModel response) {
				OperateFriendResponse(response,
					                      delegate() {
						RemoveFriend(friend);

						if (response.my != null)
						{
							Singleton<LocalCacheManager>.I.My.Update(new UserMyModel(response.my));
						}

						// 通信成功時の通知.
						Dialog.Open("None", string.Format(GameString.GetString(Message.Common_msg.FRIEND_FOLLOW_DELETE_SUCCESS), friend.name),
						            EX2D_DialogType.OK, delegate (EX2D_DialogButtonType buttonTYpe) {
							if (Friends.friends.Count() == 0)
							{
								Dialog.Open("None", GameString.GetString(Message.Common_msg.FRIEND_NOT_FOUND),
									EX2D_DialogType.OK, delegate (EX2D_DialogButtonType button_type) {
										OnEscape();
									});
							}
						});
					});
			});
	}

	public void RemoveFollowerUser(FriendModel friend)
	{
		// Works like UnfollowUser but with the follower-removal endpoint, and it shows a plain
		// message with no check for an empty list.
		Singleton<HTTPRequest2>.I.RequestAPI<DeletefollowerModel>("/friend/deletefollower", HTTP.MakePostParams2("id", friend.id.ToString()), 
			delegate (DeletefollowerModel response) {
				OperateFriendResponse(response,
					                      delegate() {
						RemoveFriend(friend);

						if (response.my != null)
						{
							Singleton<LocalCacheManager>.I.My.Update(new UserMyModel(response.my));
						}

						// 通信成功時の通知.
						ShowMessage(string.Format(GameString.GetString(Message.Common_msg.FRIEND_FOLLOWER_DELETE_SUCCESS), friend.name));
					});
			});
	}

	private void RemoveFriend (FriendModel friend)
	{
		if (friend != null)
		{
			// Removes the list item whose FriendModel has the same id, then removes the model from
			// Friends.friends by reference.
			ScrollViewHelper.RemoveItem((GameObject x) => x.GetComponent<ListItemCharacter>().FriendModel.id == friend.id, true);
			Friends.friends.Remove (friend);
		}
	}

	// 各リスト要素のFollowStatusに応じてリフォローアイコンを更新する.
	private void UpdateFollowStates()
	{
		// Derives each item's refollow icon again from its FriendModel, picking up the
		// followStatus that FollowUser changed.
		ScrollViewHelper.UpdateListItems ((GameObject item) => {
			ListItemCharacter character = item.GetComponent<ListItemCharacter>();
			if (character != null)
			{
				character.SetRefollowIcon(character.FriendModel.followStatus == 2);
			}
		});
	}

	private void ShowMessage (string message, string error = null)
	{
		SetListActive(false);
		// Input stays blocked until the dialog's OK closes it.
		Dialog.Open("FadeIn", message, EX2D_DialogType.OK, (buttonType) => SetListActive(true), error);
	}

	
	private void ShowConfirm (string message, Action yes)
	{
		SetListActive(false);
		Dialog.Open("FadeIn", message, EX2D_DialogType.YESNO, delegate (EX2D_DialogButtonType buttonType)
		           {
			// The confirmed action runs before the list is re-enabled.
			if (buttonType == EX2D_DialogButtonType.YES) 
			{
				yes();
			}
			SetListActive(true);
		});
	}

	/// <summary>
	/// On success only onSuccess runs. Otherwise an error dialog opens, and if it reports
	/// ERR_UNKNOWN the game returns to the title; onFail runs right after the dialog opens, without
	/// waiting for it to be dismissed.
	/// </summary>
	private void OperateFriendResponse(IErrorResponseModel response, Action onSuccess, Action onFail = null)
	{
		if (response.GetErrorCode() == ErrorCode.ERR_SUCCESS)
		{
			if (onSuccess != null)
				onSuccess ();
		}
		else
		{
			Dialog.ErrorDialog(response, (ErrorCode errorCode) => { if (errorCode == ErrorCode.ERR_UNKNOWN) { ReturnTitle(); } });
		
			if (onFail != null)
				onFail ();
		}
	}

	/// <summary>
	/// Applies the same success and error handling as OperateFriendResponse to page-list responses.
	/// </summary>
	private void OperateFriendsResponse(FriendsModel response, Action onSuccess, Action onFail = null)
	{
		if (response.GetErrorCode() == ErrorCode.ERR_SUCCESS)
		{
			if (onSuccess != null)
				onSuccess ();
		}
		else
		{
			Dialog.ErrorDialog(response, (ErrorCode errorCode) => { if (errorCode == ErrorCode.ERR_UNKNOWN) { ReturnTitle(); } });
			
			if (onFail != null)
				onFail ();
		}
	}
	#endregion
}
