/*
 * Runs the battle HUD. It routes button presses by object name to skill selection, reserve swaps,
 * the retire dialogs and an optional full-screen tap callback. It keeps one status ring per player
 * slot, reorders the rings as players switch, and animates the skill-point-max label, drop
 * counters and combo counts. StatusRings picks the single or coop ring array from
 * DataTransferManager.I.CoopMode. The defaultStatusRings snapshot taken on the first Initialize
 * backs ResetStatusRings, SetStatusRings, SwitchRing and GetStatusRingPlayerIds, so Initialize
 * must run before any of them. Each OnUpdateSub tick advances the coin counter and recomputes
 * whether input is allowed.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;


///////////////////////////////////////////////////////////////////////
/// <summary>
/// バトル画面のメニュー制御クラス 
/// </summary>
///////////////////////////////////////////////////////////////////////
public class Menu_FaceInGame : EX2D_GUIController
{
	/// <summary>
	/// The tap area starts hidden and only becomes active through SetScreenTappedDelegate.
	/// </summary>
	private void Awake()
	{
		screentTapErea.gameObject.SetActive(false);
	}

	// -------------------------------------------------------------------
	// Button Event
	// -------------------------------------------------------------------
	public override void OnButtonPressed(EX2D_Button iButton)
	{
		// Dispatch relies on the exact GameObject names; any other name does nothing. The digit in
		// the Skill and Reserve names is a slot index into StatusRings, not a player id.
		switch (iButton.name)
		{
			case "RetireButton":
				OpenRetireDialog();
				break;

			case "SkillButton0":
				OnSkillButton(0);
				break;

			case "SkillButton1":
				OnSkillButton(1);
				break;

			case "SkillButton2":
				OnSkillButton(2);
				break;

			case "SkillButton3":
				OnSkillButton(3);
				break;

			case "ReserveButton0":
				OnReserveButton(0);
				break;

			case "ReserveButton1":
				OnReserveButton(1);
				break;

			case "ReserveButton2":
				OnReserveButton(2);
				break;

			case "ReserveButton3":
				OnReserveButton(3);
				break;

			case "ScreenTapErea":
				// The callback may be cleared by RemoveScreenTappedDelegate, so a late press with
				// no callback is ignored.
				if (onScreenTappedDelegate != null)
				{
					onScreenTappedDelegate();
				}
				break;
		}
	}

	/// <summary>
	/// Fetched in Initialize and passed to every combo number effect, so combo animations need
	/// Initialize first.
	/// </summary>
	private ComboNumbersHelper comboHelper;
	/// <summary>
	/// Keeps the coop ring swap and the default snapshot to the first Initialize call; running the
	/// pair swap a second time would undo it.
	/// </summary>
	private bool initialized = false;
	private System.Action onScreenTappedDelegate;
	[SerializeField]
	private exSprite skillMaxLabel;
	[SerializeField]
	private YourTurn yourTurn;
	[SerializeField]
	private EX2D_Button screentTapErea;

	public EmotionBalloonPositionHelper playerBalloonHelper;
	public EmotionBalloonPositionHelper partnerBalloonHelper;


	/// <summary>
	/// Recreated on every Initialize, which drops any locks held before. CheckControllable treats a
	/// missing locker as locked.
	/// </summary>
	public Locker InputLocker { get; private set; }
	public Boolean IsInputLocked
	{
		get { return InputLocker.IsLocked; }
	}

	/// <summary>
	/// Set when the max label starts sliding in and cleared only at the end of HideSpMaxLabel, so
	/// overlapping requests do not restart the animation.
	/// </summary>
	private bool isShowingSpMaxLabel;
	
	/// <summary>
	/// Set by EnableSlingMode and cleared by DisableSlingMode; UpdateUI refreshes the counter for
	/// it only while the counter is visible.
	/// </summary>
	private Player skillOwner;

	/// <summary>
	/// One-shot override for the reserve buttons: OnReserveButton calls it once and clears it
	/// instead of starting a manual exchange.
	/// </summary>
	public Action<int> onChange;

	/// <summary>
	/// When assigned, OpenRetireDialog uses this dialog in place of the two-step action dialog.
	/// </summary>
	public IContinueRetireDialog RetireDialog
	{
		get;
		set;
	}

	[SerializeField]
	private GameObject changeCharaCaption;

	[SerializeField]
	private StatusRingController[] singleStatusRings;
	[SerializeField]
	private StatusRingController[] multiStatusRings;

	[SerializeField]
	private GameObject singleStatusRingroot;

	[SerializeField]
	private GameObject multiStatusRingroot;

	[SerializeField]
	private SingleSlingUI skillCounter;

	/// <summary>
	/// Reads the snapshot, not the current order, so it always returns the rings first placed in
	/// slots 0 and 1, whatever swaps have happened since.
	/// </summary>
	public StatusRingController[] CurrentNonReserveRings
	{
		get { return new StatusRingController[]{ defaultStatusRings[0],defaultStatusRings[1] }; }
	}

	/// <summary>
	/// Copy of the ring order after the optional coop swap. Its index is the player index, and the
	/// element writes on StatusRings do not change it.
	/// </summary>
	private StatusRingController[] defaultStatusRings;
	/// <summary>
	/// アクティブキャラと入れ替わるキャラのID
	/// </summary>
	public int ActiveChangeID { get; private set; }

	/// <summary>
	/// The setter replaces the whole array for the current mode. Other methods assign single
	/// elements, which changes the serialized array in place.
	/// </summary>
	public StatusRingController[] StatusRings
	{
		get
		{
			if (DataTransferManager.I.CoopMode)
			{
				return multiStatusRings;
			}
			else
			{
				return singleStatusRings;
			}
		}
		set
		{
			if (DataTransferManager.I.CoopMode)
			{
				multiStatusRings = value;
			}
			else
			{
				singleStatusRings = value;
			}
		}
	}

	/// <summary>
	/// 初期化関数
	/// </summary>
	public void Initialize()
	{
		// A fresh locker means controls unlock on re-initialisation unless something locks them
		// again.
		InputLocker = new Locker();

		// Only the ring root for the current mode is shown, which matches the array StatusRings
		// returns.
		multiStatusRingroot.SetActive(DataTransferManager.I.CoopMode);
		singleStatusRingroot.SetActive(!DataTransferManager.I.CoopMode);

		if (!initialized)
		{
			// A coop client that is not the lobby owner swaps the rings in pairs, so [A,B,C,D]
			// becomes [B,A,D,C]. This happens before the snapshot is taken.
			if (DataTransferManager.I.CoopMode && !DataTransferManager.I.LobbyModel.isOwner)
						{
			StatusRingController single ;

				single = multiStatusRings[0];
				multiStatusRings[0] = multiStatusRings[1];
				multiStatusRings[1] = single;

				single = multiStatusRings[2];
				multiStatusRings[2] = multiStatusRings[3];
				multiStatusRings[3] = single;

						}


			// 初期位置の保存
			defaultStatusRings = new StatusRingController[StatusRings.Length];
			// Copied after the swap, so the defaults hold the swapped order.
			StatusRings.CopyTo(defaultStatusRings, 0);

			initialized = true;
		}

		// The remaining-time counter stays hidden until EnableSlingMode shows it.
		skillCounter.gameObject.SetActive(false);
		EnableUpdateSub = true;

		// Binds players to rings before UpdateUI reads ring.Player and the player status.
		InitializeStatusRings();

		UpdateUI();

		comboHelper = GetComponent<ComboNumbersHelper>();
		comboHelper.Initialize();

		GameObject animCollection = null;
		// Without an animation asset map, yourTurn.Init receives null.
		if (Singleton<BattleManager>.I.AnimationAssetMap != null)
		{
			animCollection = Singleton<BattleManager>.I.AnimationAssetMap.GetAsset("YourTurn") as GameObject;
		}
		yourTurn.Init(animCollection);

		Menu_InfoDialog infoDialog = GUIManager.GetMenu<Menu_InfoDialog>(false);
		if (infoDialog != null)
		{
			infoDialog.gameObject.SetActive(false);
		}
		// In coop the partner ring's skill button starts hidden. Outside coop the call returns at
		// once.
		US_PartnerSkillButton(false);
	}

	public void US_PartnerSkillButton(bool skillButonEnable)
	{
		US_PartnerSkillButtonEnable(skillButonEnable);
	}


	/// <summary>
	/// Has an effect only in coop. It picks rings by the name of the skill button's parent.
	/// </summary>
	public void US_PartnerSkillButtonEnable(bool skillButonEnable)
	{
		if (!DataTransferManager.I.CoopMode)
		{
			return;
		}
		foreach (StatusRingController controller in StatusRings)
		{
			// Rings without a skill button are skipped. The braces that follow are only a plain
			// block.
			if (controller.skillButton == null)
				continue;
			{
				if (controller.skillButton.transform.parent.name.Contains("Player_Status_Ring2"))
				{
					controller.skillButton.gameObject.SetActive(skillButonEnable);
					// The flag is set to true whether the button is being shown or hidden.
					// OnSkillButton later copies it onto the player as us_multiSkillButton.
					controller.cancelMultiSkill = true;
					Debug.LogWarning("cancelMultiSkill:" + controller.cancelMultiSkill);
				}
			}
		}
	}



	/// <summary>
	/// 画面タップでデリゲート呼ぶのようの領域を有効にする
	/// </summary>
	/// <param name="onScreenTapped"></param>
	public void SetScreenTappedDelegate(System.Action onScreenTapped)
	{
		// A second call replaces the earlier callback, because only one is stored.
		screentTapErea.gameObject.SetActive(true);
		onScreenTappedDelegate = onScreenTapped;
	}

	/// <summary>
	/// 画面タップでデリゲート呼ぶようの領域を無効にする
	/// </summary>
	public void RemoveScreenTappedDelegate()
	{
		screentTapErea.gameObject.SetActive(false);
		onScreenTappedDelegate = null;
	}

	/// <summary>
	/// Reset status rings list to default
	/// </summary>
	public void ResetStatusRings()
	{
		// Restores four slots from the snapshot, so both arrays need at least four entries. It
		// then rebinds each slot to the player of the same index.
		for (int i = 0; i < 4; ++i)
			StatusRings[i] = defaultStatusRings[i];
		InitializeStatusRings();
		UpdateUI();
	}

	/// <summary>
	/// Change active player
	/// </summary>
	/// <param name="currentActiveId"></param>
	/// <param name="nextActiveId"></param>
	public void SwitchRing(int currentActiveId, int nextActiveId)
	{
		// The same id is used both as a player id and as a slot index. The current ring is looked
		// up only among the two originally front rings; if it is not found there, nothing changes.
		var current = CurrentNonReserveRings.Where(s => s.Player.Id == currentActiveId).FirstOrDefault();

				if (current == null) {
						return;
				}

		// First needs some ring whose player has nextActiveId. For example, with ids 0 and 2 the
		// two ring objects trade slots 0 and 2, and InitializeStatusRings then binds slot i to
		// player i again.
		var next = StatusRings.Where(s => s.Player.Id == nextActiveId).First();
		StatusRings[currentActiveId] = next;
		StatusRings[nextActiveId] = current;
		InitializeStatusRings();
	}

	/// <summary>
	/// Change rings to match the given id
	/// </summary>
	/// <param name="ids">index == ui position, value == player id</param>
	public void SetStatusRings(int[] ids)
	{
		// ids[i] is an index into the snapshot. For example, {1,0,2,3} puts default ring 1 into
		// slot 0. The output of GetStatusRingPlayerIds has this same form.
		for (int i = 0; i < ids.Length; ++i)
			StatusRings[i] = defaultStatusRings[ids[i]];
		InitializeStatusRings();
	}

	/// <summary>
	/// 開く
	/// </summary>
	/// <param name="animationName"></param>
	public override void Open(string animationName = "None")
	{
		base.Open(animationName);
	}

	/// <summary>
	/// update
	/// </summary>
	protected override void OnUpdateSub()
	{
		// Runs every update tick: the coin count-up step first, then input enablement.
		base.OnUpdateSub();

		UpdateText();

		CheckControllable();
	}

	private void CheckControllable()
	{
		if (InputLocker == null)
		{
			ControllerEnabled = false;
		}
		else
		{
			// && binds tighter than ||, so during MANUAL_EXCHANGE_PLAYERS controls stay enabled
			// even when the locker is locked or it is not the user's turn.
			ControllerEnabled = (!InputLocker.IsLocked && Singleton<BattleManager>.I.IsUserTurn || Singleton<BattleManager>.I.State.CurrentStateNo == BATTLE_STATE.MANUAL_EXCHANGE_PLAYERS);
		}

		// The retire button looks greyed out whenever controls are disabled.
		retireButton.SetGrayScale(!ControllerEnabled);
	}

	[SerializeField]
	private EX2D_Button retireButton;

	/// <summary>
	/// Update ui
	/// </summary>
	public void UpdateUI()
	{
		// In the first battle the retire button is hidden, and nothing here shows it again.
		if (DataTransferManager.I.IsFirstBattle)
		{
			retireButton.gameObject.SetActive(false);
		}

		if (skillCounter.gameObject.activeInHierarchy && skillOwner != null)
		{
			skillCounter.SetRemainingTime(skillOwner.Status);
		}

		UpdateStatusRings();
		UpdateText();
	}

	/// <summary>
	/// 「あなたのターン」を表示
	/// </summary>
	public void ShowYourTurn(bool skillOk)
	{
		var bonus = Singleton<BattleManager>.I.BattleData.BonusData;

		// The turn countdown is shown only for limit-turn quests that have bonus data and a
		// positive limit. For example, LimitTurn 10 at turn 3 shows 7. The callback marks the
		// current turn's reward on the destruct gauge.
		bool limitChallenge = bonus != null && Singleton<BattleManager>.I.LimitTurn > 0 && Singleton<BattleManager>.I.BattleData.QuestType == QuestType.LimitTurn;
		if (limitChallenge)
		{
			yourTurn.ShowLimitTurn(Singleton<BattleManager>.I.LimitTurn - Singleton<BattleManager>.I.CurrentTurnNo, () =>
			{
				GUIManager.GetMenu<Menu_DestructGauge>(false).SetActiveTurnReward(Singleton<BattleManager>.I.CurrentTurnNo, true);
			});
		}
		else
		{
			yourTurn.Show(skillOk);
		}
	}

	public void ShowAddTurn()
	{
		// Turns to add come from the current phase during an extra phase, otherwise from the next
		// phase, and stay 0 when neither applies.
		int turn = 0;
		if (Singleton<BattleManager>.I.IsExtraPhase)
		{
			turn = Singleton<BattleManager>.I.CurrentPhaseData.turnLimit;
		}
		else if (Singleton<BattleManager>.I.NextPhaseData != null)
		{
			turn = Singleton<BattleManager>.I.NextPhaseData.turnLimit;
		}

		yourTurn.ShowAddLimitTurn(turn, () =>
		{
			GUIManager.GetMenu<Menu_TurnList>(false).AddLimitTurnAnimation();
			// For example, limit 10, current turn 8 and 5 added turns give 7 turns left on the
			// turn list.
			int limitTurnLeft = Singleton<BattleManager>.I.LimitTurn - Singleton<BattleManager>.I.CurrentTurnNo + turn;
			GUIManager.GetMenu<Menu_TurnList>(false).SetLimitTurnText(limitTurnLeft.ToString());
		});
	}

	/// <summary>
	/// 共通処理まとめ
	/// </summary>
	private void InitializeStatusRings()
	{
		// Binds slots 0 through RESERVER_ID_2nd inclusive, so slot i always gets player i. The
		// ring array must be at least that long.
		for (int i = 0; i < PlayerConstants.RESERVER_ID_2nd + 1; ++i)
		{
			StatusRings[i].InitializeWithPlayer(StageObjectManager.I.GetPlayer(i));
		}
	}

	/// <summary>
	/// ステータスリングの更新。
	/// 要素があればするだけ。
	/// </summary>
	private void UpdateStatusRings()
	{
		for (int i = 0; i < PlayerConstants.RESERVER_ID_2nd + 1; ++i)
		{
			StatusRings[i].UpdateGauge();
			// The notify flag is consumed even when a label is already showing. A second player
			// reaching max during the animation therefore gets no label of its own.
			if (StatusRings[i].Player != null && StatusRings[i].Player.Status.NotifySkillPointMax)
			{
				ShowSpMaxLabel();
				StatusRings[i].Player.Status.NotifySkillPointMax = false;
			}
		}
	}

	public void FlashSkillGauge(Player target)
	{
		// Each ring in the current order receives the same target player.
		foreach (var ring in StatusRings)
		{
			ring.FlashSkillGauge(target);
		}
	}

	public void FlashHPGauge(Player target)
	{
		foreach (var ring in StatusRings)
		{
			ring.FlashHPGauge(target);
		}
	}

	/// <summary>
	/// ステータスリングの更新をアニメーションせずに行う
	/// </summary>
	public void UpdateStatusRingsImmediate()
	{
		foreach (var ring in StatusRings)
		{
			if (ring.Player == null)
				continue;

			// Sets the normalized values directly, with no animation. Rings with no player are
			// skipped.
			ring.gauge.SetHp(ring.Player.Status.NormalizedHP);
			ring.gauge.SetSp(ring.Player.Status.NormalizedSkillPoint);
		}
	}

	public void ShowReserveRecoverEffectLabel(Player player, int hp)
	{
		// 交替による回復をリングに表示する.
		if (hp == 0)
		{
			return;
		}

		// Matches by player reference. The Unity bool test on the component is false when no ring
		// matched.
		var target = StatusRings.Where(x => x.Player == player).FirstOrDefault();
		if (target)
		{
			target.ShowRecoverEffect(hp);
		}
	}

	private void ShowSpMaxLabel()
	{
		if (isShowingSpMaxLabel)
		{
			return;
		}

		isShowingSpMaxLabel = true;

		// Slides the label's x from 1000 to 0 over 0.5 seconds. easeInOutBack can overshoot past 0
		// before settling. On completion the hide sequence starts.
		float fromX = 1000f;
		float toX = 0f;
		Hashtable param = new Hashtable();
		param["from"] = 0f;
		param["to"] = 1f;
		param["time"] = 0.5f;
		param["onupdate"] = new Action<float>(t =>
		{
			skillMaxLabel.transform.localPosition = skillMaxLabel.transform.localPosition.MergeX(Mathf.Lerp(fromX, toX, t));
		});
		param["easetype"] = iTween.EaseType.easeInOutBack;
		param["oncomplete"] = new Action(() =>
		{
			HideSpMaxLabel();
		});

		Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_SkillPointMax);

		// The label is moved off to x=1000 before it is activated, so it does not appear at its
		// last position.
		skillMaxLabel.transform.localPosition = skillMaxLabel.transform.localPosition.MergeX(1000f);
		skillMaxLabel.gameObject.SetActive(true);

		iTween.ValueTo(skillMaxLabel.gameObject, param);
	}

	private void HideSpMaxLabel()
	{
		// After a 1 second delay, over 0.5 seconds the label grows from scale 1 to 2 and fades
		// from alpha 1 to 0. At t=0.5 it is at scale 1.5 and alpha 0.5.
		float toSize = 2f;

		Hashtable param = new Hashtable();
		param["from"] = 0f;
		param["to"] = 1f;
		param["time"] = 0.5f;
		param["delay"] = 1f;
		param["onupdate"] = new Action<float>(t =>
		{
			skillMaxLabel.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * toSize, t);
			skillMaxLabel.color = new Color(1f, 1f, 1f, 1f - t);
			skillMaxLabel.Commit();
		});
		param["easetype"] = iTween.EaseType.easeInOutQuad;
		param["oncomplete"] = new Action(() =>
		{
			// Resets scale, position and colour for the next show, then releases the guard.
			skillMaxLabel.gameObject.SetActive(false);
			skillMaxLabel.transform.localScale = Vector3.one;
			skillMaxLabel.transform.localPosition = skillMaxLabel.transform.localPosition.MergeX(1000f);
			skillMaxLabel.color = Color.white;
			skillMaxLabel.Commit();

			isShowingSpMaxLabel = false;
		});

		iTween.ValueTo(skillMaxLabel.gameObject, param);
	}

	/// <summary>
	/// スキルボタンの呼び出し
	/// </summary>
	/// <param name="id"></param>
	private void OnSkillButton(int id)
	{
		// The flag set by US_PartnerSkillButtonEnable is handed to the player before the skill
		// menu opens.
		if (StatusRings[id].cancelMultiSkill)
		{
			StatusRings[id].Player.us_multiSkillButton = true;
		}
		GUIManager.GetMenu<Menu_SkillSelect>(false).Open();
		GUIManager.GetMenu<Menu_SkillSelect>(false).Initialize(StatusRings[id].Player);
	}

	/// <summary>
	/// 指定したスキルオーナーを除き、スキルの残り時間を表示させる
	/// </summary>
	/// <param name="skillOwner"></param>
	public void EnableSlingMode(Player skillOwner)
	{
		// Stored so that UpdateUI can keep refreshing the counter while this mode is active.
		this.skillOwner = skillOwner;

		foreach (var ring in StatusRings)
		{
			if (ring.Player != skillOwner)
			{
				// アニメーションでスケールが1以下になることがあるのでHide対応
				ring.OrientationHandler.Hide();
			}
			else
			{
				StatusRingController ringController = ring;
				// The counter is parented to the owner's ring and sits 10 local units forward, so
				// it follows that ring.
				skillCounter.transform.parent = ringController.transform;
				skillCounter.transform.localPosition = Vector3.forward * 10f;
				ring.OrientationHandler.Show();
				StatusRingOrientationHandler targetHandler;
				// The owner's ring takes the positions of a reference ring: in landscape the ring
				// with the smallest x, otherwise the ring with the largest y.
				if (OrientationManager.I.CurrentMode == OrientationManager.Orientation.Landscape)
				{
					//横画面時は左が先
					targetHandler = StatusRings.OrderBy(r => r.transform.position.x).FirstOrDefault().OrientationHandler;
				}
				else
				{
					//縦は画面下側が先
					targetHandler = StatusRings.OrderBy(r => r.transform.position.y).LastOrDefault().OrientationHandler;
				}

				ring.OrientationHandler.ScaleChange(targetHandler.landscapePosition, targetHandler.portraitPosition);
			}

			// Borders and skill buttons are hidden on every ring, the owner's ring included.
			if (ring.ringBgBorder != null)
			{
				ring.ringBgBorder.renderer.enabled = false;
			}

			if (ring.skillButton != null)
			{
				ring.skillButton.gameObject.SetActive(false);
			}
		}

		// オーナーオンリーの独楽を起動
		skillCounter.gameObject.SetActive(true);

		// The counter is activated, shown and given the owner's remaining time in that order.
		skillCounter.Show();
		skillCounter.SetRemainingTime(skillOwner.Status);
	}

	/// <summary>
	/// スキルの残り時間表示モードを解除
	/// </summary>
	public void DisableSlingMode()
	{
		this.skillOwner = null;

		foreach (var ring in StatusRings)
		{
			// Every ring is shown and rescaled again, and its border and skill button are
			// restored, whatever state EnableSlingMode left it in.
			ring.OrientationHandler.Show();
			ring.OrientationHandler.ResetScale();
			if (ring.ringBgBorder != null)
			{
				ring.ringBgBorder.renderer.enabled = true;
			}
			if (ring.skillButton != null)
			{
				ring.skillButton.gameObject.SetActive(true);
			}
		}

		// みんなの持ち時間を非表示にする
		skillCounter.Hide();
		// The counter is hidden and then deactivated; Initialize and UpdateUI rely on its active
		// state.
		skillCounter.gameObject.SetActive(false);
	}

	/// <summary>
	/// 予備ボタンの呼び出し
	/// </summary>
	/// <param name="reserveId"></param>
	private void OnReserveButton(int reserveId)
	{
		// Any living friendly player in the countdown-death turn blocks the change completely.
		var playerList = Singleton<BattleManager>.I.GetCharacters(GetCharactersPlayerType.Player, GetCharactersTeamType.Friend, GetCharactersLifeState.Alive);
		foreach (var player in playerList)
		{
			if (player.Status.IsCountDownDeathInvokeTurn == true)
			{
				// 死神による死亡中はキャラチェンジできない.
				return;
			}
		}

		// The override is consumed. Without it, the chosen slot is stored and the battle moves to
		// manual exchange, where CheckControllable keeps input enabled.
		if (onChange != null)
		{
			onChange(reserveId);
			onChange = null;
		}
		else
		{
			ActiveChangeID = reserveId;
			Singleton<BattleManager>.I.ChangeState(BATTLE_STATE.MANUAL_EXCHANGE_PLAYERS);
		}
	}

	/// <summary>
	/// キャラ切り替え可能という表記を有効化・無効化
	/// </summary>
	/// <param name="active"></param>
	public void SetActiveCharaChangeCaption(bool active)
	{
		changeCharaCaption.SetActive(active);
		// The scale is zeroed as well as the object deactivated.
		changeCharaCaption.transform.localScale = (active ? Vector3.one : Vector3.zero);
	}

	public void AttentionCanReservePlayer()
	{
		foreach (var ring in StatusRings)
		{
			// Highlights only rings that have a player who can go to reserve; all other rings are
			// cleared.
			ring.SetActiveAttention(ring.Player != null && ring.Player.CanReserve);
		}
	}

	public void AttentionChangePlayer(int fromId, int toId)
	{
		foreach (var ring in StatusRings)
		{
			if (ring.Player == null)
				continue;

			// Only the two rings involved in the change stay highlighted.
			ring.SetActiveAttention(ring.Player.Id == fromId || ring.Player.Id == toId);
		}
	}

	/// <summary>
	/// 現在のステータスリングの並び順に対応したプレイヤーのインデックスを取得する
	/// </summary>
	/// <returns></returns>
	public int[] GetStatusRingPlayerIds()
	{
		// Maps the current slot order back to snapshot indices and skips empty slots. For example,
		// slots [B,A,C,D] with defaults [A,B,C,D] give {1,0,2,3}.
		var defaultRings = defaultStatusRings.ToList();
		List<int> playerIds = new List<int>();
		for (int i = 0; i < 4; i++)
		{
			if (StatusRings[i] == null || StatusRings[i].Player == null)
				continue;

			// idは配列のindex
			var id = defaultRings.FindIndex(r => r.Equals(StatusRings[i]));
			if (id >= 0)
				playerIds.Add(id);
		}

		return playerIds.ToArray();
	}

	public void HideAttentionChangePlayer()
	{
		foreach (var ring in StatusRings)
		{
			ring.SetActiveAttention(false);
		}
	}


	// -------------------------------------------------------------------
	// アイテム表示
	// -------------------------------------------------------------------
	[SerializeField]
	private UnityEngine.GameObject _itemIcon;
	public UnityEngine.GameObject itemIcon
	{
		get { return _itemIcon; }
		set { _itemIcon = value; }
	}

	[SerializeField]
	private UnityEngine.GameObject _coinIcon;
	public UnityEngine.GameObject coinIcon
	{
		get { return _coinIcon; }
		set { _coinIcon = value; }
	}

	[SerializeField]
	private UnityEngine.GameObject _materialIcon;
	public UnityEngine.GameObject materialIcon
	{
		get { return _materialIcon; }
		set { _materialIcon = value; }
	}

	[SerializeField]
	private UnityEngine.TextMesh itemNumText;
	[SerializeField]
	private UnityEngine.TextMesh coinNumText;
	[SerializeField]
	private UnityEngine.TextMesh materialNumText;

	[SerializeField]
	private UnityEngine.Transform materialInfoTrans;

	/// <summary>
	/// These two counts are public, and SetRewarsStatus fills them crosswise: equipment drops go
	/// into itemCount and item drops into materialCount.
	/// </summary>
	public int materialCount = 0;
	public int itemCount = 0;
	/// <summary>
	/// The displayed coin value. It trails MoneyCount and catches up in UpdateText.
	/// </summary>
	private int currentMoneyCount = 0;
	public int MoneyCount
	{
		get;
		set;
	}

	/// <summary>
	/// リタイアダイアログを開く
	/// </summary>
	private void OpenRetireDialog()
	{
		Menu_MonsterList monsterList = GUIManager.GetMenu<Menu_MonsterList>(false);
		// Retiring is refused while the monster list or the phase dialog is not closed.
		if (monsterList != null && monsterList.CurrentState != State.Closed)
		{
			return;
		}

		Menu_PhaseDialog phaseDialog = GUIManager.GetMenu<Menu_PhaseDialog>(false);
		if (phaseDialog != null && phaseDialog.CurrentState != State.Closed)
		{
			return;
		}

		if (RetireDialog != null)
		{
			var battleData = DataTransferManager.I.BattleData;
			RetireDialog.SetBattleInfo(battleData);
			// With a custom dialog, cancel closes the panel and confirm ends the battle.
			RetireDialog.SetDelegates(() => 
			{
				RetireDialog.ClosePanel("None");
			}, 
			ExitBattle);
			RetireDialog.ConfirmText = GameString.GetString(Message.Common_msg.RETIRE_MENU_STR2);
			RetireDialog.OpenPanel("None", true);
			return;
		}

		Menu_ActionDialog dialog = GUIManager.GetMenu<Menu_ActionDialog>(false);
		// Fallback path: confirming this first dialog opens a second confirmation before the
		// battle ends.
		dialog.OnOpenWithAction(
			OpenRetireExeption,
			() => { },
			GameString.GetString(Message.Common_msg.RETIRE_MENU_HEAD),
			GameString.GetString(Message.Common_msg.RETIRE_MENU_STR1)
		);
	}

	/// <summary>
	/// 一応作っとく
	/// </summary>
	private void OpenRetireExeption()
	{
		Menu_ActionDialog dialog = GUIManager.GetMenu<Menu_ActionDialog>(false);
		dialog.OnOpenWithAction(
			() =>
			{
				// Ends the battle, then closes the info dialog.
				ExitBattle();
				
				GUIManager.GetMenu<Menu_InfoDialog>(false).Close();
			},
			() => { },
			GameString.GetString(Message.Common_msg.RETIRE_MENU_HEAD),
			GameString.GetString(Message.Common_msg.RETIRE_MENU_STR2)
		);
	}

	/// <summary>
	/// バトルを終了する
	/// </summary>
	private void ExitBattle()
	{
		// The battle is marked as not cleared before the state moves to BATTLE_END.
		SceneManager.I.m_IsCleared = false;
		Singleton<BattleManager>.I.ChangeState(BATTLE_STATE.BATTLE_END);
	}

	public void OpenAINotificate(System.Action onComplete)
	{
		Menu_ActionDialog dialog = GUIManager.GetMenu<Menu_ActionDialog>(false);

		// If the action dialog is busy, its parameters are saved. The AI notice is shown, and
		// after onComplete the earlier dialog reopens with those parameters.
		if (dialog.CurrentState == State.Opened || dialog.CurrentState == State.Opening)
		{
			// 開いていた場合は前の情報を取得しておいて表示
			Menu_ActionDialog.Param prevParam = dialog.GetCurrentParam();
			dialog.OnOpenWithAction(
				() => {
					onComplete();
					dialog.OnOpenWithParam(prevParam);
				},
				null,
				GameString.GetString(Message.Common_msg.AI_NOTIFICATE_TITLE),
				GameString.GetString(Message.Common_msg.AI_NOTIFICATE_DESCRIPTION)
			);
		}
		else
		{
			dialog.OnOpenWithAction(
				onComplete,
				null,
				GameString.GetString(Message.Common_msg.AI_NOTIFICATE_TITLE),
				GameString.GetString(Message.Common_msg.AI_NOTIFICATE_DESCRIPTION)
			);
		}
	}


	// -------------------------------------------------------------------
	// リタイアリストに記録するため、各ドロップ数を変えていいタイミングでセットしてもらう
	// -------------------------------------------------------------------
	public void SetRewarsStatus(QuestRewardStatus status)
	{
		//ドロップ数を取得していない場合はここで取得
		Singleton<BattleManager>.I.CurrentPhaseData.RestoreDroppedRewardCount(status);

		//ドロップ数の計算
		//coin
		int coinNum = status.DroppedCoinCount;

		//item
		int itemNum = status.DroppedItemCount;

		//carry
		int equipmentNum = status.DroppedEquipmentCount;

		// Adds the totals of every phase before the current one to the current phase's drops. For
		// example, 30 coins now plus phases worth 100 and 50 gives 180. Each earlier phase with an
		// equipment model counts one more equipment drop.
		if (Singleton<BattleManager>.I.CurrentPhaseId > 0)
		{
			// 現在フェーズより前のフェーズはステータスから取得
			for (int i = 0; i < Singleton<BattleManager>.I.CurrentPhaseId; ++i)
			{
				coinNum += Singleton<BattleManager>.I.BattleData.Phases[i].Money;
				itemNum += Singleton<BattleManager>.I.BattleData.Phases[i].Items.Sum(item => item.count);

				if (!string.IsNullOrEmpty(Singleton<BattleManager>.I.BattleData.Phases[i].Equipment.model))
					equipmentNum++;
			}
		}

		// Setting the displayed coin value equal to the target skips the count-up animation for
		// this update.
		currentMoneyCount = coinNum;
		MoneyCount = coinNum;
		itemCount = equipmentNum;
		materialCount = itemNum;

		materialNumText.text = materialCount.ToString();
		itemNumText.text = itemCount.ToString();
		coinNumText.text = currentMoneyCount.ToString();
	}

	/// <summary>
	/// Update text
	/// </summary>
	private void UpdateText()
	{
		materialNumText.text = materialCount.ToString();
		itemNumText.text = itemCount.ToString();

		// Each call moves the displayed coins up by a fifth of the gap, with a minimum of 1. From
		// 0 toward 100 the value goes 20, 36, 48 and so on, ending in steps of 1.
		if (currentMoneyCount < MoneyCount)
		{
			int sa = MoneyCount - currentMoneyCount;
			if (sa > 0)
			{
				int sa_2 = sa / 5;
				if (sa_2 == 0)
				{
					sa_2 = 1;
				}

				currentMoneyCount += sa_2;
			}
			// Clamps the value so the count never passes the target.
			if (MoneyCount < currentMoneyCount)
			{
				currentMoneyCount = MoneyCount;
			}

			coinNumText.text = currentMoneyCount.ToString();
		}
		else if (MoneyCount == 0)
		{
			// A target of zero always shows "0".
			coinNumText.text = "0";
		}
	}

	/// <summary>
	/// エモート発射プレイヤーのIDを返す
	/// </summary>
	/// <returns></returns>
	public int GetEmotePlayerId()
	{
		// Returns the player in slot 0 of the array for the current mode. For a coop non-owner
		// this is the ring that the pair swap moved there.
		if (DataTransferManager.I.CoopMode)
		{
			return multiStatusRings[0].Player.Id;
		}
		else
		{
			return singleStatusRings[0].Player.Id;
		}
	}

	/// <summary>
	/// ドロップアイテム　取得アニメーション 種類別
	/// </summary>
	/// <param name="type"></param>
	public void PlayDropItemCollectedAnim(DropItemEffect.DropItemType type)
	{
		// Picks the icon that will pulse for the collected drop type.
		Transform target = null;
		switch (type)
		{
			case DropItemEffect.DropItemType.Box:
				target = itemIcon.transform;
				break;
			case DropItemEffect.DropItemType.Coin:
				target = coinIcon.transform;
				break;
			case DropItemEffect.DropItemType.Material:
				target = materialIcon.transform;
				break;
		}

		StartCoroutine(IEPlayDropItemCollectedAnim(target));
	}

	/// <summary>
	/// ドロップアイテム　取得アニメーション
	/// </summary>
	/// <param name="target"></param>
	private IEnumerator IEPlayDropItemCollectedAnim(Transform target)
	{
		float time = 0f;
		while (time < 1f)
		{
			// The scale follows half a sine wave, from 1 up to 1.5 and back to 1.
			target.localScale = Vector3.one + Vector3.one * Mathf.Sin(3.14f * time) * 0.5f;

			// time advances by deltaTime/0.2, so the pulse lasts about 0.2 seconds. The scale is
			// then reset to exactly 1.
			time += Time.deltaTime / (25f / 125f);

			yield return null;
		}
		target.transform.localScale = Vector3.one;
	}

	public void HitCountEffect(int from, int to)
	{
		// Counts of 0 or 1 show no combo animation.
		if (to > 1)
		{
			PlayComboCountUpTo(from, to);
		}
	}

	/// <summary>
	/// 連続ヒット数カウントアニメーション
	/// </summary>
	/// <param name="from"></param>
	/// <param name="to"></param>
	private void PlayComboCountUpTo(int from, int to)
	{
		StopComboCountUp();
		// The coroutine is started by name so that StopComboCountUp can stop it by name.
		StartCoroutine("IEPlayComboCountUpTo", new object[] { from, to });
	}

	private IEnumerator IEPlayComboCountUpTo(object[] param)
	{
		int from = (int)param[0];
		int to = (int)param[1];

		// The count-up is spread over about 0.3 seconds. For example, from 0 to 3 gives 0.1
		// seconds between steps.
		float interval = 0.3f / (to - from);

		for (int i = from; i <= to; i++)
		{
			// Zero is skipped without waiting, so from 0 to 3 plays 1, 2 and 3.
			if (i > 0)
			{
				var combo = Singleton<EffectManager>.I.CreateEffect(Singleton<EffectManager>.I.EffectParam.Common_ComboNumbers, Vector3.zero) as ComboNumbers;
				combo.Play(comboHelper, i, 1f, ComboNumbers.ColorTypes.NORMAL);
				yield return new WaitForSeconds(interval);
			}
		}
	}

	/// <summary>
	/// コンボ数表示
	/// </summary>
	/// <param name="from"></param>
	/// <param name="to"></param>
	public void PlayComboLinkCountUpTo(int from, int to)
	{
		// Counting starts from at least 1. Any stepwise count-up still running is stopped, and a
		// single effect counts up over 0.5 seconds.
		from = Mathf.Max(from, 1);

		StopComboCountUp();

		var combo = Singleton<EffectManager>.I.CreateEffect(Singleton<EffectManager>.I.EffectParam.Common_ComboNumbers, Vector3.zero) as ComboNumbers;
		combo.PlayWithCountUp(comboHelper, from, to, 0.5f, ComboNumbers.ColorTypes.NORMAL);
	}

	private void StopComboCountUp()
	{
		// Stops only the coroutine started by name in PlayComboCountUpTo. Effects already created
		// keep playing.
		StopCoroutine("IEPlayComboCountUpTo");
	}

}
