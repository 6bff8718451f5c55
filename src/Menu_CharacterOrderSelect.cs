/*
 * Lets the player order the party before a quest. It loads the character list and places leaders
 * first onto the confirm buttons. The order is kept in m_PartySelectedIndex as button indexes in
 * pick order, starting from ids saved in UserSettings, and each change writes the first two picks
 * back. Ready passes the ordered character ids to the ready delegate. A caption object from the
 * caller can be borrowed into the panel and is restored before closing. SetConfirmSelectionIcons
 * reads the order list that only SetSelectedIndex builds, so loading must finish before OnOpened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Message;

public class Menu_CharacterOrderSelect : EX2D_GUIController
{
	private Action<List<int>> onReadyDelegate;
	private Action onCancelDelegate;

	#region Serialize Fields

	[SerializeField]
	List<QuestPartyConfirmSelectButton> m_ConfirmPlayers;

	[SerializeField]
	EX2D_Button buttonReady;

	[SerializeField]
	EX2D_Button buttonCancel;

	[SerializeField]
	TextMeshHelper textStamina;

	[SerializeField]
	TextMeshHelper textStage;

	[SerializeField]
	Transform captionObjectLocator;

    [SerializeField]
    ToggleColorTweener bgMaskTween;

	#endregion

	CharaModels m_CharaModels;
	GameObject m_CaptionObject;
	IQuestData m_QuestData;

	TransformCache m_CaptionObjectTrasformCache;

	#region Member Functions
	/// <summary>
	/// Button indexes in pick order: slot 0 is the first character, slot 1 the second and slot 2
	/// the remaining one. For example, [2,0,1] means button 2 is first.
	/// </summary>
	List<int> m_PartySelectedIndex;

	#endregion Member Functions


	#region Constructor/Destructor

	#endregion Constructor/Destructor


	#region Callback from Unity

	void Awake()
	{
		buttonReady.SetOnPressedDelegate(OnButtonReadyPressed);
		buttonCancel.SetOnPressedDelegate(OnButtonCancelPressed);
    }

	#endregion Callback from Unity


	#region Member Functions

	protected override void LoadAPIData()
	{
		m_CharaModels = null;

		m_ConnectCount++;
		HTTPRequest2.I.RequestAPI<CharaModels>
		(
			"/chara/list",
			result => {
				if (!result.IsError()) {
					m_CharaModels = result;
					m_LoadSuccessCount++;
				} else {
					LoadingErrorOccured(result);
				}
			}
		);
	}

	protected override void OnLoadedData()
	{
		GenerateCharacterModels();
		SetSelectedIndex();
    }

    protected override bool OnLoadDataFailed()
    {
		ClosePanel();
        return true;
    }

	public void OpenPanel(IQuestData questData)
	{
		m_QuestData = questData;
		OpenPanel();
	}

	public override void OnOpened()
	{
		base.OnOpened();

		GenerateCharacterModels();
		SetConfirmSelectionIcons();
		SetQuestInformation(m_QuestData);

        bgMaskTween.PlayTween("Show");

		GUIManager.CloseFooter();
	}

	protected override void OnPreClose()
	{
		RestoreCaptionObject();
	}

	void GenerateCharacterModels()
	{
		// Sorts a clone so the loaded list keeps its order. Leaders compare before non-leaders,
		// and List.Sort is not stable, so order among equal entries may change.
		var clonedList = m_CharaModels.charas.Clone();
		clonedList.Sort((a, b) => {
			if (a.leader == b.leader) {
				return 0;
			} else if (!b.leader) {
				return - 1;
			} else {
				return 1;
			}
		});

		// Buttons beyond the character count keep what they held, and characters beyond the button
		// count get no button.
		for (int i = 0; i < m_ConfirmPlayers.Count; ++i) {
			if (clonedList.Count <= i) {
				continue;
			}
			var btn = m_ConfirmPlayers[i];
			var charaModel = clonedList[i];
			btn.charaId = charaModel.charaId;
			btn.playerModel.InitWithDownLoadAsset(charaModel, LayerMaskDef.GUIOverClip);
		}
	}

	void OnButtonReadyPressed(EX2D_Button iButton)
	{
		if (onReadyDelegate != null) {
			onReadyDelegate(GetOrderedCharaIdList());
		}
	}

	void OnButtonCancelPressed(EX2D_Button iButton)
	{
		if (onCancelDelegate != null) {
			onCancelDelegate();
		}
	}

	public void OnCancel()
	{
		if (onCancelDelegate != null) {
			onCancelDelegate();
		}
	}

	public override void OnButtonPressed(EX2D_Button iButton)
	{
		if (iButton.name.Contains("Player")) {
			OnPressButtonConfirmPlayerSelect(iButton.name);
		}
	}

	void OnPressButtonConfirmPlayerSelect(string btnName)
	{
		int playerIndex = -1;
		// Button names carry a one-based number, so Player3 becomes index 2; indexes above 2 are
		// rejected.
		if (!int.TryParse(btnName.Replace("Player", string.Empty), out playerIndex)) {
			Debug.LogError("Can't parse confirm player button index : " + btnName);
			return;
		}
		playerIndex -= 1;
		if (playerIndex > 2) {
			Debug.LogError("Can't parse confirm player button index : " + btnName);
			return;
		}

		// Moves the pressed button to the front and shifts the rest back; for example, [0,1,2]
		// with Player3 gives [2,0,1].
		var confirmIndex = m_PartySelectedIndex.FindIndex(e => e == playerIndex);

		if (confirmIndex < m_ConfirmPlayers.Count) {
			m_PartySelectedIndex.RemoveAt(confirmIndex);
			m_PartySelectedIndex.Insert(0, playerIndex);
		}

		SetConfirmSelectionIcons();
    }

	void SetSelectedIndex()
	{
		int charaOneId = UserSettings.I.FirstCharacterId;
		int charaTwoId = UserSettings.I.SecondCharacterId;

		m_PartySelectedIndex = new List<int>() { 0, 1, 2 };

		// Only the first three buttons are searched for the saved ids.
		int confirmCharaCount = Mathf.Min(m_ConfirmPlayers.Count, 3);

		for (int i = 0; i < 3; ++i) {
			m_PartySelectedIndex[i] = -1;
		}

		bool charaOneSet = false;
		for (int i = 0; i < confirmCharaCount; ++i) {
			if (m_ConfirmPlayers[i].charaId == charaOneId) {
				m_PartySelectedIndex[0] = i;
				charaOneSet = true;
				break;
			}
		}

		// Falls back to button 0 as first when the saved first id is not on any searched button.
		if (!charaOneSet) {
			m_PartySelectedIndex[0] = 0;
		}

		bool charaTwoSet = false;

		for (int i = 0; i < confirmCharaCount; ++i) {
			if (m_ConfirmPlayers[i].charaId == charaTwoId) {
				m_PartySelectedIndex[1] = i;
				// If the saved second id is on button 0 and the first pick fell back to 0, the
				// first moves to button 1 to avoid a duplicate. For example, ids [10,20,30] with
				// an unknown first and second 10 give [1,0,…].
				if (!charaOneSet && i == 0) {
					m_PartySelectedIndex[0] = 1;
				}
				charaTwoSet = true;
				break;
			}
		}

		if (!charaTwoSet) {
			if (m_PartySelectedIndex[0] == 0) {
				m_PartySelectedIndex[1] = 1;
			} else {
				m_PartySelectedIndex[1] = 0;
			}
		}

		// Slot 2 takes the lower of 0 and 1 that is not yet used, otherwise 2; for example,
		// [2,0,-1] becomes [2,0,1].
		for (int i = 0; i < 3; ++i) {
			if (!m_PartySelectedIndex.Contains(0)) {
				m_PartySelectedIndex[2] = 0;
			} else if (!m_PartySelectedIndex.Contains(1)) {
				m_PartySelectedIndex[2] = 1;
			} else {
				m_PartySelectedIndex[2] = 2;
			}
		}
	}

	void SetConfirmSelectionIcons()
	{
		foreach (var btn in m_ConfirmPlayers) {
			btn.SetSelected(QuestPartyConfirmSelectButton.STATUS.NONE);
		}

		for (int i = 0; i < m_PartySelectedIndex.Count; ++i) {
			var selectIndex = m_PartySelectedIndex[i];
			if (m_ConfirmPlayers.Count <= selectIndex) {
				continue;
			}

			// The list position, not the button index, decides the mark. First and second get ONE
			// and TWO and are saved to UserSettings; later entries stay unmarked.
			switch (i) {
			case 0:
				m_ConfirmPlayers[selectIndex].SetSelected(QuestPartyConfirmSelectButton.STATUS.ONE);
				UserSettings.I.FirstCharacterId = m_ConfirmPlayers[selectIndex].charaId;
				break;
			case 1:
				m_ConfirmPlayers[selectIndex].SetSelected(QuestPartyConfirmSelectButton.STATUS.TWO);
				UserSettings.I.SecondCharacterId = m_ConfirmPlayers[selectIndex].charaId;
				break;
			default:
				m_ConfirmPlayers[selectIndex].SetSelected(QuestPartyConfirmSelectButton.STATUS.NONE);
				break;
			}
		}
	}

	/// <summary>
	/// Maps the order to character ids, skipping indexes at or past the button count.
	/// </summary>
	List<int> GetOrderedCharaIdList()
	{
		List<int> ret = new List<int>();
		foreach (int index in m_PartySelectedIndex) {
			if (m_ConfirmPlayers.Count <= index) {
				continue;
			}
			ret.Add(m_ConfirmPlayers[index].charaId);
		}

		return ret;
	}

	/// <summary>
	/// Caches the transform before reparenting so RestoreCaptionObject can put the object back. The
	/// object's OrientationHandlers are turned off while it sits in this panel.
	/// </summary>
	public void SetCaptionObject(IHasCaptionObject owner)
	{
		if (owner == null) {
			return;
		}

		var captionObject = owner.CaptionObject;

		m_CaptionObject = captionObject;
		m_CaptionObjectTrasformCache = new TransformCache(captionObject);

		captionObject.SetActive(true);
		captionObject.SetLayer(LayerMaskDef.GUIOverClip);
		captionObject.transform.parent = captionObjectLocator;
		captionObject.transform.ClearLocal();

		var orientationHandlers = captionObject.GetComponents<OrientationHandler>();

		foreach (var handler in orientationHandlers) {
			handler.enabled = false;
		}
	}

	void RestoreCaptionObject()
	{
		if (m_CaptionObject != null) {
			var orientationHandlers = m_CaptionObject.GetComponents<OrientationHandler>();
			foreach (var handler in orientationHandlers) {
				handler.enabled = true;
			}


			m_CaptionObjectTrasformCache.Restore(m_CaptionObject);
			m_CaptionObjectTrasformCache = null;
			m_CaptionObject = null;
		}
	}

	void SetQuestInformation(IQuestData questdata)
	{
		textStamina.text = questdata.RequiredAction.ToString();
		textStage.text = questdata.Name;
	}

	public void SetDelegates(Action<List<int>> onReadyDelegate, Action onCancelDelegate)
	{
		this.onReadyDelegate = onReadyDelegate;
		this.onCancelDelegate = onCancelDelegate;
	}

	#endregion Member Functions


	public interface IHasCaptionObject
	{
		GameObject CaptionObject {
			get;
		}
	}
}
