/*
 * Shows a continue prompt for an area-point event battle. It fills the title, next-reward text,
 * continue cost, reward item and owned gems from the UserBattleModel passed to SetBattleInfo, and
 * hands the Yes and No choices to delegates given through SetDelegates. LoadAPIData instantiates
 * the area-point effect once and keeps it for later opens. Pressing No, or escape, first asks for
 * confirmation through Menu_ActionDialog, then counts the effect's points down to zero before the
 * No delegate runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Menu_AreaPointContinueDialog : EX2D_GUIController, IGUIMenu, IContinueRetireDialog
{
	[SerializeField]
	[AutoSet]
	Transform eventAreaPointUILocator;

	/// <summary>
	/// Created once by LoadAPIData and parented under eventAreaPointUILocator. It stays null if the
	/// effect resource failed to load, and each use below checks for that.
	/// </summary>
	EventAreaPointUI eventAreaPointUI;

	#region SerializeFields

	[SerializeField]
	[AutoSet]
	TextMesh textTitle;

	[SerializeField]
	[AutoSet]
	TextMeshHelper textNextReward;

	[SerializeField]
	[AutoSet]
	TextMeshHelper textContinueCost;

	[SerializeField]
	[AutoSet]
	TextMeshHelper textOwnGem;

	[SerializeField]
	PrefabLocator _listItemEquipmentLocator;

	public string ConfirmText { get; set; }

	ListItemEquipment listItemEquipment
	{
		get { return _listItemEquipmentLocator.GetInstance<ListItemEquipment>(); }
	}

	[SerializeField]
	[AutoSet]
	EX2D_Button buttonYes;

	[AutoSet]
	[SerializeField]
	EX2D_Button buttonNo;

	#endregion SerializeFields


	#region Constructor/Destructor

	#endregion Constructor/Destructor


	#region Callback from Unity

	void Awake()
	{
		buttonYes.SetOnPressedDelegate(OnButtonYesPressed);
		buttonNo.SetOnPressedDelegate(OnButtonNoPressed);
	}

	#endregion Callback from Unity


	#region Member Functions

	protected override void LoadAPIData()
	{
		// The success count is raised on both paths, even when the effect fails to instantiate, so
		// each connect here is matched by exactly one success.
		m_ConnectCount++;

		// The effect was already built on an earlier open, so there is no second load or
		// instantiate.
		if (eventAreaPointUI != null)
		{
			m_LoadSuccessCount++;
		}
		else
		{
			List<LoadCommand> loadCommands = new List<LoadCommand>();
			loadCommands.Add(new LoadCommand(EventAreaPointUI.effectPath, EventAreaPointUI.effectVersion));
			ResourceManager.I.Load(loadCommands, (holders) =>
			{
				if (holders.ContainsKey(EventAreaPointUI.effectPath) && holders[EventAreaPointUI.effectPath] != null)
				{
					var item = Instantiate(holders[EventAreaPointUI.effectPath].Resource) as GameObject;

					if (item != null)
					{
						eventAreaPointUI = item.GetComponent<EventAreaPointUI>();
						// Parents the effect under the locator, resets its local transform and
						// copies this dialog's layer, so it sits at the locator and draws on the
						// same layer as the dialog.
						eventAreaPointUI.transform.parent = eventAreaPointUILocator;
						eventAreaPointUI.transform.ClearLocal();
						eventAreaPointUI.gameObject.SetLayer(this.gameObject.layer);
					}
				}

				m_LoadSuccessCount++;
			});
		}
	}

	/// <summary>
	/// eventAreaPointUI is skipped here when the effect failed to load; SetBattleInfo must have
	/// been called before opening.
	/// </summary>
	public override void OnOpened()
	{
		if (eventAreaPointUI != null)
		{
			eventAreaPointUI.SetTexts(m_UserBattleModel.continuousPoint.previousTurn, m_UserBattleModel.continuousPoint.maxTurn, m_UserBattleModel.battle.dungeonName);
		}
		textTitle.text = m_UserBattleModel.continuousReward.title;
		textNextReward.text = GameString.DecodeString(m_UserBattleModel.continuousReward.message);

		// A campaign price overrides the default continue cost. For example, a campaign cost of 0
		// shows the free-continue text.
		int continueNeedGem = m_UserBattleModel.continueCampaignInfo != null ? m_UserBattleModel.continueCampaignInfo.cost : MyExtModel.RECOVER_GOLD_NUM;
		SetContinueCost(continueNeedGem);

		// Equipment, item and element rewards are applied in that order, each from its first entry
		// only; null or empty lists are skipped.
		var equipments = m_UserBattleModel.continuousReward.equipments;
		if (equipments != null && equipments.Count > 0)
		{
			listItemEquipment.SetEquipmentData(equipments[0]);
		}

		var items = m_UserBattleModel.continuousReward.items;
		if (items != null && items.Count > 0)
		{
			listItemEquipment.SetItemData(items[0]);
		}

		var elements = m_UserBattleModel.continuousReward.elements;
		if (elements != null && elements.Count > 0)
		{
			listItemEquipment.SetElementData(elements[0]);
		}

		// The owned-gem text stays hidden until the RequestMyExt callback supplies the count.
		if (textOwnGem != null)
		{
			textOwnGem.gameObject.SetActive(false);
			RequestMyExt(userMyExtModel => { SetOwnGemText(userMyExtModel); });
		}

		base.OnOpened();
	}

	public override void OnEscape()
	{
		OnButtonNoPressed(null);
	}

	UserBattleModel m_UserBattleModel;
	public void SetBattleInfo(UserBattleModel battleModel)
	{
		m_UserBattleModel = battleModel;
	}

	Action m_OnYesSeledted;
	Action m_OnNoSeledted;
	public void SetDelegates(Action onYesSeledted, Action onNoSelected)
	{
		m_OnYesSeledted = onYesSeledted;
		m_OnNoSeledted = onNoSelected;
	}

	void OnButtonYesPressed(EX2D_Button btn)
	{
		if (m_OnYesSeledted != null)
		{
			m_OnYesSeledted();
		}
	}

	bool m_animating;

	/// <summary>
	/// m_animating blocks repeat presses while the confirm dialog is up; it is cleared by the
	/// confirm dialog's second action or when the countdown of the first action ends.
	/// </summary>
	void OnButtonNoPressed(EX2D_Button btn)
	{
		if (m_animating) return;
		m_animating = true;
		Menu_ActionDialog dialog = GUIManager.GetMenu<Menu_ActionDialog>();
		// The first action is the confirm path: the effect's points count down to 0 and only then
		// does the No delegate run. Without the effect, the delegate runs at once.
		dialog.OnOpenWithAction(() =>
		{
			Action onCounted = () =>
			{
				m_animating = false;
				if (m_OnNoSeledted != null)
				{
					m_OnNoSeledted();
				}
			};
			if (eventAreaPointUI != null)
			{
				eventAreaPointUI.CountDownTo(0, onCounted);
			}
			else
			{
				onCounted();
			}
		},
			() =>
			{
				m_animating = false;
			}, null, ConfirmText);
	}

	void SetContinueCost(int gem)
	{
		if (textContinueCost == null)
		{
			return;
		}

		string costMessage = string.Empty;
		// Any positive cost picks the paid message, and zero or a negative value picks the free
		// one. The cost fills {0} in either, so 5 gives the paid text showing 5.
		if (gem > 0)
		{
			costMessage = GameString.GetString(Message.Common_msg.CONTINUE_DIALOG_CONTINUE);
		}
		else
		{
			costMessage = GameString.GetString(Message.Common_msg.CONTINUE_DIALOG_FREE_CONTINUE);
		}

		textContinueCost.text = string.Format(costMessage, gem);
	}

	void SetOwnGemText(UserMyExtModel userMyExt)
	{
		if (textOwnGem == null)
		{
			return;
		}

		textOwnGem.gameObject.SetActive(true);
		// The gold field of the MyExt model is shown as the gem count.
		textOwnGem.text = string.Format("You have {0} gem(s).", userMyExt.myExt.gold);
	}

	#endregion Member Functions
}
