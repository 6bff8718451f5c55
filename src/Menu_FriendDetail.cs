/*
 * Shows a detail panel for one friend, with name, last login, appeal text, stats and a rotatable
 * 3D model, plus buttons that depend on the follow state. The caller stores data with
 * SetFriendInfo and callbacks with SetDelegates; opening then runs LoadAPIData (icon setup),
 * OnLoadedData (ShowViews) and OnOpened (show tweens). Button handlers pass the cached FriendModel
 * to the caller's callbacks. Closing plays the hide tweens, and when the window tween finishes
 * Closing notifies the caller, drops all callbacks and closes the panel. isClosing blocks action
 * buttons while the close animation runs.
 */
using UnityEngine;
using System;

using MiniJSON;

public class Menu_FriendDetail : EX2D_GUIController
{
	//ステータスアイコンテキスト.
	[SerializeField]
	PrefabLocator _levelIconTextLocator;
	/// <summary>
	/// Each of these properties calls GetInstance on its locator every time it is read.
	/// </summary>
	EquipmentStatusIconText levelIconText { get { return _levelIconTextLocator.GetInstance<EquipmentStatusIconText>(); } }
	[SerializeField]
	PrefabLocator _atkIconTextLocator;
	EquipmentStatusIconText atkIconText { get { return _atkIconTextLocator.GetInstance<EquipmentStatusIconText>(); } }
	[SerializeField]
	PrefabLocator _hpIconTextLocator;
	EquipmentStatusIconText hpIconText { get { return _hpIconTextLocator.GetInstance<EquipmentStatusIconText>(); } }
	[SerializeField]
	PrefabLocator _defIconTextLocator;
	EquipmentStatusIconText defIconText { get { return _defIconTextLocator.GetInstance<EquipmentStatusIconText>(); } }
	[SerializeField]
	PrefabLocator _friendDetailModelLocator;
	EquipmentDetailModel friendDetailModel { get { return _friendDetailModelLocator.GetInstance<EquipmentDetailModel>(); } }
	[SerializeField]
	private TextMesh textCharacterName;
	[SerializeField]
	private TextMesh textLastLoginTime;
	[SerializeField]
	private TextMesh textAppealMessage;
	[SerializeField]
	private exSprite iconMutual;
	[SerializeField]
	private EX2D_Button buttonSendMessage;
	[SerializeField]
	private EX2D_Button buttonFollow;
	[SerializeField]
	private EX2D_Button buttonUnfollow;
	[SerializeField]
	private EX2D_Button buttonClose;

	[SerializeField]
	private ToggleColorTweener bgMaskTween;
	[SerializeField]
	private ToggleTransformTweener buttonCloseTween;
	[SerializeField]
	private ToggleTransformTweener windowTween;
	[SerializeField]
	private ToggleTransformTweener friendModelTween;


	/// <summary>
	/// Supplied by SetDelegates and set to null by Closing, so they must be supplied again for each
	/// opening.
	/// </summary>
	private Action<FriendModel> ButtonSendMessagePressed = null;
	private Action<FriendModel> ButtonFollowPressed = null;
	private Action<FriendModel> ButtonUnfollowPressed = null;
	private Action DetailMenuClosed = null;

	/// <summary>
	/// Must be set through SetFriendInfo before ShowViews runs, because ShowViews reads it with no
	/// null check.
	/// </summary>
	private FriendModel cachedFriendModel = null;
	private bool cachedIsFollowing = false;
	private bool cachedIsFollowed = false;

	/// <summary>
	/// True from the start of the close animation until the window tween finishes.
	/// </summary>
	private bool isClosing = false;

	private TextMeshScroller textScroll = null;

	/// <summary>
	/// When true, the follow and unfollow buttons are hidden after the normal visibility rules have
	/// been applied.
	/// </summary>
	private bool m_IsHideFollow;
	public bool IsHideFollow {
		get {
			return m_IsHideFollow;
		}
		set {
			m_IsHideFollow = value;
		}
	}

	void Awake()
	{
		// Each button is wired straight to its own handler, not through OnButtonPressed.
		buttonClose.SetOnPressedDelegate(this.OnButtonClosePressed);
		buttonFollow.SetOnPressedDelegate(this.OnButtonFollowPressed);
		buttonUnfollow.SetOnPressedDelegate(this.OnButtonUnfollowPressed);
		buttonSendMessage.SetOnPressedDelegate(this.OnButtonSendMessagePressed);
	}

	/// <summary>
	/// Assigns which stat icon each icon-text shows. It runs from LoadAPIData, before ShowViews
	/// writes the values.
	/// </summary>
	void Initialize()
	{
		// ステータスアイコン.
		levelIconText.SetIconIndex(StatusIconIndex.LEVEL);
		atkIconText.SetIconIndex(StatusIconIndex.ATK);
		hpIconText.SetIconIndex(StatusIconIndex.HP);
		defIconText.SetIconIndex(StatusIconIndex.DEF);
	}

	private void ShowViews()
	{
		textCharacterName.text = cachedFriendModel.name;
		textLastLoginTime.text = TimeUtil.GetElapsedTimeText(cachedFriendModel.lastLoginAt);
		textAppealMessage.text = cachedFriendModel.appeal;
		levelIconText.SetText(cachedFriendModel.lv.ToString());
		atkIconText.SetText(cachedFriendModel.chara.GetAtkIncludingPassiveSkill(null, true).ToString());
		hpIconText.SetText(cachedFriendModel.chara.GetHpIncludingPassiveSkill(null, true).ToString());
		defIconText.SetText(cachedFriendModel.chara.GetDefIncludingPassiveSkill(null, true).ToString());
		
		// The player model is kept hidden until the head part has loaded. The load callback adds a
		// MaskedObject if one is missing and then shows the model.
		friendDetailModel.SetModelInfo(cachedFriendModel.chara, null, null, null, cachedFriendModel.chara.weapon.ToWeaponParameter().GetWeaponType());
		friendDetailModel.uiPlayer.gameObject.SetActive(false);
		friendDetailModel.StartLoad(EQUIPMENT_TYPE.HEAD, LayerMaskDef.GUIOverClip, delegate(GameObject obj){
			if (obj.GetComponent<MaskedObject>() == null) {
				obj.AddComponent<MaskedObject>();				
			}
			friendDetailModel.uiPlayer.gameObject.SetActive(true);
		});
		
		// フォロー状態に応じてボタンを表示.
		bool isMutual = cachedIsFollowing && cachedIsFollowed;
		iconMutual.gameObject.SetActive(isMutual);
		buttonSendMessage.gameObject.SetActive(isMutual);
		buttonFollow.gameObject.SetActive(!cachedIsFollowing);
		buttonUnfollow.gameObject.SetActive(cachedIsFollowing);
		
		if (isMutual) {
			buttonSendMessage.GetComponent<ToggleTransformTweener>().Set("Left");
			buttonFollow.GetComponent<ToggleTransformTweener>().Set("Right");
			buttonUnfollow.GetComponent<ToggleTransformTweener>().Set("Right");
		} else {
			buttonSendMessage.GetComponent<ToggleTransformTweener>().Set("Center");
			buttonFollow.GetComponent<ToggleTransformTweener>().Set("Center");
			buttonUnfollow.GetComponent<ToggleTransformTweener>().Set("Center");
		}

		if (IsHideFollow) {
			buttonFollow.gameObject.SetActive(false);
			buttonUnfollow.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Only stores the values. Call UpdateViews to redraw a panel that is already showing.
	/// </summary>
	public void SetFriendInfo(FriendModel friendModel, bool isFollowing, bool isFollowed)
	{
		cachedFriendModel = friendModel;
		cachedIsFollowing = isFollowing;
		cachedIsFollowed = isFollowed;
	}
	
	public void UpdateViews()
	{
		ShowViews();
	}

	public void SetDelegates(
		Action<FriendModel> onButtonSendMessagePressed,
		Action<FriendModel> onButtonFollowPressed,
		Action<FriendModel> onButtonUnfollowPressed,
		Action onDetailMenuClosed
	)
	{
		this.ButtonSendMessagePressed = onButtonSendMessagePressed;
		this.ButtonFollowPressed = onButtonFollowPressed;
		this.ButtonUnfollowPressed = onButtonUnfollowPressed;
		this.DetailMenuClosed = onDetailMenuClosed;
	}

	/// <summary>
	/// Starts the same close sequence as the back button, ending in Closing.
	/// </summary>
	public void CloseFriendDetail()
	{
		StartClosingAnimation(Closing);
	}

	private void StartOpeningAnimation()
	{
		bgMaskTween.PlayTween("Show", null);
		// All four tweens start together and nothing waits for them to finish.
		buttonCloseTween.PlayTween("Show");
		windowTween.PlayTween("Show");
		friendModelTween.PlayTween("Show");
	}
	
	private void StartClosingAnimation(Action onAnimationFinished)
	{
		// Only the window tween's completion clears the flag and runs the finish action, so that
		// tween sets the length of the closing state.
		isClosing = true;
		bgMaskTween.PlayTween("Initial", null);
		buttonCloseTween.PlayTween("Initial");
		friendModelTween.PlayTween("Initial");

		windowTween.PlayTween("Initial", delegate {
			isClosing = false;
			if (onAnimationFinished != null) {
				onAnimationFinished();
			}
		});
	}
	
	#region Unity Events.
	protected override void LoadAPIData()
	{
		base.LoadAPIData();
		Initialize();
	}
	
	protected override void OnLoadedData()
	{
		base.OnLoadedData();
		ShowViews();
	}

	public override void OnOpened()
	{
		StartOpeningAnimation();

		// The scroller is looked up once and cached; if the appeal text has none, scrolling is
		// skipped.
		if (textScroll == null) {
			textScroll = textAppealMessage.GetComponent<TextMeshScroller>();
		}
		if (textScroll != null) {
			textScroll.CheckAndStartScroll();
		}

		base.OnOpened();
	}
	
	public override void OnClosed()
	{
		base.OnClosed();
	}
	#endregion

	#region Button Events.
	public override void OnButtonPressed(EX2D_Button iButton)
	{
		base.OnButtonPressed(iButton);
	}

	protected override bool OnTouchBegan(Vector3 inputPosition)
	{
		return base.OnTouchBegan(inputPosition);
	}
	
	protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 aDeltaPosition)
	{
		// 画面の移動量をキャラクターの回転にあてる.
		_friendDetailModelLocator.transform.Rotate(Vector3.up, aDeltaPosition.x * -1.0f);
		return true;
	}
	
	protected override bool OnTouchEnded(Vector3 inputPosition)
	{
		return base.OnTouchEnded(inputPosition);
	}
	#endregion
	
	#region System Events
	/**
	* @brief	エスケープボタンが押された時に呼ばれます。
	*/
	public override void OnEscape()
	{
		OnBackButtonPressed();
	}


	private void OnBackButtonPressed()
	{
		// Ignores repeated back presses while a close is already running.
		if (isClosing) 
		{
			return;
		}
        StartClosingAnimation(Closing);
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
	#endregion
	
	public override void OnOrientationChanged(OrientationManager.Orientation orientation)
	{
		base.OnOrientationChanged(orientation);
	}

	#region event handling methods

	private void OnButtonSendMessagePressed(EX2D_Button btn)
	{
		if (this.isClosing)
			return;

		// Fetches the extended user data first, then Menu_Pub's age check runs. The send-message
		// callback runs only from that check's completion callback.
		RequestMyExt(delegate (UserMyExtModel userMyExtModel) {
			var pubMenu = GUIManager.GetMenu<Menu_Pub>();
			pubMenu.CheckInputAge(
				GameString.GetString(Message.Common_msg.AGELIMIT_INPUT_MSG),
				userMyExtModel.myExt,
				delegate() { 
					if (this.ButtonSendMessagePressed != null) {
						this.ButtonSendMessagePressed(cachedFriendModel);
					}
				}
				);
		}, false);
	}
	
	private void OnButtonFollowPressed(EX2D_Button btn)
	{
		if (this.isClosing)
			return;

		if (this.ButtonFollowPressed != null) {
			this.ButtonFollowPressed(cachedFriendModel);
		}
	}
	
	private void OnButtonUnfollowPressed(EX2D_Button btn)
	{
		if (this.isClosing)
			return;

		if (this.ButtonUnfollowPressed != null) {
			this.ButtonUnfollowPressed(cachedFriendModel);
		}
	}
	
	private void OnButtonClosePressed(EX2D_Button btn)
	{
        StartClosingAnimation(Closing);
    }

	/// <summary>
	/// The caller is notified before the callbacks are cleared, then the panel closes with the
	/// "None" animation.
	/// </summary>
	private void Closing()
	{
		if (this.DetailMenuClosed != null) {
			this.DetailMenuClosed();
		}
		this.ButtonSendMessagePressed = null;
		this.ButtonFollowPressed = null;
		this.ButtonUnfollowPressed = null;
		this.DetailMenuClosed = null;
		this.ClosePanel("None");
	}
	#endregion
}
