/*
 * Shows a quest friend's panel, optionally with a gift reward, and lets the player follow or
 * unfollow that friend. OpenPanel with a friend stores the friend and reward, fills in the name,
 * appeal and gift text, and works out the following and followed flags. It then opens
 * Menu_FriendDetail through OpenFriendDetail, and only when a reward exists does that menu's
 * opened callback lay out the small window, load the reward icon and scale the panel in. Follow
 * and unfollow, whether pressed here or in the detail menu, go through RequestFollow or
 * RequestUnFollow and OperateFriendResponse, then update m_CurrentModel.followStatus and the
 * Menu_Quest friend list. While a reward is pending, LoadAPIData posts its order and, on success,
 * clears the reward and raises the cached user home count.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Menu_MapFriend : EX2D_GUIController
{
	/// <summary>
	/// Layout preset whose locators' local positions OpenWindow copies onto the info and item
	/// groups; a null locator hides that group instead.
	/// </summary>
	[Serializable]
	public class BgWindow
	{
		public GameObject m_Bg;
		public Transform m_CharaInfoGrp_Locator;
		public Transform m_ItemGrp_Locator;
	}

	/// <summary>
	/// Layout used when a reward is shown; OnEscape checks its background to decide whether to
	/// close.
	/// </summary>
	[SerializeField]
	private BgWindow m_WindowS;
	[SerializeField]
	private BgWindow m_WindowL;
	[SerializeField]
	private Transform m_CharaInfoGrp;
	[SerializeField]
	private Transform m_ItemGrp;
	[SerializeField]
	private TextMesh m_CharaName;
	[SerializeField]
	private TextMesh m_ApeelComment;
	[SerializeField]
	private TextMesh m_BodyText;
	[SerializeField]
	private GameObject m_ButtonFollow;
	[SerializeField]
	private GameObject m_ButtonUnfollow;
	/// <summary>
	/// Icon for EQUIP, ITEM, ELEMENT and CONSUMABLE rewards, textured from an image loaded over
	/// HTTP.
	/// </summary>
	[SerializeField]
	private exSprite m_RewardIconItem;
	/// <summary>
	/// Icon for the other reward types, set by sprite name from its own atlas.
	/// </summary>
	[SerializeField]
	private exSprite m_RewardIconOther;
	/// <summary>
	/// Scaled from zero to one when the panel opens and back to zero in CloseWindow.
	/// </summary>
	[SerializeField]
	private GameObject m_ScalingTarget;
	[SerializeField]
	private GameObject m_OpenParticle;

	private QuestFriendModel m_CurrentModel;
	/// <summary>
	/// Pending gift, or null; LoadAPIData sends the claim only while this is set, and a successful
	/// claim or CloseWindow clears it.
	/// </summary>
	private RewardModel m_CurrentReward;
	/// <summary>
	/// Reward order posted to the server; 0 when the friend has no reward.
	/// </summary>
	private int m_OrderNum = 0;
	private bool m_IsFollowing = false;
	private bool m_IsFollowed = false;
	/// <summary>
	/// Set only by this panel's own follow and unfollow buttons, so that an error dialog re-enables
	/// this controller; OperateFriendResponse reads it and resets it on every response.
	/// </summary>
	private bool m_EnableOnError = false;

	private Action m_Complete;
	/// <summary>
	/// Menu that opened this panel; chat room transitions start from it and return to its type.
	/// </summary>
	private EX2D_GUIController m_CacheController;

	protected override void LoadAPIData()
	{
		if(m_CurrentReward != null)
		{
			m_ConnectCount++;
			Singleton<LocalCacheManager>.I.UserHome.Get(new LocalCacheOneCallback<UserHomeModel>((userHome) => {

				m_LoadSuccessCount++;

				// The claim request is only counted once the user home cache has answered, so the
				// counters grow in two steps.
				m_ConnectCount++;
				Singleton<HTTPRequest2>.I.RequestAPI<ResultOnlyModel>(
					"/quest/assignuserwatch",
					HTTP.MakePostParams2("order", m_OrderNum.ToString()),
					new APISuccess<ResultOnlyModel>((result) => {

					m_LoadSuccessCount++;

					ErrorCode error = result.GetErrorCode();
					if (error != ErrorCode.NONE)
					{
					}
					else
					{
						// Clearing the reward keeps a later LoadAPIData from posting the same
						// order again; the cached home count goes up by one and is written back.
						m_CurrentReward = null;
						userHome.count++;
						Singleton<LocalCacheManager>.I.UserHome.Update(userHome);
					}
				}));
			}));
		}
		base.LoadAPIData();
	}

	protected override void OnLoadedData()
	{
	}

	public void OpenPanel(string animation = "None")
	{
		// Also the oncomplete of the scale-in tween, so the controller's own open runs once the
		// window has reached full size.
		OpenPanel(animation, true);
	}

	public void OpenPanel(EX2D_GUIController controller, 
		QuestFriendModel friend, List<QuestFriendModel> friendsList, QuestFriendRewardModel reward,
		Action onclose = null)
	{
		m_CacheController = controller;

		m_CurrentModel = friend;
		// Reset before the check, so a friend without a reward never reuses an earlier gift or
		// order.
		m_CurrentReward = null;

		m_OrderNum = 0;
		if (reward != null)
		{
			m_CurrentReward = new RewardModel(reward.rewardItemType, reward.rewardItemAttributes);
			m_OrderNum = reward.rewardItemOrder;
		}
		m_Complete = onclose;

		m_CharaName.text = friend.chara.userName;
		m_ApeelComment.text = friend.appeal;

		// Without a reward the body text is left as it was.
		if (m_CurrentReward != null)
		{
			string body_msg = string.Format(GameString.GetString(Message.Common_msg.FRIEND_GIFT_MSG),
				"<color=yellow>" + m_CharaName.text + "</color>", GetRewardString());

			body_msg += "\n" + GameString.GetString(Message.Common_msg.NOTICE_PRESENT);
			m_BodyText.text = body_msg;
		}

		if (friend.followStatus == (int)QuestFriendModel.FOLLOW_STATUS.MUTUALITY)
		{
			m_IsFollowing = true;
			m_IsFollowed = true;
		}
		else if (friend.followStatus == (int)QuestFriendModel.FOLLOW_STATUS.FOLLOW_A)
		{
			// 自分は相手をフォロー中なのか
			m_IsFollowing = false;
			// FOLLOW_A alone does not say which side follows: if the friend appears in friendsList
			// (matched by charaId) the player is the follower; otherwise the friend is taken to be
			// following the player.
			foreach (QuestFriendModel f in friendsList)
			{
				if (f.chara.charaId == friend.chara.charaId)
				{
					m_IsFollowing = true;
					break;
				}
			}

			// 相手は自分をフォロー中なのか
			m_IsFollowed = !m_IsFollowing;
		}
		else
		{
			m_IsFollowing = false;
			m_IsFollowed = false;
		}

		SwitchFollowButton(m_IsFollowing);

		// The detail menu opens first, the reward window is built in its opened callback, and
		// closing the detail menu runs onclose.
		OpenFriendDetail(() => {
			if (reward != null)
			{
				OpenWindow(m_WindowS);
				// 仮非表示
				m_RewardIconItem.gameObject.SetActive(false);
				m_RewardIconOther.gameObject.SetActive(false);

				// Both icons stay hidden until this callback fills one; GetRewardImagePath skips
				// the callback when the path is empty, so no icon appears then.
				GetRewardImagePath((model, ver) =>
				{
					if (m_CurrentReward.Type == RewardModel.TYPE.EQUIP ||
						m_CurrentReward.Type == RewardModel.TYPE.ITEM ||
						m_CurrentReward.Type == RewardModel.TYPE.ELEMENT ||
						m_CurrentReward.Type == RewardModel.TYPE.CONSUMABLE)
					{
						Singleton<HTTPRequest2>.I.LoadImage(
							model,
							ver,
							new ImageSuccess((image, image_path) =>
						{
							if (image != null)
							{
								m_RewardIconItem.renderer.material.mainTexture = image;
								m_RewardIconItem.color = Color.white;
								m_RewardIconItem.Commit();

								m_RewardIconItem.renderer.enabled = true;
								m_RewardIconItem.gameObject.SetActive(true);
							}
						}));
					}
					else
					{
						string spriteName = model;
						if (string.IsNullOrEmpty(spriteName) == false)
						{
							m_RewardIconOther.SetSprite(
								m_RewardIconOther.atlas,
								m_RewardIconOther.atlas.GetIndexByName(spriteName));
							m_RewardIconOther.Commit();

							m_RewardIconOther.gameObject.SetActive(true);
						}
					}

				});

				Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Click, 1, 1);

				// Starts at zero scale and grows to one over 0.2 s with easeOutBack, then runs
				// OpenPanel.
				if (m_ScalingTarget != null)
				{
					m_ScalingTarget.transform.localScale = Vector3.zero;

					var iTweenParams = iTween.Hash(
						"scale", Vector3.one,
						"time", 0.2f,
						"easetype", iTween.EaseType.easeOutBack,
						"oncomplete", (Action)(() => {
							OpenPanel();
						})
					);
					iTween.ScaleTo(m_ScalingTarget, iTweenParams);
				}

				gameObject.SetActive(true);

				// Only GEM, ITEM of RARE or higher, ELEMENT and CONSUMABLE rewards spawn the open
				// particle; COIN, MATE and EQUIP do not.
				if (
					m_CurrentReward.Type == RewardModel.TYPE.GEM ||
					(m_CurrentReward.Type == RewardModel.TYPE.ITEM && m_CurrentReward.Item.Rarity >= Consts.ItemLogicDefinition.ItemRarity.RARE) ||
					m_CurrentReward.Type == RewardModel.TYPE.ELEMENT ||
					m_CurrentReward.Type == RewardModel.TYPE.CONSUMABLE)
				{
					if (m_OpenParticle != null)
					{
						GameObject instance = Instantiate(m_OpenParticle) as GameObject;
						instance.transform.parent = transform;
						instance.transform.ClearLocal();
						instance.transform.localRotation = Quaternion.Euler(-65.0f, 180.0f, 180.0f);
						instance.SetLayer(LayerMaskDef.GUIOverClip);
					}
				}
			}
		}, () => {
			if (m_Complete != null)
			{
				m_Complete();
			}
		});
	}

	public override void OnEscape()
	{
		// Input is disabled first; the window closes only when the reward window's background is
		// active.
		ControllerEnabled = false;
		if (m_WindowS.m_Bg.activeSelf == true)
		{
			OnPressOk();
		}
	}

	/// <summary>
	/// Shrinks m_ScalingTarget to (0, 0, 1) linearly over time seconds, then closes the panel,
	/// drops the pending reward and runs onComplete.
	/// </summary>
	private void CloseWindow(Action onComplete, float time = 0.2f)
	{
		Hashtable iTweenParams = iTween.Hash
		(
			"scale",		new Vector3(0.0f, 0.0f, 1.0f),
			"time",			time,
			"easetype",		iTween.EaseType.linear,
			"oncomplete",	(Action)(() =>
			{
				ClosePanel("None");
				m_CurrentReward = null;
				if (onComplete != null)
				{
					onComplete();
				}
			})
		);
		iTween.ScaleTo(m_ScalingTarget, iTweenParams);
	}

	protected override void OnUpdateSub()
	{
		base.OnUpdateSub();
	}

	public override void OnButtonPressed(EX2D_Button iButton)
	{
		// Buttons are told apart by their GameObject name.
		switch (iButton.name)
		{
			case "ButtonOK":
				OnPressOk();
				break;
			case "ButtonDetail":
				ControllerEnabled = false;
				// Input comes back only when the detail menu closes.
				OpenFriendDetail(() => {

				}, () => {
					this.ControllerEnabled = true;
				});
				break;
			case "ButtonFollow":
				ControllerEnabled = false;
				m_EnableOnError = true;
				RequestFollow(
					m_CurrentModel.id.ToString(), 
					() => {
						// NOTHING becomes FOLLOW_A and any other status becomes MUTUALITY, since a
						// friend who already follows the player ends up mutual.
						if(m_CurrentModel.followStatus == (int)QuestFriendModel.FOLLOW_STATUS.NOTHING)
						{
							m_CurrentModel.followStatus = (int)QuestFriendModel.FOLLOW_STATUS.FOLLOW_A;
						}
						else
						{
							m_CurrentModel.followStatus = (int)QuestFriendModel.FOLLOW_STATUS.MUTUALITY;
						}

						Dialog.Open(
							"ScaleIn",
							string.Format(GameString.GetString(Message.Common_msg.FRIEND_FOLLOW_SUCCESS), m_CurrentModel.name),
							EX2D_DialogType.OK,
							(button_type) =>
							{
								ControllerEnabled = true;
								m_IsFollowing = true;
								// After the dialog, the friend is added to Menu_Quest's friend
								// list unless an equal entry is already there.
								m_IsFollowed = m_CurrentModel.followStatus == (int)QuestFriendModel.FOLLOW_STATUS.MUTUALITY;
								SwitchFollowButton(true);
								var qMenu			=	GUIManager.GetMenu<Menu_Quest>(false);
								UserQuestFriendModel	questFriendModel	=	qMenu.m_QuestFriend;
								QuestFriendModel		cachedFriend		=	
								questFriendModel.friends.Find(f => f.Equals(m_CurrentModel));
								if(cachedFriend == null)
									questFriendModel.friends.Add(m_CurrentModel);
							}
						);
					}
				);
				break;
			case "ButtonUnfollow":
				ControllerEnabled = false;
				m_EnableOnError = true;
				RequestUnFollow(
					m_CurrentModel.id.ToString(),
					() => {
						// MUTUALITY falls back to FOLLOW_A and any other status becomes NOTHING.
						if (m_CurrentModel.followStatus == (int)QuestFriendModel.FOLLOW_STATUS.MUTUALITY)
						{
							m_CurrentModel.followStatus = (int)QuestFriendModel.FOLLOW_STATUS.FOLLOW_A;
						}
						else
						{
							m_CurrentModel.followStatus = (int)QuestFriendModel.FOLLOW_STATUS.NOTHING;
						}

						Dialog.Open(
							"ScaleIn",
							string.Format(GameString.GetString(Message.Common_msg.FRIEND_FOLLOW_DELETE_SUCCESS), m_CurrentModel.name),
							EX2D_DialogType.OK,
							(button_type) =>
							{
								ControllerEnabled = true;
								m_IsFollowing = false;
								// FOLLOW_A left after unfollowing means the friend still follows
								// the player.
								m_IsFollowed = m_CurrentModel.followStatus == (int)QuestFriendModel.FOLLOW_STATUS.FOLLOW_A;
								SwitchFollowButton(false);
								var qMenu			=	GUIManager.GetMenu<Menu_Quest>(false);
								UserQuestFriendModel	questFriendModel	=	qMenu.m_QuestFriend;
								QuestFriendModel		cachedFriend		= 
								questFriendModel.friends.Find(f => f.Equals(m_CurrentModel));
								if(cachedFriend != null)
									questFriendModel.friends.Remove(m_CurrentModel);
							}
						);
					}
				);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// After the close animation, re-enables Menu_FriendDetail's input if that menu exists, then
	/// runs the callback.
	/// </summary>
	private void OnPressOk(Action callback = null)
	{
		CloseWindow(() =>
		{
			Menu_FriendDetail menu	=	GUIManager.GetMenu<Menu_FriendDetail>(false);
			if(menu != null)
				menu.ControllerEnabled	=	true;
			if (callback != null)
			{
				callback();
			}
		});
	}

	protected override void PlayOpenAnimation(string animationName)
	{
		base.PlayOpenAnimation(animationName);

		this.gameObject.ExecAnimation(animationName);
	}

	protected override void PlayCloseAnimation(string animationName)
	{
		base.PlayCloseAnimation(animationName);

		this.gameObject.ExecAnimation(animationName);
	}

	private void SetupWindow(QuestFriendModel friend, RewardModel reward)
	{
	}

	/// <summary>
	/// Copies the quest friend into a FriendModel marked not new, then wires the detail menu's
	/// message, follow, unfollow and close delegates. If the menu is not found, nothing opens and
	/// neither callback runs, so the reward window is never shown.
	/// </summary>
	private void OpenFriendDetail(Action onOpened, Action onClosed)
	{
		var mfd = GUIManager.GetMenu<Menu_FriendDetail>(false);
		if (mfd != null)
		{
			var friend = new FriendModel();
			friend.id = m_CurrentModel.id;
			friend.name = m_CurrentModel.name;
			friend.lv = m_CurrentModel.lv;
			friend.lastLoginAt = m_CurrentModel.lastLoginAt;
			friend.chara = m_CurrentModel.chara;
			friend.appeal = m_CurrentModel.appeal;
			friend.isNew = false;
			friend.followStatus = m_CurrentModel.followStatus;

			mfd.SetFriendInfo(friend, m_IsFollowing, m_IsFollowed);
			mfd.SetDelegates(

				(model) =>
				{
					OnSendMessageRequested(model);
				},
				(model) =>
				{
					RequestFollow(m_CurrentModel.id.ToString(),
					() => {
						if (m_CurrentModel.followStatus == (int)QuestFriendModel.FOLLOW_STATUS.NOTHING)
						{
							m_CurrentModel.followStatus = (int)QuestFriendModel.FOLLOW_STATUS.FOLLOW_A;
						}
						else
						{
							m_CurrentModel.followStatus = (int)QuestFriendModel.FOLLOW_STATUS.MUTUALITY;
						}

						Dialog.Open(
							"ScaleIn",
							string.Format(GameString.GetString(Message.Common_msg.FRIEND_FOLLOW_SUCCESS), m_CurrentModel.name),
							EX2D_DialogType.OK,
							(button_type) =>
							{
								// 反映させる
								UserQuestFriendModel	questFriendModel	=	GUIManager.GetMenu<Menu_Quest>(false).m_QuestFriend;
								QuestFriendModel		temp				=	questFriendModel.friends.Find( f => f.Equals(m_CurrentModel) );
								if (temp == null)
									questFriendModel.friends.Add(m_CurrentModel);
								// The detail view is refreshed with the model the detail menu
								// passed in, followed set to true and followed-back set to whether
								// the status is now mutual.
								mfd.SetFriendInfo(model, true, m_CurrentModel.followStatus == (int)QuestFriendModel.FOLLOW_STATUS.MUTUALITY);
								mfd.UpdateViews();
							}
						);
					});
				},
				(model) =>
				{
					RequestUnFollow(m_CurrentModel.id.ToString(),
					() => {
						if (m_CurrentModel.followStatus == (int)QuestFriendModel.FOLLOW_STATUS.MUTUALITY)
						{
							m_CurrentModel.followStatus = (int)QuestFriendModel.FOLLOW_STATUS.FOLLOW_A;
						}
						else
						{
							m_CurrentModel.followStatus = (int)QuestFriendModel.FOLLOW_STATUS.NOTHING;
						}

						Dialog.Open(
							"ScaleIn",
							string.Format(GameString.GetString(Message.Common_msg.FRIEND_FOLLOW_DELETE_SUCCESS), m_CurrentModel.name),
							EX2D_DialogType.OK,
							(button_type) =>
							{
								// 反映させる
								UserQuestFriendModel	questFriendModel	=	GUIManager.GetMenu<Menu_Quest>(false).m_QuestFriend;
								QuestFriendModel		temp				=	questFriendModel.friends.Find( f => f.Equals(m_CurrentModel) );
								if (temp != null)
									questFriendModel.friends.Remove(m_CurrentModel);
								mfd.SetFriendInfo(model, false, m_CurrentModel.followStatus == (int)QuestFriendModel.FOLLOW_STATUS.FOLLOW_A);
								mfd.UpdateViews();
							}
						);
					});
				},
				onClosed
				);

			mfd.OnOpenedExt = onOpened;
			mfd.OpenPanel("None", true);
		}
	}

	/// <summary>
	/// Shows the connecting indicator, posts the id, hides the indicator on response, and updates
	/// the cached user data when the response carries it. The callback and the notice sound run
	/// only when OperateFriendResponse finds no error.
	/// </summary>
	private void RequestFollow(string id, Action onRequestSucceeded)
	{
		var url = "/friend/follow";

		Singleton<GUIManager>.I.DispConnecting(true, false, LayerMaskDef.Default);
		Singleton<HTTPRequest2>.I.RequestAPI<FollowModel>(
			url,
			HTTP.MakePostParams2("id", id),
			new APISuccess<FollowModel>((response) =>
			{
				Singleton<GUIManager>.I.DispConnecting(false, false, LayerMaskDef.Default);

				if(response.my != null)
				{
					Singleton<LocalCacheManager>.I.My.Update(new UserMyModel(response.my));
				}

				OperateFriendResponse(
					response, 
					() => {
						if (onRequestSucceeded != null)
						{
							onRequestSucceeded();
						}
						Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.RewardNotice, 1, 1);
					}
				);
			})
		);
	}

	/// <summary>
	/// Same flow as RequestFollow against the unfollow endpoint, without the sound.
	/// </summary>
	private void RequestUnFollow(string id, Action onRequestSucceeded)
	{
		var url = "/friend/unfollow";

		Singleton<GUIManager>.I.DispConnecting(true, false, LayerMaskDef.Default);
		Singleton<HTTPRequest2>.I.RequestAPI<UnfollowModel>(
			url,
			HTTP.MakePostParams2("id", id),
			new APISuccess<UnfollowModel>((response) => {

				Singleton<GUIManager>.I.DispConnecting(false, false, LayerMaskDef.Default);
				if (response.my != null)
				{
					Singleton<LocalCacheManager>.I.My.Update(new UserMyModel(response.my));
				}

				OperateFriendResponse(response, onRequestSucceeded);
			})
		);
	}

	private void OperateFriendResponse(IErrorResponseModel response, Action onSuccess)
	{
		var error = response.GetErrorCode();
		// Captured and reset before branching, so every response, successful or not, leaves the
		// flag false for the next request.
		bool enableOnError = m_EnableOnError;
		m_EnableOnError = false;
		if (error != ErrorCode.NONE)
		{
		}
		else
		{
			if (onSuccess != null)
			{
				onSuccess();
			}
			return;
		}

		// ERR_UNKNOWN returns to the title. Other errors re-enable input only for requests from
		// this panel's own buttons; requests made from the detail menu leave input as it is.
		Dialog.ErrorDialog(response, (errorCode) =>
		{
			if (errorCode == ErrorCode.ERR_UNKNOWN)
			{
				ReturnTitle();
			}
			else if (enableOnError)
			{
				ControllerEnabled = true;
			}
		});
	}

	/// <summary>
	/// A null window is ignored. Each group is moved to its locator and shown, or hidden when that
	/// locator is null; the notice sound plays either way.
	/// </summary>
	private void OpenWindow(BgWindow window)
	{
		if (window == null)
		{
			return;
		}

		if (window.m_CharaInfoGrp_Locator != null)
		{
			m_CharaInfoGrp.localPosition = window.m_CharaInfoGrp_Locator.localPosition;
		}
		m_CharaInfoGrp.gameObject.SetActive(window.m_CharaInfoGrp_Locator != null);

		if (window.m_ItemGrp_Locator != null)
		{
			m_ItemGrp.localPosition = window.m_ItemGrp_Locator.localPosition;
		}
		m_ItemGrp.gameObject.SetActive(window.m_ItemGrp_Locator != null);

		Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.RewardNotice, 1, 1);
	}

	/// <summary>
	/// Exactly one of the two buttons is visible: Unfollow while following, Follow otherwise.
	/// </summary>
	private void SwitchFollowButton(bool isFollow)
	{
		m_ButtonFollow.SetActive(!isFollow);
		m_ButtonUnfollow.SetActive(isFollow);
	}

	/// <summary>
	/// Gives the icon source for the pending reward: a fixed sprite name for GEM, COIN and MATE,
	/// and the reward's own model or image otherwise. ver stays -1 except for ELEMENT, which
	/// supplies its image version.
	/// </summary>
	private void GetRewardImagePath(Action<string, int> callback)
	{
		if (m_CurrentReward == null) { return; }

		var imagePath = string.Empty;
		int ver = -1;

		switch (m_CurrentReward.Type)
		{
			case RewardModel.TYPE.GEM:
				imagePath = "icon_home_022";
				break;
			case RewardModel.TYPE.COIN:
				imagePath = "icon_present_030";
				break;
			case RewardModel.TYPE.MATE:
				imagePath = "icon_mail_050";
				break;
			case RewardModel.TYPE.EQUIP:
				imagePath = m_CurrentReward.Equip.Model;
				break;
			case RewardModel.TYPE.ITEM:
				imagePath = m_CurrentReward.Item.Model;
				break;
			case RewardModel.TYPE.ELEMENT:
				imagePath = m_CurrentReward.Element.Image;
				ver = m_CurrentReward.Element.ImageVer;
				break;
			case RewardModel.TYPE.CONSUMABLE:
				imagePath = m_CurrentReward.Consumable.Model;
				break;
			default:
				imagePath = string.Empty;
				break;
		}

		if (string.IsNullOrEmpty(imagePath) == false && callback != null)
		{
			callback(imagePath, ver);
		}
	}

	/// <summary>
	/// Builds the highlighted reward text. GEM, COIN and MATE give the amount followed by a unit
	/// string, so a Coin of 500 gives "500" plus the money unit. ITEM, ELEMENT and CONSUMABLE fill
	/// the MATERIAL_GET format with name and count, and the last two put the count on a new line.
	/// Any other type yields an empty string, which stays untagged.
	/// </summary>
	private string GetRewardString()
	{
		string colorTagHead =	"<color=#ffff00ff>";
		string colorTagTail =	"</color>";
		string result		=	string.Empty;

		if (m_CurrentReward == null) { return result; }

		switch (m_CurrentReward.Type)
		{
			case RewardModel.TYPE.GEM:
				result =	m_CurrentReward.Gem.ToString() +				GameString.GetString(Message.Common_msg.SYS_CRYSTAL);
				break;
			case RewardModel.TYPE.COIN:
				result =	m_CurrentReward.Coin.ToString() +				GameString.GetString(Message.Common_msg.SYS_MONEY);
				break;
			case RewardModel.TYPE.MATE:
				result =	m_CurrentReward.Mate.ToString() +				GameString.GetString(Message.Common_msg.SYS_MATE);
				break;
			case RewardModel.TYPE.EQUIP:
				result =	m_CurrentReward.Equip.Name;
				break;
			case RewardModel.TYPE.ITEM:
				result =	GameString.GetString(Message.Common_msg.MATERIAL_GET);
				result =	string.Format(result, m_CurrentReward.Item.Name, m_CurrentReward.Item.Num.ToString());
				break;
			case RewardModel.TYPE.ELEMENT:
				result =	GameString.GetString(Message.Common_msg.MATERIAL_GET);
				result =	string.Format(result, m_CurrentReward.Element.Name, "\n" + m_CurrentReward.Element.Num.ToString());
				break;
			case RewardModel.TYPE.CONSUMABLE:
				result =	GameString.GetString(Message.Common_msg.MATERIAL_GET);
				result =	string.Format(result, m_CurrentReward.Consumable.Name, "\n" + m_CurrentReward.Consumable.Num.ToString());
				break;
		}

		if (string.IsNullOrEmpty(result) == false)
		{
			result = colorTagHead + result + colorTagTail;
		}

		return result;
	}

	private void OnSendMessageRequested(FriendModel friendModel)
	{
		// A FOLLOW_A friend cannot be messaged; any other status opens the chat room.
		if (friendModel.followStatus == (int)QuestFriendModel.FOLLOW_STATUS.FOLLOW_A) 
		{
			return;
		}

		ShowChatRoom(friendModel);
	}

	/// <summary>
	/// Closes the detail menu, points the chat room at the friend and sets its back target to the
	/// opening menu's type, then runs the background transition from that menu.
	/// </summary>
	protected void ShowChatRoom(FriendModel friendModel)
	{
		var self = GUIManager.GetMenu<Menu_FriendDetail>(false);
		self.CloseFriendDetail();

		var menu = GUIManager.GetMenu<Menu_ChatRoom>(false);
		menu.SetFriendInfo(friendModel.chara, friendModel.id);
		menu.SetMenuToBack(m_CacheController.GetType());

		Singleton<GUIBgManager>.I.Transition(m_CacheController, menu, ()=>{}, ()=>{}, "bg_02", true, true);
	}
}
