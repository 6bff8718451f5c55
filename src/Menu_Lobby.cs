using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Menu_Lobby : EX2D_GUIController
{
	private const float timeoutSeconds = 180f;

	private string m_MultiBattleToken = string.Empty;

	private List<CharaModel> m_HostCharaModels;

	private List<CharaModel> m_GuestCharaModels;

	private UserLobby m_UserLobby;

	private List<LOBBY_CHARACTER_SELECT_STATUS> m_PlayerCharacterSelectionStatuses;

	private List<LOBBY_CHARACTER_SELECT_STATUS> m_PartnerCharacterSelectionStatuses;

	private bool m_PlayerReady;

	private bool m_PartnerReady;

	[SerializeField]
	private GameObject m_Background;

	[SerializeField]
	private Material m_BlankMaterial;

	[SerializeField]
	private EX2D_Button m_ButtonReady;

	[SerializeField]
	private EX2D_Button m_ButtonCancel;

	[SerializeField]
	private PrefabLocator _playerRegularSelectWindowLocatorPortrait;

	[SerializeField]
	private PrefabLocator _playerRegularSelectWindowLocatorLandscape;

	[SerializeField]
	private PrefabLocator _partnerRegularSelectWindowLocatorPortrait;

	[SerializeField]
	private PrefabLocator _partnerRegularSelectWindowLocatorLandscape;

	[SerializeField]
	private UIPlayer uiPlayer;

	private UIPlayer[] uiPlayers;

	[SerializeField]
	private GameObject textSelectCharacters;

	[SerializeField]
	private ToggleTransformTweener waitingPartnerWindowTween;

	[SerializeField]
	private ToggleTransformTweener snsInvitationWindowTween;

	[SerializeField]
	private EX2D_Button buttonInvitationWhatsApp;

	[SerializeField]
	private EX2D_Button buttonInvitationLine;

	[SerializeField]
	private EX2D_Button buttonInvitationFacebook;

	[SerializeField]
	private EX2D_Button buttonInvitationTwitter;

	[SerializeField]
	private EX2D_Button buttonInvitationGooglePlus;

	[SerializeField]
	private EX2D_Button buttonInvitationMail;

	private GameObject blackBg;

	[SerializeField]
	private ThumbnailCreator thumbnailCreatorPrefab;

	private ThumbnailCreator _thumbnailCreatorInstance;

	[SerializeField]
	private LobbyFieldSynergyPart _lobbyFieldSynergyPartPortrait;

	[SerializeField]
	private LobbyFieldSynergyPart _lobbyFieldSynergyPartLandscape;

	private bool m_SnsInvitationMode;

	private float elapsedSeconds;

	private bool timeoutFlag;

	private Dictionary<UIPlayer, bool> assetLoadCompletionDictionary;

	private bool goingToBattle;

	private List<FieldSynergy> lastFieldSynergy;

	private List<CharaModel> playerCharaModels
	{
		get
		{
			return m_HostCharaModels;
		}
	}

	private List<CharaModel> partnerCharaModels
	{
		get
		{
			return m_GuestCharaModels;
		}
	}

	private QuestFriendModel playerFriendModel
	{
		get
		{
			if (Singleton<CoopManager>.I.IsHost())
			{
				return m_UserLobby.ownerUser;
			}
			return m_UserLobby.guestUser;
		}
	}

	private QuestFriendModel partnerFriendModel
	{
		get
		{
			if (Singleton<CoopManager>.I.IsHost())
			{
				return m_UserLobby.guestUser;
			}
			return m_UserLobby.ownerUser;
		}
	}

	private bool m_IsHost
	{
		get
		{
			return Singleton<CoopManager>.I.IsHost();
		}
	}

	private bool PlayerReady
	{
		set
		{
			// Both orientation windows are updated so the ready state survives a rotation; only
			// the one matching the current orientation is told it is active.
			bool is_active = OrientationManager.Orientation.PORTRAIT == Singleton<OrientationManager>.I.CurrentMode;
			_playerRegularSelectWindowLocatorPortrait.GetInstance<LobbyRegularSelectWindow>().SetReady(value, is_active);
			_playerRegularSelectWindowLocatorLandscape.GetInstance<LobbyRegularSelectWindow>().SetReady(value, !is_active);
		}
	}

	private bool PartnerReady
	{
		set
		{
			// Same rule as PlayerReady: both windows keep the state, and only the current
			// orientation's window gets the active flag.
			bool is_active = OrientationManager.Orientation.PORTRAIT == Singleton<OrientationManager>.I.CurrentMode;
			_partnerRegularSelectWindowLocatorPortrait.GetInstance<LobbyRegularSelectWindow>().SetReady(value, is_active);
			_partnerRegularSelectWindowLocatorLandscape.GetInstance<LobbyRegularSelectWindow>().SetReady(value, !is_active);
		}
	}

	private LobbyRegularSelectWindow playerRegularSelectWindow
	{
		get
		{
			switch (Singleton<OrientationManager>.I.CurrentMode)
			{
			case OrientationManager.Orientation.PORTRAIT:
				return _playerRegularSelectWindowLocatorPortrait.GetInstance<LobbyRegularSelectWindow>();
			default:
				return _playerRegularSelectWindowLocatorLandscape.GetInstance<LobbyRegularSelectWindow>();
			}
		}
	}

	private LobbyRegularSelectWindow partnerRegularSelectWindow
	{
		get
		{
			switch (Singleton<OrientationManager>.I.CurrentMode)
			{
			case OrientationManager.Orientation.PORTRAIT:
				return _partnerRegularSelectWindowLocatorPortrait.GetInstance<LobbyRegularSelectWindow>();
			default:
				return _partnerRegularSelectWindowLocatorLandscape.GetInstance<LobbyRegularSelectWindow>();
			}
		}
	}

	private ThumbnailCreator thumbnailCreator
	{
		get
		{
			// Created on first use and parented to the lobby, so it is destroyed along with the
			// lobby.
			if (_thumbnailCreatorInstance == null)
			{
				_thumbnailCreatorInstance = UnityEngine.Object.Instantiate(thumbnailCreatorPrefab) as ThumbnailCreator;
				_thumbnailCreatorInstance.transform.parent = base.transform;
			}
			return _thumbnailCreatorInstance;
		}
	}

	private LobbyFieldSynergyPart lobbyFieldSynergyPart
	{
		get
		{
			switch (Singleton<OrientationManager>.I.CurrentMode)
			{
			case OrientationManager.Orientation.PORTRAIT:
				return _lobbyFieldSynergyPartPortrait;
			default:
				return _lobbyFieldSynergyPartLandscape;
			}
		}
	}

	private void Awake()
	{
		snsInvitationWindowTween.gameObject.SetActive(false);
		buttonInvitationWhatsApp.SetOnPressedDelegate(delegate
		{
			OnButtonInvitePressed<SNS.WhatsApp>();
		});
		buttonInvitationLine.SetOnPressedDelegate(delegate
		{
			OnButtonInvitePressed<SNS.Line>();
		});
		buttonInvitationFacebook.SetOnPressedDelegate(delegate
		{
			OnButtonInvitePressed<SNS.Facebook>();
		});
		buttonInvitationTwitter.SetOnPressedDelegate(delegate
		{
			OnButtonInvitePressed<SNS.Twitter>();
		});
		buttonInvitationGooglePlus.SetOnPressedDelegate(delegate
		{
			OnButtonInvitePressed<SNS.GoogleGift>();
		});
		buttonInvitationMail.SetOnPressedDelegate(delegate
		{
			OnButtonInvitePressed<SNS.Mail>();
		});
	}

	private void Initialize()
	{
		// Each list holds three statuses, one per character slot, indexed the same as the chara
		// model lists and the UIPlayer arrays.
		m_PlayerCharacterSelectionStatuses = NonSelectedStatusList();
		m_PartnerCharacterSelectionStatuses = NonSelectedStatusList();
		// Only the player's windows get a press callback; the partner's windows are display only.
		_playerRegularSelectWindowLocatorPortrait.GetInstance<LobbyRegularSelectWindow>().Init(OnCharacterButtonPressed);
		_playerRegularSelectWindowLocatorLandscape.GetInstance<LobbyRegularSelectWindow>().Init(OnCharacterButtonPressed);
		_partnerRegularSelectWindowLocatorPortrait.GetInstance<LobbyRegularSelectWindow>().Init();
		_partnerRegularSelectWindowLocatorLandscape.GetInstance<LobbyRegularSelectWindow>().Init();
		waitingPartnerWindowTween.Init();
		snsInvitationWindowTween.Init();
		textSelectCharacters.SetActive(false);
		m_ButtonReady.Enable(false);
		m_ButtonReady.SetGrayScale(true);
		m_ButtonCancel.Enable(true);
		Menu_ActionDialog menu = GUIManager.GetMenu<Menu_ActionDialog>();
		// Masks the shared action dialog while the lobby is open; ExitScene removes this component
		// again.
		menu.gameObject.AddComponent<MaskedObject>();
		goingToBattle = false;
		// An entry becomes true only when that UIPlayer's download callback fires, so a missing
		// key means it is not loaded yet.
		assetLoadCompletionDictionary = new Dictionary<UIPlayer, bool>();
	}

	private bool IsAllUIPlayerLoaded()
	{
		// Checks only the three partner UIPlayers, so the battle request waits on the partner's
		// models alone.
		UIPlayer[] array = GetUIPlayers(false);
		foreach (UIPlayer uIPlayer in array)
		{
			if (!assetLoadCompletionDictionary.ContainsKey(uIPlayer) || !assetLoadCompletionDictionary[uIPlayer])
			{
				return false;
			}
		}
		return true;
	}

	private void UpdateViews(bool withSlideInAnimation, bool withWindowPopupAnimation)
	{
		UpdateViewsImpl(withSlideInAnimation, withWindowPopupAnimation);
	}

	private void UpdateViewsImpl(bool withSlideInAnimation, bool withWindowPopupAnimation)
	{
		textSelectCharacters.SetActive(true);
		// A window is filled only when its side has models; a null or empty list leaves it as it
		// is.
		if (playerCharaModels != null && playerCharaModels.Count > 0)
		{
			UpdateCharacterWindow(playerRegularSelectWindow, playerFriendModel, playerCharaModels, m_PlayerCharacterSelectionStatuses, true, withSlideInAnimation);
		}
		if (partnerCharaModels != null && partnerCharaModels.Count > 0)
		{
			UpdateCharacterWindow(partnerRegularSelectWindow, partnerFriendModel, partnerCharaModels, m_PartnerCharacterSelectionStatuses, false, withSlideInAnimation);
		}
		else if (m_SnsInvitationMode)
		{
			if (withWindowPopupAnimation)
			{
				snsInvitationWindowTween.PlayTween("Show");
			}
			else
			{
				snsInvitationWindowTween.Set("Show");
			}
			waitingPartnerWindowTween.Set("Initial");
			textSelectCharacters.SetActive(false);
		}
		else
		{
			if (withWindowPopupAnimation)
			{
				waitingPartnerWindowTween.PlayTween("Show");
			}
			else
			{
				waitingPartnerWindowTween.Set("Show");
			}
			snsInvitationWindowTween.Set("Initial");
		}
	}

	private void UpdateCharacterWindow(LobbyRegularSelectWindow selectWindow, QuestFriendModel friendModel, List<CharaModel> charaModels, List<LOBBY_CHARACTER_SELECT_STATUS> selectStatuses, bool isPlayer, bool withAnimation)
	{
		UIPlayer[] array = GetUIPlayers(isPlayer);
		for (int i = 0; i < array.Length; i++)
		{
			UIPlayer uIPlayer = array[i];
			// Slots that are already loaded skip the reload, so calling this again after a
			// rotation does not download twice.
			if (assetLoadCompletionDictionary.ContainsKey(uIPlayer) && assetLoadCompletionDictionary[uIPlayer])
			{
				selectWindow.EnableLoadingIndicator(i, false);
				continue;
			}
			selectWindow.EnableLoadingIndicator(i, true);
			CharacterGenerator componentInChildren = uIPlayer.gameObject.GetComponentInChildren<CharacterGenerator>();
			// The generator is reset before reuse because the same UIPlayer objects are shared by
			// both orientation windows.
			componentInChildren.Reset();
			// A per-iteration copy is needed because the callback runs later; capturing i would
			// see its final value.
			int ii = i;
			uIPlayer.InitWithDownLoadAsset(charaModels[i], (LayerMaskDef)base.gameObject.layer, delegate
			{
				array[ii].gameObject.AddComponent<MaskedObject>();
				selectWindow.EnableLoadingIndicator(ii, false);
				assetLoadCompletionDictionary[array[ii]] = true;
			});
		}
		// Selected models from both sides are passed so the window can show the field synergy for
		// the current picks.
		selectWindow.SetCharaModels(charaModels, GetSelectedCharas(), array, lastFieldSynergy);
		SetCharacterWindowParameters(selectWindow, friendModel, selectStatuses, isPlayer, withAnimation);
	}

	private void UpdateDisplayStatus()
	{
		// A null synergy list hides both synergy parts, and it is still stored as
		// lastFieldSynergy.
		List<FieldSynergy> fieldSynergy = m_UserLobby.fieldSynergy;
		UpdateFieldSynergyStatus(fieldSynergy);
		if (playerCharaModels != null && playerCharaModels.Count > 0)
		{
			UIPlayer[] uIPlayers = GetUIPlayers(true);
			playerRegularSelectWindow.SetCharaModels(playerCharaModels, GetSelectedCharas(), uIPlayers, lastFieldSynergy);
		}
		if (partnerCharaModels != null && partnerCharaModels.Count > 0)
		{
			UIPlayer[] uIPlayers2 = GetUIPlayers(false);
			partnerRegularSelectWindow.SetCharaModels(partnerCharaModels, GetSelectedCharas(), uIPlayers2, lastFieldSynergy);
		}
	}

	private void UpdateFieldSynergyStatus(List<FieldSynergy> fieldSynergy)
	{
		// Both orientations are updated so a later rotation shows the current state without
		// another request.
		_lobbyFieldSynergyPartPortrait.gameObject.SetActive(fieldSynergy != null);
		_lobbyFieldSynergyPartLandscape.gameObject.SetActive(fieldSynergy != null);
		_lobbyFieldSynergyPartPortrait.UpdateStatus(fieldSynergy);
		_lobbyFieldSynergyPartLandscape.UpdateStatus(fieldSynergy);
		lastFieldSynergy = fieldSynergy;
	}

	private UIPlayer[] GetUIPlayers(bool isPlayer)
	{
		if (uiPlayers == null)
		{
			// Six instances are made once: indexes 0–2 belong to the local player and 3–5 to the
			// partner. Each call returns a new array over the same shared objects.
			uiPlayers = new UIPlayer[6];
			for (int i = 0; i < 6; i++)
			{
				uiPlayers[i] = (UIPlayer)UnityEngine.Object.Instantiate(uiPlayer);
			}
		}
		return (!isPlayer) ? uiPlayers.Skip(3).ToArray() : uiPlayers.Take(3).ToArray();
	}

	private void SetCharacterWindowParameters(LobbyRegularSelectWindow selectWindow, QuestFriendModel friendModel, List<LOBBY_CHARACTER_SELECT_STATUS> selectStatuses, bool isPlayer, bool withAnimation)
	{
		selectWindow.SetPlayerInfo(friendModel);
		selectWindow.SetIsPlayer(isPlayer);
		selectWindow.SetSelection(selectStatuses);
		selectWindow.Show(withAnimation);
	}

	public void SetSNSInvitationMode(bool enable)
	{
		m_SnsInvitationMode = enable;
	}

	private void RequestCoopCharas(Action onRequestCompleted)
	{
		Singleton<HTTPRequest2>.I.RequestAPI("/coop/charas", delegate(UserLobbyCharasModel result)
		{
			ErrorCode errorCode = result.GetErrorCode();
			// Any error opens a dialog and leaves the lobby; the cache is not
			// touched in that case.
			if (errorCode != ErrorCode.NON_ERROR)
			{
				OpenErrorDialogAndExitScene(result);
			}
			else
			{
				UpdateUserLobbyModelCache(result.userLobby);
				UpdateHostCharaModelsCache(result.ownerCharas);
				UpdateGuestCharaModelsCache(result.guestCharas);
				m_TipsURL = result.tipsURL;
				m_TipsTitle = result.tipsTitle;
				if (onRequestCompleted != null)
				{
					onRequestCompleted();
				}
			}
		});
	}

	private void RequestCoopCancelOwner()
	{
		Singleton<HTTPRequest2>.I.RequestAPI("/coop/cancelhost", delegate(UserLobbyModel result)
		{
			// The partner is notified only when a socket peer id is set.
			if (!string.IsNullOrEmpty(Singleton<ValnetixWebSocket>.I.toId))
			{
				RelayCancelData();
			}
			ExitScene();
		});
	}

	private void RequestCoopCancelGuest(Action onRequestCompleted)
	{
		Singleton<HTTPRequest2>.I.RequestAPI("/coop/cancelguest", delegate(UserLobbyGuestCancelModel result)
		{
			if (result.GetErrorCode() == ErrorCode.Success)
			{
				UpdateUserLobbyModelCache(result.userLobby);
				OpenPartnerCancelDialog();
				if (onRequestCompleted != null)
				{
					onRequestCompleted();
				}
			}
			else
			{
				OpenErrorDialogAndExitScene(result);
			}
		});
	}

	private void PostUpdateLobbyData()
	{
		Singleton<HTTPRequest2>.I.RequestAPI("/coop/update", delegate(UserLobbyModel result)
		{
			ErrorCode errorCode = result.GetErrorCode();
			if (errorCode != ErrorCode.NON_ERROR)
			{
				OpenErrorDialogAndExitScene(result);
			}
			else
			{
				UpdateUserLobbyModelCache(result.userLobby);
			}
		});
	}

	public void RequestCoopBattle()
	{
		// Stop and start go by name, so a repeated call restarts the coroutine instead of running
		// two copies.
		StopCoroutine("IERequestCoopBattle");
		StartCoroutine("IERequestCoopBattle");
	}

	private IEnumerator IERequestCoopBattle()
	{
		// The connecting indicator stays up until every partner UIPlayer has loaded.
		Singleton<GUIManager>.I.DispConnecting(true);
		while (!IsAllUIPlayerLoaded())
		{
			yield return null;
		}
		Singleton<GUIManager>.I.DispConnecting(false);
		// The token is cached in m_MultiBattleToken, so a retry sends the same token.
		string token = GetMultiBattleToken();
		Singleton<DataTransferManager>.I.BattleToken = token;
		Singleton<HTTPRequest2>.I.RequestAPI("/coop/battle", HTTP.MakePostParams2("myIndexes", Singleton<CoopManager>.I.getMySelectedIndexesString(), "partnerIndexes", Singleton<CoopManager>.I.getPartnerSelectedIndexesString(), "token", token, "tid", Native.GetUUID()), delegate(UserBattleModel result)
		{
			ErrorCode errorCode = result.GetErrorCode();
			if (errorCode != ErrorCode.NON_ERROR)
			{
				OpenErrorDialogAndExitScene(result);
			}
			else
			{
				Singleton<DataTransferManager>.I.ResistAssetVersion = result.resist_version;
				Singleton<DataTransferManager>.I.CharacterResourcesVersion = result.crabv;
				Singleton<DataTransferManager>.I.GimmickResourcesVersion = result.grabv;
				// Saved before the fade so a battle that already exists can be checked for later;
				// PlayerPrefs.Save writes it to disk right away.
				SerializeHelper.Serialize(SerializeHelper.CHECK_BATTLE_EXIST_SAVE_DATA, new CheckBattleExistSaveModel(token, m_UserLobby.questId.ToString(), m_UserLobby.partnerUserId.ToString(), int.MaxValue, m_UserLobby.isOwner, Singleton<CoopManager>.I.getMySelectedIndexesString(), Singleton<CoopManager>.I.getPartnerSelectedIndexesString(), result.eventToken));
				PlayerPrefs.Save();
				// Closes any open dialog before the fade to black.
				GUIManager.GetMenu<Menu_ActionDialog>().Close("None");
				FadeOut(delegate
				{
					Singleton<GUIManager>.I.DispBattleHelp(true, UICharaFace.FACE_TYPE.BORIS_NORMAL, 2, "help/battle_help_02_00", delegate
					{
						Debug.LogError("[Menu_Lobby] DispBattleHelp failed loading image!");
					});
					// The battle data is stored and the parameters are loaded only after the
					// thumbnails are captured, so capture still sees the lobby models.
					CaptureCharacter(delegate
					{
						SetQuestInfo();
						Singleton<DataTransferManager>.I.BattleData = result;
						GetParameterIndex(result);
					});
				});
				NetworkNative.unlockAchievement(result.achievement);
			}
		});
	}

	private void LoadAllAssetBundles(List<CharaModel> playerCharaModels, List<CharaModel> partnerCharaModels, Action onCompleted)
	{
		List<LoadCommand> list = new List<LoadCommand>();
		if (playerCharaModels != null)
		{
			foreach (CharaModel playerCharaModel in playerCharaModels)
			{
				list.AddRange(playerCharaModel.GetLoadCommandList());
			}
		}
		if (partnerCharaModels != null)
		{
			foreach (CharaModel partnerCharaModel in partnerCharaModels)
			{
				list.AddRange(partnerCharaModel.GetLoadCommandList());
			}
		}
		Singleton<ResourceManager>.I.Load(list, delegate
		{
			onCompleted();
		});
	}

	protected override void LoadAPIData()
	{
		Initialize();
		Singleton<HTTPRequest2>.I.LoadImage("talk/BG_Colosseum", delegate(Texture2D image, string image_path)
		{
			Material material = new Material(m_BlankMaterial);
			material.mainTexture = image;
			m_Background.renderer.sharedMaterial = material;
		});
		// The connect and success counters are paired; the base loader takes the load as done once
		// the request succeeds.
		m_ConnectCount++;
		RequestCoopCharas(delegate
		{
			m_LoadSuccessCount++;
		});
		base.LoadAPIData();
	}

	protected override void OnLoadedData()
	{
		BattleManager i = Singleton<BattleManager>.I;
		i.DoCrossFadeCamera(i.GetCamera(BattleManager.CAMERA.BLACK), Singleton<GUIManager>.I.GUICamera, 0.25f, 0f);
		base.OnLoadedData();
	}

	public override void OnOpened()
	{
		base.OnOpened();
		ShowTipsWebviewIfNeeded();
		UpdateViews(true, true);
		if (m_IsHost)
		{
			// Only the host polls the server to keep the lobby alive; the guest never starts this.
			StartCoroutine(PollingUpdateLobbyData());
		}
	}

	protected override void OnUpdateSub()
	{
		base.OnUpdateSub();
		// A player who has pressed ready never times out; the timer is held at zero.
		if (Singleton<CoopManager>.I.MySelected)
		{
			elapsedSeconds = 0f;
			return;
		}
		elapsedSeconds += Time.deltaTime;
		// Any mouse press or touch resets the idle timer, so the 180 seconds count only idle time.
		if (Input.GetMouseButton(0) || Input.touchCount > 0)
		{
			elapsedSeconds = 0f;
		}
		// timeoutFlag makes OnTimeout fire only once, even though the timer keeps counting.
		if (!timeoutFlag && elapsedSeconds > 180f)
		{
			timeoutFlag = true;
			OnTimeout();
		}
	}

	public override void OnButtonPressed(EX2D_Button iButton)
	{
		if (iButton.name == "ButtonReady")
		{
			OnButtonReadyPressed();
		}
		else if (iButton.name == "ButtonCancel")
		{
			OnButtonCancelPressed();
		}
	}

	public override void OnOrientationChanged(OrientationManager.Orientation orientation)
	{
		// Guards against editor callbacks that arrive while not playing.
		if (!Application.isPlaying)
		{
			return;
		}
		base.OnOrientationChanged(orientation);
		// Redrawn without animation so the rotation swaps windows in place.
		UpdateViews(false, false);
	}

	private void RelaySelectedData(List<LOBBY_CHARACTER_SELECT_STATUS> selectionStatuses, bool completed)
	{
		if (!string.IsNullOrEmpty(Singleton<ValnetixWebSocket>.I.toId))
		{
			// FindIndex gives -1 for a role that is not picked, so the partner can receive -1 in
			// either slot.
			int idx1 = selectionStatuses.FindIndex((LOBBY_CHARACTER_SELECT_STATUS e) => e == LOBBY_CHARACTER_SELECT_STATUS.MAIN);
			int idx2 = selectionStatuses.FindIndex((LOBBY_CHARACTER_SELECT_STATUS e) => e == LOBBY_CHARACTER_SELECT_STATUS.SUB);
			Coop_Model_Select coop_Model_Select = new Coop_Model_Select(Singleton<CoopManager>.I);
			coop_Model_Select.CharacterIds = new List<int>();
			// Order matters: the receiver treats the first id as MAIN and the second as SUB.
			coop_Model_Select.CharacterIds.Add(idx1);
			coop_Model_Select.CharacterIds.Add(idx2);
			coop_Model_Select.SelectComplete = completed;
			Singleton<ValnetixWebSocket>.I.Send(coop_Model_Select);
		}
	}

	private void RelayCancelData()
	{
		if (!string.IsNullOrEmpty(Singleton<ValnetixWebSocket>.I.toId))
		{
			Coop_Model_Select coop_Model_Select = new Coop_Model_Select(Singleton<CoopManager>.I);
			coop_Model_Select.SelectComplete = false;
			// An empty id list plus PartnerCancelled tells the partner this player has left.
			coop_Model_Select.PartnerCancelled = true;
			coop_Model_Select.CharacterIds = new List<int>();
			Singleton<ValnetixWebSocket>.I.Send(coop_Model_Select);
		}
	}

	private IEnumerator PollingUpdateLobbyData()
	{
		while (true)
		{
			// The wait comes first, so the first update is sent 60 seconds after opening, and only
			// while the lobby is WAITING.
			yield return new WaitForSeconds(60f);
			if (m_UserLobby != null && m_UserLobby.status == (int)UserLobbyStatus.WATING)
			{
				PostUpdateLobbyData();
			}
		}
	}

	private void OnCharacterButtonPressed(LobbyRegularSelectWindow window, int index)
	{
		// Picks are locked once this player is ready, and presses on the partner's window are
		// ignored.
		if (Singleton<CoopManager>.I.MySelected || window == partnerRegularSelectWindow)
		{
			return;
		}
		LOBBY_CHARACTER_SELECT_STATUS lOBBY_CHARACTER_SELECT_STATUS = m_PlayerCharacterSelectionStatuses[index];
		// Counts the slots that hold MAIN or SUB. Example: [MAIN, NON, SUB] gives 2.
		int num = m_PlayerCharacterSelectionStatuses.FindAll((LOBBY_CHARACTER_SELECT_STATUS e) => e == LOBBY_CHARACTER_SELECT_STATUS.MAIN || e == LOBBY_CHARACTER_SELECT_STATUS.SUB).Count;
		switch (num)
		{
		case 0:
			// The first pick always becomes MAIN.
			m_PlayerCharacterSelectionStatuses[index] = LOBBY_CHARACTER_SELECT_STATUS.MAIN;
			break;
		case 1:
			// With one pick, a free slot becomes SUB and pressing the MAIN slot clears it; at this
			// count the one pick is always MAIN.
			if (lOBBY_CHARACTER_SELECT_STATUS == LOBBY_CHARACTER_SELECT_STATUS.NON_SELECT)
			{
				m_PlayerCharacterSelectionStatuses[index] = LOBBY_CHARACTER_SELECT_STATUS.SUB;
			}
			else if (lOBBY_CHARACTER_SELECT_STATUS == LOBBY_CHARACTER_SELECT_STATUS.MAIN)
			{
				m_PlayerCharacterSelectionStatuses[index] = LOBBY_CHARACTER_SELECT_STATUS.NON_SELECT;
			}
			break;
		case 2:
		{
			// With both picked, a new slot takes SUB from the old one. Clearing MAIN promotes SUB
			// to MAIN. Example: [MAIN, SUB, NON] and pressing 0 gives [NON, MAIN, NON].
			int num2 = m_PlayerCharacterSelectionStatuses.FindIndex((LOBBY_CHARACTER_SELECT_STATUS e) => e == LOBBY_CHARACTER_SELECT_STATUS.SUB);
			if (lOBBY_CHARACTER_SELECT_STATUS == LOBBY_CHARACTER_SELECT_STATUS.NON_SELECT)
			{
				m_PlayerCharacterSelectionStatuses[index] = LOBBY_CHARACTER_SELECT_STATUS.SUB;
				m_PlayerCharacterSelectionStatuses[num2] = LOBBY_CHARACTER_SELECT_STATUS.NON_SELECT;
			}
			else if (lOBBY_CHARACTER_SELECT_STATUS == LOBBY_CHARACTER_SELECT_STATUS.MAIN)
			{
				m_PlayerCharacterSelectionStatuses[index] = LOBBY_CHARACTER_SELECT_STATUS.NON_SELECT;
				m_PlayerCharacterSelectionStatuses[num2] = LOBBY_CHARACTER_SELECT_STATUS.MAIN;
			}
			else if (lOBBY_CHARACTER_SELECT_STATUS == LOBBY_CHARACTER_SELECT_STATUS.SUB)
			{
				m_PlayerCharacterSelectionStatuses[index] = LOBBY_CHARACTER_SELECT_STATUS.NON_SELECT;
			}
			break;
		}
		}
		// Relayed as not completed, so the partner sees each change live.
		RelaySelectedData(m_PlayerCharacterSelectionStatuses, false);
		playerRegularSelectWindow.SetSelection(m_PlayerCharacterSelectionStatuses);
		UpdateAllChara();
		int num3 = m_PlayerCharacterSelectionStatuses.FindAll((LOBBY_CHARACTER_SELECT_STATUS e) => e == LOBBY_CHARACTER_SELECT_STATUS.MAIN || e == LOBBY_CHARACTER_SELECT_STATUS.SUB).Count;
		// Ready is allowed only with exactly MAIN and SUB set, as the rules above never allow more
		// than two picks.
		bool enable = num3 >= 2;
		m_ButtonReady.Enable(enable);
		m_ButtonReady.SetGrayScale(!enable);
	}

	public void OnPartnerJoined()
	{
		RequestCoopCharas(delegate
		{
			// Partner picks are reset because a new partner may have joined after an earlier one
			// left.
			m_PartnerCharacterSelectionStatuses = NonSelectedStatusList();
			if (partnerCharaModels == null || partnerCharaModels.Count <= 0)
			{
				Debug.LogError("Recieved 'OnPartnerJoined' packet. But PartnerCharaModels are Empty!!");
			}
			else
			{
				UpdateCharacterWindow(partnerRegularSelectWindow, partnerFriendModel, partnerCharaModels, m_PartnerCharacterSelectionStatuses, false, true);
				waitingPartnerWindowTween.PlayTween("Initial");
				snsInvitationWindowTween.PlayTween("Initial");
				textSelectCharacters.SetActive(true);
				Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.LobbyMatching);
				if (!Singleton<CoopManager>.I.MySelected)
				{
					// Sends the current picks so the new partner sees them at once; a ready
					// player's picks are not sent again here.
					RelaySelectedData(m_PlayerCharacterSelectionStatuses, false);
				}
			}
		});
	}

	public void OnPartnerSelectionStatusUpdated(List<int> selectedIndexList)
	{
		for (int i = 0; i < m_PartnerCharacterSelectionStatuses.Count; i++)
		{
			if (selectedIndexList.Contains(i))
			{
				// The first index in the list is the partner's MAIN and any other listed index is
				// SUB. Example: [2, 0] gives [SUB, NON, MAIN].
				if (i == selectedIndexList[0])
				{
					m_PartnerCharacterSelectionStatuses[i] = LOBBY_CHARACTER_SELECT_STATUS.MAIN;
				}
				else
				{
					m_PartnerCharacterSelectionStatuses[i] = LOBBY_CHARACTER_SELECT_STATUS.SUB;
				}
			}
			else
			{
				m_PartnerCharacterSelectionStatuses[i] = LOBBY_CHARACTER_SELECT_STATUS.NON_SELECT;
			}
		}
		partnerRegularSelectWindow.SetSelection(m_PartnerCharacterSelectionStatuses);
		UpdateAllChara();
	}

	public void OnPartnerSelectionCompleted()
	{
		if (Singleton<CoopManager>.I.MySelected)
		{
			// Whoever becomes ready second starts the battle request; OnButtonReadyYesPressed does
			// the same when the partner is already ready.
			RequestCoopBattle();
		}
		PartnerReady = true;
	}

	public void OnPartnerSelectionCanceled()
	{
		m_PartnerCharacterSelectionStatuses = NonSelectedStatusList();
		partnerRegularSelectWindow.SetSelection(m_PartnerCharacterSelectionStatuses);
		PartnerReady = false;
	}

	public void OnPartnerCanceled(Action complete = null)
	{
		// Stops a battle request that may be waiting on asset loads.
		StopCoroutine("IERequestCoopBattle");
		if (m_IsHost)
		{
			RequestCoopCancelGuest(delegate
			{
				// The load map is cleared so the next partner's models are downloaded fresh.
				assetLoadCompletionDictionary = new Dictionary<UIPlayer, bool>();
				partnerRegularSelectWindow.Hide(true);
				Singleton<CoopManager>.I.PartnerSelected = false;
				Singleton<CoopManager>.I.MySelected = false;
				if (complete != null)
				{
					complete();
				}
			});
		}
		else
		{
			// When the host cancels, the guest can only leave the lobby.
			OpenHostCancelDialog(complete);
		}
	}

	private void PostPlayerCancelLobby()
	{
		if (m_IsHost)
		{
			RequestCoopCancelOwner();
		}
		else
		{
			ExitScene();
		}
	}

	private void OnButtonReadyPressed()
	{
		if (string.IsNullOrEmpty(Singleton<ValnetixWebSocket>.I.toId))
		{
			OpenDialog(delegate
			{
				Debug.Log("patner not exists");
			}, null, null, GameString.GetString(Message.Common_msg.LOBBY_PLAESE_WAIT_PARTNER));
		}
		else
		{
			OpenDialog(delegate
			{
				OnButtonReadyYesPressed();
			}, delegate
			{
			}, null, GameString.GetString(Message.Common_msg.LOBBY_CHARA_SELECTE_COMPLETE));
		}
	}

	private void OnButtonReadyYesPressed()
	{
		List<int> list = new List<int>();
		int num = m_PlayerCharacterSelectionStatuses.FindIndex((LOBBY_CHARACTER_SELECT_STATUS e) => e == LOBBY_CHARACTER_SELECT_STATUS.MAIN);
		int num2 = m_PlayerCharacterSelectionStatuses.FindIndex((LOBBY_CHARACTER_SELECT_STATUS e) => e == LOBBY_CHARACTER_SELECT_STATUS.SUB);
		// Both roles must be set; a missing one shows an error and leaves the state as it was.
		if (num < 0 || num2 < 0)
		{
			OpenNotSelectCompletedDialog();
			return;
		}
		list.Add(num);
		list.Add(num2);
		Singleton<CoopManager>.I.MySelected = true;
		Singleton<CoopManager>.I.MySelectedIndexes = list;
		PlayerReady = true;
		m_ButtonReady.Disable();
		// Set before the relay so this side counts as heading to battle from here on.
		goingToBattle = true;
		RelaySelectedData(m_PlayerCharacterSelectionStatuses, true);
		if (Singleton<CoopManager>.I.PartnerSelected)
		{
			RequestCoopBattle();
		}
	}

	private void OnButtonCancelPressed()
	{
		// Stops a pending battle request as soon as cancel is pressed, even before the dialog is
		// answered.
		StopCoroutine("IERequestCoopBattle");
		OpenDialog(CancelMenu, delegate
		{
		}, null, GameString.GetString(Message.Common_msg.LOBBY_RETIRE));
	}

	private void CancelMenu()
	{
		if (m_IsHost)
		{
			PostPlayerCancelLobby();
		}
		else
		{
			// The guest has no server lobby to cancel, so it only notifies the partner.
			RelayCancelData();
			ExitScene();
		}
	}

	private void OnButtonInvitePressed<T>() where T : SNS.SNSPostBase, new()
	{
		string @string = GameString.GetString(Message.Common_msg.COOP_INVITATION_BODY);
		string string2 = GameString.GetString(Message.Common_msg.PUB_STORE_URL_ANDROID);
		// Slot 0 of the invitation body is the lobby invitation URL and slot 1 is the store URL.
		string message = string.Format(@string, m_UserLobby.invitationUrl, string2);
		T val = new T();
		val.invitationMode = SNS.INVITATION_MODE.COOP;
		val.invitationURL = m_UserLobby.invitationUrl;
		val.Post(message, InvitationFinished, delegate(string errorMessage)
		{
			OpenDialog(delegate
			{
			}, null, string.Empty, errorMessage);
		}, m_UserLobby.invitationUrl);
	}

	private void InvitationFinished()
	{
		textSelectCharacters.SetActive(true);
	}

	private void OnTimeout()
	{
		// The host cancels the lobby on the server and notifies the partner only after that
		// succeeds; the guest notifies the partner at once.
		if (Singleton<CoopManager>.I.IsHost())
		{
			Singleton<HTTPRequest2>.I.RequestAPI("/coop/cancelhost", delegate(UserLobbyModel result)
			{
				ErrorCode errorCode = result.GetErrorCode();
				if (errorCode != ErrorCode.NON_ERROR)
				{
					OpenErrorDialogAndExitScene(result);
				}
				else
				{
					if (!string.IsNullOrEmpty(Singleton<ValnetixWebSocket>.I.toId))
					{
						RelayCancelData();
					}
				}
			});
		}
		else
		{
			RelayCancelData();
		}
		// The timeout dialog opens at once for both roles, without waiting for the cancel request.
		OpenDialog(delegate
		{
			ExitScene();
		}, null, null, GameString.GetString(Message.Common_msg.LOBBY_TIMEOUT));
	}

	private void OpenDialog(Action onForward = null, Action onBack = null, string title = null, string description = null)
	{
		Menu_ActionDialog menu = GUIManager.GetMenu<Menu_ActionDialog>();
		menu.OnOpenWithAction(onForward, onBack, title, description);
	}

	private void OpenErrorDialog(IErrorResponseModel response, Action<ErrorCode> onButtonPressed = null)
	{
		string errorMessage = GameString.DecodeString(response.GetErrorMessage());
		Menu_ActionDialog menu = GUIManager.GetMenu<Menu_ActionDialog>();
		menu.OnOpenWithAction(delegate
		{
			if (onButtonPressed != null)
			{
				onButtonPressed(response.GetErrorCode());
			}
		}, null, string.Empty, errorMessage);
	}

	private void OpenPartnerCancelDialog(Action forwad = null)
	{
		OpenDialog(delegate
		{
			if (forwad != null)
			{
				forwad();
			}
		}, null, null, GameString.GetString(Message.Common_msg.LOBBY_PARTNER_CANCEL));
	}

	private void OpenHostCancelDialog(Action complete)
	{
		OpenDialog(delegate
		{
			if (complete != null)
			{
				complete();
			}
			ExitScene();
		}, null, null, GameString.GetString(Message.Common_msg.LOBBY_OWNER_CANCLED));
	}

	private void OpenNotSelectCompletedDialog()
	{
		OpenDialog(delegate
		{
		}, delegate
		{
		}, null, GameString.GetString(Message.Common_msg.LOBBY_SELECT_ERR));
	}

	private void OpenBeginBattleConfirmDialog()
	{
		OpenDialog(delegate
		{
			RequestCoopBattle();
		}, null, null, GameString.GetString(Message.Common_msg.LOBBY_BEGIN_BATTLE_CONFIRM));
	}

	private void OpenErrorDialogAndExitScene(IErrorResponseModel response)
	{
		OpenErrorDialog(response, delegate
		{
			// Before leaving, the partner is told this player left, but only when a peer is
			// connected.
			if (!string.IsNullOrEmpty(Singleton<ValnetixWebSocket>.I.toId))
			{
				RelayCancelData();
			}
			ExitScene();
		});
	}

	private void ExitScene()
	{
		// The socket is closed first so no partner messages arrive while the scene is unloading.
		Singleton<ValnetixWebSocket>.I.Close();
		m_ButtonReady.ButtonEnable = false;
		m_ButtonCancel.ButtonEnable = false;
		Menu_ActionDialog menu = GUIManager.GetMenu<Menu_ActionDialog>();
		// Removes the MaskedObject that Initialize added to the shared dialog.
		UnityEngine.Object.Destroy(menu.gameObject.GetComponent<MaskedObject>());
		FadeOut(delegate
		{
			goingToBattle = false;
			// The home cache is cleared so the next scene loads fresh data.
			Singleton<LocalCacheManager>.I.UserHome.Clear();
			Singleton<SceneManager>.I.Load(SceneManager.Scene.UIScene, GetSceneSetting());
		});
	}

	private void FadeOut(Action onFadeComplete)
	{
		if (blackBg == null)
		{
			blackBg = (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/BlackBg")) as GameObject);
		}
		blackBg.AddComponent<MaskedObject>();
		// It is positioned under the GUI camera, 300 units toward the camera, and then moved under
		// the lobby so it keeps that world position.
		blackBg.transform.parent = Singleton<GUIManager>.I.GUICamera.transform;
		blackBg.transform.localPosition = Vector3.zero + Vector3.back * 300f;
		blackBg.transform.parent = base.transform;
		// A one-second fade from clear to black; onFadeComplete runs when the tween ends.
		iTween.ValueTo(blackBg, iTween.Hash("from", Color.clear, "to", Color.black, "time", 1f, "onupdate", (Action<Color>)delegate(Color color)
		{
			blackBg.GetComponent<exSprite>().color = color;
			blackBg.GetComponent<exSprite>().Commit();
		}, "oncomplete", onFadeComplete));
	}

	public void SetQuestInfo()
	{
		QuestInfo questInfo = new QuestInfo();
		questInfo.PartnerId = m_UserLobby.partnerUserId.ToString();
		questInfo.QuestId = m_UserLobby.questId.ToString();
		Singleton<DataTransferManager>.I.QuestInfo = questInfo;
	}

	public void CaptureCharacter(Action oncomplete)
	{
		List<GameObject> list = new List<GameObject>();
		UIPlayer[] uIPlayers = GetUIPlayers(true);
		UIPlayer[] uIPlayers2 = GetUIPlayers(false);
		if (m_IsHost)
		{
			// The order is host MAIN, guest MAIN, host SUB, guest SUB, so both clients capture the
			// same order from their own side.
			list.Add(uIPlayers[Singleton<CoopManager>.I.MySelectedIndexes[0]].gameObject);
			list.Add(uIPlayers2[Singleton<CoopManager>.I.PartnerSelectedIndexes[0]].gameObject);
			list.Add(uIPlayers[Singleton<CoopManager>.I.MySelectedIndexes[1]].gameObject);
			list.Add(uIPlayers2[Singleton<CoopManager>.I.PartnerSelectedIndexes[1]].gameObject);
		}
		else
		{
			list.Add(uIPlayers2[Singleton<CoopManager>.I.PartnerSelectedIndexes[0]].gameObject);
			list.Add(uIPlayers[Singleton<CoopManager>.I.MySelectedIndexes[0]].gameObject);
			list.Add(uIPlayers2[Singleton<CoopManager>.I.PartnerSelectedIndexes[1]].gameObject);
			list.Add(uIPlayers[Singleton<CoopManager>.I.MySelectedIndexes[1]].gameObject);
		}
		// The lobby's scale is reset, and each model's local scale is set to the reciprocal of its
		// world scale. Example: a world scale of 2 gives 0.5, which brings it back to 1.
		base.transform.localScale = Vector3.one;
		foreach (GameObject item in list)
		{
			item.transform.localScale = new Vector3(1f / item.transform.lossyScale.x, 1f / item.transform.lossyScale.y, 1f / item.transform.lossyScale.z);
			item.transform.parent = base.transform;
			item.GetComponentInChildren<CharacterGenerator>().PauseBlink();
		}
		thumbnailCreator.Capture(list, oncomplete);
	}

	public void GetParameterIndex(UserBattleModel userBattle)
	{
		List<LoadCommand> list = new List<LoadCommand>();
		if (userBattle.battle.enemyModels != null)
		{
			foreach (EnemyModel enemyModel in userBattle.battle.enemyModels)
			{
				list.Add(new LoadCommand(enemyModel.model, enemyModel.modelVersion));
			}
		}
		// The parameter index is loaded last. Its holder supplies the parameters, gimmick data and
		// gimmick type data.
		list.Add(new LoadCommand(userBattle.parameterIndexPath, userBattle.parameterIndexCK, userBattle.parameterIndexVersion));
		Singleton<ResourceManager>.I.Load(list, delegate(Dictionary<string, ResourceHolder> holders)
		{
			Singleton<DataTransferManager>.I.ParameterIndex = (ParameterIndex)holders[userBattle.parameterIndexPath].Resource;
			Singleton<DataTransferManager>.I.GimmickData = holders[userBattle.parameterIndexPath].GetAssetByType(typeof(GimmickParameter));
			Singleton<DataTransferManager>.I.GimmickTypeData = holders[userBattle.parameterIndexPath].GetAssetByType(typeof(GimmickTypeParameter));
			ClosePanel("None");
			ChangeBattleStateToSetUp();
		});
	}

	private void ChangeBattleStateToSetUp()
	{
		Singleton<CoopManager>.I.Change(COOP_STATE.BATTLE);
		// Sets the active player id to 0 before the battle state machine moves to parameter setup.
		Singleton<BattleManager>.I.ActivePlayerId = 0;
		Singleton<BattleManager>.I.ChangeState(BATTLE_STATE.PARAM_SETUP);
	}

	private List<LOBBY_CHARACTER_SELECT_STATUS> NonSelectedStatusList()
	{
		List<LOBBY_CHARACTER_SELECT_STATUS> list = new List<LOBBY_CHARACTER_SELECT_STATUS>();
		list.Add(LOBBY_CHARACTER_SELECT_STATUS.NON_SELECT);
		list.Add(LOBBY_CHARACTER_SELECT_STATUS.NON_SELECT);
		list.Add(LOBBY_CHARACTER_SELECT_STATUS.NON_SELECT);
		return list;
	}

	private void UpdateUserLobbyModelCache(UserLobby userLobby)
	{
		m_UserLobby = userLobby;
		Singleton<DataTransferManager>.I.LobbyModel = userLobby;
	}

	private void UpdateHostCharaModelsCache(List<CharaModel> hostCharas)
	{
		m_HostCharaModels = hostCharas;
		UpdateAllChara();
	}

	private void UpdateGuestCharaModelsCache(List<CharaModel> guestCharas)
	{
		m_GuestCharaModels = guestCharas;
		UpdateAllChara();
	}

	private void UpdateAllChara()
	{
		UpdateDisplayStatus();
	}

	private List<CharaModel> GetSelectedCharas()
	{
		List<CharaModel> list = new List<CharaModel>();
		// Only three slots are checked on each side. Results alternate player and partner per
		// slot, and a side with no models adds nothing.
		for (int i = 0; i < 3; i++)
		{
			if (playerCharaModels != null && playerCharaModels.Count > 0 && (m_PlayerCharacterSelectionStatuses[i] == LOBBY_CHARACTER_SELECT_STATUS.MAIN || m_PlayerCharacterSelectionStatuses[i] == LOBBY_CHARACTER_SELECT_STATUS.SUB))
			{
				list.Add(playerCharaModels[i]);
			}
			if (partnerCharaModels != null && partnerCharaModels.Count > 0 && (m_PartnerCharacterSelectionStatuses[i] == LOBBY_CHARACTER_SELECT_STATUS.MAIN || m_PartnerCharacterSelectionStatuses[i] == LOBBY_CHARACTER_SELECT_STATUS.SUB))
			{
				list.Add(partnerCharaModels[i]);
			}
		}
		return list;
	}

	private void OnApplicationQuit()
	{
		// Tells the partner this player has left when the app quits; it is sent only if a peer id
		// is set.
		RelayCancelData();
	}

	private string GetMultiBattleToken()
	{
		// An empty string means no token has been made yet; once made, the same token is reused
		// for the whole lobby.
		if (m_MultiBattleToken == string.Empty)
		{
			m_MultiBattleToken = Singleton<LoginManager>.I.GenerateToken();
		}
		return m_MultiBattleToken;
	}

	private SceneSettingModel GetSceneSetting()
	{
		SceneSettingModel sceneSettingModel = new SceneSettingModel();
		sceneSettingModel.NextPanel = SCENE_PANEL_NAME.COOP;
		return sceneSettingModel;
	}

	private void OnApplicationFocus(bool focusStatus)
	{
		OnFocusEvent(focusStatus);
	}

	private void OnFocusEvent(bool focusStatus)
	{
		Debug.Log("Menu_Lobby OnApplicationFocus " + focusStatus + " " + Singleton<ValnetixWebSocket>.I.CurrentConnectionStatus);
	}
}
