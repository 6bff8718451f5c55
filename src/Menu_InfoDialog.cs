/*
 * Shows an in-battle status dialog with the dungeon and quest names, a row of phase icons, any
 * visible sub-quests, and retire and close buttons. SetBattleInfo and SetDelegates must be called
 * before OpenPanel, because OpenPanel reads the stored battle model and binds the buttons to the
 * stored callbacks at that moment. Opening and closing slide the whole dialog in and out through
 * Transition. Input on Menu_FaceInGame is locked while the dialog is up and unlocked in OnClosed.
 * The layout depends on whether any sub-quest is visible, and UpdateObjects reapplies it on open
 * and on every orientation change.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 戦闘ステータス表示ダイアログ
/// </summary>
public class Menu_InfoDialog : EX2D_GUIController, IGUIMenu, IContinueRetireDialog
{
	private const string TOGGLE_KEY_INITIAL = "Initial";
	private const string TOGGLE_KEY_SUBQUEST = "SubQuest";
	/// <summary>
	/// Full span of the phase icon row in local units; SetPhaseIndicator spreads the icons evenly
	/// across it, centred on zero.
	/// </summary>
	private const float PHASE_INDICATOR_WIDTH = 336; // インジケーターの横幅

	#region SerializeField

	[SerializeField]
	private GameObject m_ScalingTarget; // ダイアログ要素全体の scale 制御している GameObject

	[SerializeField]
	private ToggleActiveObject m_ToggleBg; // 背景
	[SerializeField]
	private ToggleTransformTweener m_TweenerInfo; // ダンジョン名、クエスト名
	[SerializeField]
	private ToggleTransformTweener m_TweenerSubquest; // サブクエスト情報

	[SerializeField] private TextMesh	m_DungeonNameLabel;
	[SerializeField] private TextMesh	m_QuestNameLabel;
	[SerializeField] private List<PhaseIconController> m_PhaseIcons = new List<PhaseIconController>();
	[SerializeField] private GameObject	m_PhaseIconLine;
	[SerializeField] private SubQuestInfoListResult	m_SubInfo;

	[SerializeField] private EX2D_Button m_ButtonRetire;
	[SerializeField] private EX2D_Button m_ButtonClose;
	[SerializeField] private List<OrientationHandler> m_Orientation;

	#endregion

	private UserBattleModel userBattleModel;

	/// <summary>
	/// Set by SetDelegates. The close button invokes the first argument of SetDelegates, and the
	/// retire button invokes the second after a confirmation.
	/// </summary>
	private System.Action onPressCloseAction = null;
	private System.Action onPressRetireAction = null;

	/// <summary>
	/// 継続終了ボタンに表示される文字列を取得or設定
	/// </summary>
	public string ConfirmText {
		// The dialog shows no confirm text, so a read returns an empty string and a write is
		// ignored.
		get { return string.Empty; }
		set { }
	}

	/// <summary>
	/// 画面を表示する
	/// </summary>
	/// <param name="animation">アニメーション指定</param>
	/// <param name="request_my">マイページ遷移から呼ばれた場合はtrue</param>
	public void OpenPanel(string animation = "None", bool request_my = true)
	{
		base.OpenPanel(animation);

		// トランジション開始
		Transition(true /* open */, () => {
		});

	    // Locks input on the in-game face menu with this dialog as the owner; OnClosed releases
	    // the same lock.
	    GUIManager.GetMenu<Menu_FaceInGame>(false).InputLocker.Lock(this);

		BattleModel model = userBattleModel != null ? userBattleModel.battle : null;
		bool hasSubQuest = false;
		string toggleKey = TOGGLE_KEY_INITIAL;

		// ●● ちょっとありえない
		if (userBattleModel == null) {
			m_ButtonRetire.gameObject.SetActive(false);
			m_ButtonClose.SetOnPressedDelegate((btn) =>
			{
				OnPressClose(btn, onPressCloseAction);
			});
			this.m_ToggleBg.Set(toggleKey, false);
			this.m_TweenerInfo.Set(toggleKey);
			m_TweenerSubquest.gameObject.SetActive(false);

			return;
		}

		// The layout is applied before labels and icons are filled, so the background and the
		// tweeners match the sub-quest state.
		UpdateObjects();

		// コールバックの登録
		m_ButtonRetire.SetOnPressedDelegate((btn) =>{
			OnPressRetire(btn, this.onPressRetireAction);
		});
		m_ButtonClose.SetOnPressedDelegate((btn) =>{
			OnPressClose(btn, this.onPressCloseAction);
		});

		// 各値のセット
		const string DefaultDungeonName = "Dungeon";
		const string DefaultQuestName = "Quest";
		string dungeonName = DefaultDungeonName;
		string questName = DefaultQuestName;

		// The fallback names stay in place when the user battle model carries no battle.
		if (model != null) {
			dungeonName = model.dungeonName;
			questName = model.questName;
		}

		m_DungeonNameLabel.text = dungeonName;
		m_QuestNameLabel.text = questName;
		
		// Phase state comes from the running BattleManager, not from the stored model.
		SetPhaseIndicator(BattleManager.I.CurrentPhaseId, BattleManager.I.BattleData);

		if (model != null) {
			SetSubQuests(
				model.sub,
				model.compReward
			);
		}
	}

	public override void OnEscape() {
		ClosePanel();
	}

	/// <summary>
	/// 画面を閉じる
	/// </summary>
	/// <param name="animationName">アニメーション指定</param>
	public void ClosePanel(string animationName = "None")
	{
	    // Ignores a close request unless the dialog is fully opened. It also ignores it while an
	    // action dialog is open on top, so OnEscape cannot close this dialog from under that one.
	    if (this.CurrentState != State.Opened) return;

		var actionDialog = GUIManager.GetMenu<Menu_ActionDialog>(false);
		if (actionDialog != null && actionDialog.CurrentState == State.Opened) return;
		
		CloseTrasition(animationName);
	}

	/// <summary>
	/// 閉じる時のトランジション付きの Close
	/// </summary>
	/// <param name="animationName"></param>
	public void CloseTrasition(string animationName = "None") {
		// base.Close runs only after the slide-out tween has finished.
		Transition(false /* open */, () => {
			base.Close(animationName);
		});
	}

	public override void OnClosed() {
		base.OnClosed();

		GUIManager.GetMenu<Menu_FaceInGame>(false).InputLocker.Unlock(this);
	}

	/// <summary>
	/// 戦闘情報のセット
	/// </summary>
	/// <param name="battleModel"></param>
	public void SetBattleInfo(UserBattleModel battleModel)
	{
		this.userBattleModel = battleModel;
	}

	/// <summary>
	/// ボタンが押された時のコールバックをセット
	/// </summary>
	/// <param name="onYesSeledted"></param>
	/// <param name="onNoSelected"></param>
	public void SetDelegates(System.Action onYesSeledted, System.Action onNoSelected) {
		this.onPressCloseAction = onYesSeledted;
		this.onPressRetireAction = onNoSelected;
	}

	#region EX2D_Callbacks

	/// <summary>
	/// Retire asks for a YES/NO confirmation first, and if no callback was set, no dialog opens at
	/// all. On OK or YES the callback runs and the tower flag in the transferred quest info is
	/// cleared.
	/// </summary>
	void OnPressRetire(EX2D_Button btn, System.Action onPress)
	{
		if (onPress != null) {
			Dialog.Open("ScaleIn", GameString.GetString(Message.Common_msg.RETIRE_MENU_STR1),
			                       EX2D_DialogType.YESNO,
			                       btn_type => {

				if (btn_type == EX2D_DialogButtonType.OK || btn_type == EX2D_DialogButtonType.YES) {
					onPress.Invoke();
					DataTransferManager.I.QuestInfo.IsTower = false;
				}
			});
		}
	}

	void OnPressClose(EX2D_Button btn, System.Action onPress)
	{
		if (onPress != null) {
			onPress.Invoke();
		}
	}

	#endregion

	/// <summary>
	/// If device orientation is changed.
	/// </summary>
	/// <param name="orientation">Current orientation.</param>
	public override void OnOrientationChanged (OrientationManager.Orientation orientation)
	{
		base.OnOrientationChanged (orientation);
		UpdateObjects ();
	}

	// 開閉時のオブジェクト座標変更
	void Transition(bool isOpen, System.Action onComplete) {

		// 座標設定
		Vector3 pos = Vector3.zero;
		// Off-screen point 1000 units below the centre. Opening tweens from here to the origin,
		// and closing tweens from the origin to here.
		Vector3 hiddenPos = new Vector3(0f, -1000f, 0f);

		Vector3 initialPos = isOpen ? hiddenPos : pos;
		Vector3 goalPos = !isOpen ? hiddenPos : pos;

		// The start position is snapped before the tween starts, so every transition begins from
		// its fixed start point even if a previous one was cut off halfway.
		m_ScalingTarget.transform.localPosition = initialPos;

		// Stops any tween still running on the target so that an open and a close cannot overlap.
		iTween.Stop(m_ScalingTarget);
		iTween.MoveTo(m_ScalingTarget, iTween.Hash(
			"id", "Menu_InfoDialog_Transition_" + isOpen.ToString(),
			"position", goalPos,
			"easetype", iTween.EaseType.easeOutBack,
			"time", 0.3f,
			"islocal", true,
			"oncomplete", new System.Action(() => {
				onComplete();
			})
		));

		// On close, the close animation plays alongside the slide-out tween.
		if (!isOpen) {
			PlayCloseAnimation();
		}
	}

	void UpdateObjects() {

		
		// During the first battle the layout is left as it is.
		if(DataTransferManager.I.IsFirstBattle){
			return;
		}

		if (userBattleModel == null) {
			return;
		}

		// ダイアログの背景数はサブクエストがあるかどうかで決まる
		// サブクエストがない場合は背景もない
		// 表示されているものだけ扱う
		BattleModel model = userBattleModel.battle;
		bool hasSubQuest = false;
		string toggleKey = TOGGLE_KEY_INITIAL;

		// ●● ちょっとありえない
		if (userBattleModel == null) {
			m_ButtonRetire.gameObject.SetActive(false);
			this.m_ToggleBg.Set(toggleKey, false);
			this.m_TweenerInfo.Set(toggleKey);
			m_TweenerSubquest.gameObject.SetActive(false);

			return;
		}

		// Only visible sub-quests count. A null battle, a null list, or a list whose entries are
		// all hidden gives the Initial layout.
		hasSubQuest = model != null && model.sub != null && model.sub.Exists(s => s.IsVisible);
		toggleKey = hasSubQuest ? TOGGLE_KEY_SUBQUEST : TOGGLE_KEY_INITIAL;

		this.m_ToggleBg.Set(toggleKey, false);
		this.m_TweenerInfo.Set(toggleKey);

		// サブクエストのトグル
		// サブクエストがある時以外はオブジェクト側で非表示
		m_TweenerSubquest.Set(TOGGLE_KEY_SUBQUEST);
		m_TweenerSubquest.gameObject.SetActive(hasSubQuest);
	}

	/// <summary>
	/// サブクエストの情報を登録します
	/// </summary>
	/// <param name="subList"></param>
	/// <param name="compReward"></param>
	private void SetSubQuests(List<SubQuestModel> subList, List<UserUSPresentModel> compReward)
	{
		m_SubInfo.SetData(subList, compReward, false);
	}

	/// <summary>
	/// フェーズインジケーターのセットアップ
	/// </summary>
	/// <param name="currentPhase"></param>
	/// <param name="battleData"></param>
	void SetPhaseIndicator(int currentPhase, BattleData battleData) {
		// maxPhase is the last phase index. Three phases give 2 and a spacing of 336 / 2 = 168,
		// which places the icons at x = -168, 0 and 168.
		int maxPhase = battleData.Phases.Count - 1;

		float totalWidth = PHASE_INDICATOR_WIDTH;
		float spacing = totalWidth / maxPhase;

		// With a single phase the float division above yields infinity. Width and spacing are
		// therefore reset to zero, so the one icon sits at the centre, and the connecting line is
		// hidden.
		if (maxPhase == 0) {
			totalWidth = 0;
			spacing = 0;
			m_PhaseIconLine.SetActive(false);
		}

		int phase = 0;
		foreach (PhaseIconController phaseIcon in m_PhaseIcons) {
			// index check over.
			if (phase > maxPhase) {
				phaseIcon.gameObject.SetActive(false);
				continue;
			} else {
				phaseIcon.gameObject.SetActive(true);
			}

			// set position.
			phaseIcon.transform.localPosition = new Vector3(totalWidth / -2 + phase * spacing, 0, -1);

			// set icon type.
			if (phase == currentPhase - 1) {
				phaseIcon.ShowClearedEffect();

			} else if (phase < currentPhase) {
				phaseIcon.Play(PhaseIconController.PHASE_TYPE.CLEAR);

			} else {
				phaseIcon.Play(battleData.Phases[phase].PhaseType);
			}

			if (phase == currentPhase) {
				phaseIcon.ShowCurrentEffect();
			}

			++phase;
		}
	}
}
