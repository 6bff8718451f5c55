/*
 * Runs the pause between two battle turns as a small state machine that Update advances once per
 * frame. It waits for every non-reserve character to stop moving, forcing them idle after five
 * seconds. It then nudges flagged characters back inside the stage, syncs character status and
 * coop points, and swaps a dead player for a living reserve. Finally it syncs who acts next and
 * whether the phase ends. Each asynchronous step parks the machine in IDLE, and that step's
 * callback picks the next sub-state. The pass ends by moving the camera to the next actor and
 * switching the battle to TURN_START, or to PHASE_END when the judge says so.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class State_Battle_TurnSetup : State_Battle_Base
{
	/// <summary>
	/// Steps are listed roughly in the order Update walks them. IDLE and PLAYING_RESCUE_EFFECT do
	/// no work in Update; they only wait for a callback to set the next step.
	/// </summary>
	private enum SUB_STATE
	{
		IDLE = 0,
		WAIT_FOR_ALL_CHARACTERS_TO_STOP = 1,
		FIX_CHARACTER_POSITION = 2,
		SYNC_ALL_CHARACTERS = 3,
		CHANGE_DEAD_CHARACTER = 4,
		START_RESCUE_EFFECT = 5,
		PLAYING_RESCUE_EFFECT = 6,
		SYNC_TURN_INFO = 7,
		JUDGE = 8,
		DOLLY_CAMERA_TO_NEXT_CHARACTER = 9,
		FINISH = 10,
	}

	private static Logger _logger = Logging.GetLogger("root.battlemanager.turn-setup");

	private State_Battle_TurnSetup.SUB_STATE m_SubState;

	/// <summary>
	/// Set by JudgeNextState on the side that computes the turn, and overwritten from the received
	/// packet in SyncTurnInfo, so every side reads the same value in the JUDGE step.
	/// </summary>
	private JUDGE m_NextTurnEvent;

	/// <summary>
	/// Seconds spent in WAIT_FOR_ALL_CHARACTERS_TO_STOP. It is reset to zero whenever that step is
	/// left, but SetWaitTime can preload it.
	/// </summary>
	private float _waitingTime;

	/// <summary>
	/// While true, the five-second forced reset is skipped, so the wait lasts until every character
	/// is stationary.
	/// </summary>
	public bool m_DragonFirstLandingState;

	public JUDGE NextTurnEvent
	{
		get { return m_NextTurnEvent; }
	}

	public override void OnEnter()
	{
		_logger.LogDebug("TurnSetup: {0}", Singleton<BattleManager>.I.TurnNo);
		if (Owner.CurrentPlayer) {
			GUIManager.GetMenu<Menu_FaceInGame>().UpdateUI();
			Owner.CurrentPlayer.UI.SetAttackBaseEffect(false);
		}
		// Cancels camera and wait coroutines left over from an earlier pass before the machine
		// restarts at the wait step.
		StopAllCoroutines();
		m_SubState = SUB_STATE.WAIT_FOR_ALL_CHARACTERS_TO_STOP;
	}

	public override void OnExit()
	{
		// Releases any lock this state holds on the face-in-game menu's input locker, keyed by
		// this instance.
		GUIManager.GetMenu<Menu_FaceInGame>().InputLocker.Unlock(this);
		GUIManager.GetMenu<Menu_FaceInGame>().UpdateUI();
	}

	/// <summary>
	/// A value of 5 or more makes the next wait-step frame force-reset still-moving characters,
	/// unless the dragon landing flag is set.
	/// </summary>
	public void SetWaitTime(float waitTime)
	{
		_waitingTime = waitTime;
	}

	private void Update()
	{
		switch (m_SubState) {
		case SUB_STATE.WAIT_FOR_ALL_CHARACTERS_TO_STOP:
			if (StageObjectManager.I.NonReserveCharacters.All((CharacterBase c) => { return c.State.IsStationary;})) {
				m_SubState = SUB_STATE.FIX_CHARACTER_POSITION;
				_waitingTime = 0.0f;
			} else if (_waitingTime >= 5.0f && !m_DragonFirstLandingState) {
				_logger.LogDebug("RESET states and mechanims of all characters!");
				foreach (var c in StageObjectManager.I.NonReserveCharacters) {
					c.CacheAnimator.Play(AnimatorHashes.GetHash("Idle"));
					c.State.Change(Logic_Character_State.STATE.WAIT, true);
				}
				m_SubState = SUB_STATE.FIX_CHARACTER_POSITION;
				_waitingTime = 0.0f;
			} else {
				float oldTime = _waitingTime;
				_waitingTime += Time.deltaTime;
				// Throttles the log to once per whole second crossed. For example, a frame taking
				// the timer from 1.98 to 2.01 logs once, rather than on every frame.
				if (Mathf.FloorToInt(_waitingTime / 1.0f) > Mathf.FloorToInt(oldTime / 1.0f)) {
					var busy_chars = StageObjectManager.I.NonReserveCharacters.Where((CharacterBase c) => { return !c.State.IsStationary;}).ToArray();
					_logger.LogDebug("Waiting all characters ({0}) to stop in {1} seconds...", string.Join(", ", busy_chars.Select((CharacterBase c) => { return c.ToString();}).ToArray()), _waitingTime);
				}
			}
			break;
		case SUB_STATE.FIX_CHARACTER_POSITION:
			// Only living characters flagged IsResetStagePosition are clamped.
			var entereventchara = StageObjectUtils.Alive(StageObjectManager.I.Characters).Where(x => x.IsResetStagePosition);
			foreach (var chara in entereventchara) {
				var position = chara.CacheTrans.position;
				var clamp = Singleton<Stage>.I.ClampPosition(position, chara.Radius);
				// When clamping moved the character, it is placed 0.1 units beyond the clamped
				// point along the correction. For example, x=10.0 clamped to 9.5 gives dif
				// (-0.5,0,0), and the final x is 9.4.
				if (clamp != position) {
					float distance = 0.1f;
					var dif = clamp - position;
					chara.CacheTrans.position = clamp + dif.normalized * distance;
				}
			}
			m_SubState = SUB_STATE.SYNC_ALL_CHARACTERS;
			break;
		case SUB_STATE.SYNC_ALL_CHARACTERS:
			// IDLE is set before the sync starts, so later frames do not start a second sync; the
			// completion callback moves on.
			m_SubState = SUB_STATE.IDLE;
			SyncAllCharacters(() => {
				m_SubState = SUB_STATE.CHANGE_DEAD_CHARACTER;
			});
			break;
		case SUB_STATE.CHANGE_DEAD_CHARACTER:
			// ExchangeDeadPlayerForAlivePlayer sets the next sub-state itself once the swap or its
			// failure is settled.
			if (Owner.CurrentDiePlayerList.Any()) {
				_logger.LogDebug("Dead player(s) ({0}) detected.", string.Join(", ", Owner.CurrentDiePlayerList.Select((CharacterBase c) => { return c.ToString();}).ToArray()));
				m_SubState = SUB_STATE.IDLE;
				ExchangeDeadPlayerForAlivePlayer();
			} else {
				m_SubState = SUB_STATE.SYNC_TURN_INFO;
			}
			break;
		case SUB_STATE.START_RESCUE_EFFECT:
			// Locks input, hides the face UI and points the chase camera at the new player. The
			// effect's completion callback undoes the first two and moves to SYNC_TURN_INFO.
			InputLock(true);
			SetActiveUI(false);
			Owner.BattleCamera.ComponentCache.GetComponent<ChaseCameraController>().ChasingTarget
				= Owner.CurrentPlayer.transform;
			var ev = new RescueAppearanceEffect(Owner.CurrentPlayer);
			Singleton<UIEventEffectPlayer>.I.ShowEffect(ev, () => {
				InputLock(false);
				SetActiveUI(true);
				m_SubState = SUB_STATE.SYNC_TURN_INFO;
			});
			m_SubState = SUB_STATE.PLAYING_RESCUE_EFFECT;
			break;
		case SUB_STATE.PLAYING_RESCUE_EFFECT:
			break;
		case SUB_STATE.SYNC_TURN_INFO:
			// バトルデータの更新を行う
			Owner.SaveBattleData(null);
			
			m_SubState = SUB_STATE.IDLE;
			// The sync's time difference is handed to TakeNextTurn before the judge step runs.
			SyncTurnInfo((time_diff) => {
				Owner.TakeNextTurn(time_diff);
				m_SubState = SUB_STATE.JUDGE;
			});
			break;
		case SUB_STATE.JUDGE:
			// A value other than these two leaves the machine sitting in JUDGE.
			switch (m_NextTurnEvent) {
			case JUDGE.PHASE_END:
				Owner.ChangeState(BATTLE_STATE.PHASE_END);
				break;
			case JUDGE.CONTINUE:
				m_SubState = SUB_STATE.DOLLY_CAMERA_TO_NEXT_CHARACTER;
				break;
			}
			break;
		case SUB_STATE.DOLLY_CAMERA_TO_NEXT_CHARACTER:
			m_SubState = SUB_STATE.IDLE;
			// With no active character, the camera move is skipped and FINISH runs on the next
			// frame.
			if (Owner.ActiveCharacter == null) {
				m_SubState = SUB_STATE.FINISH;
				return;
			}
			// カメラをカーソル移動
			var nextTarget = Owner.CurrentCharacter;
			// The opponent is taken before nextTarget may be replaced by its eater, so it is the
			// current character's nearest opponent.
			var panTarget = nextTarget.NearestOpponent();
			if (nextTarget.Status.IsEatenByMonster) {
				nextTarget = nextTarget.Status.Eater;
			}
			// Midpoint of every living character except the camera target. With no such
			// characters, the point stays at the origin.
			var positions = StageObjectUtils.Alive(Singleton<BattleManager>.I.GetCharacters())
				.Where((CharacterBase c) => { return c != nextTarget; })
				.Select((CharacterBase c) => { return c.CacheTrans.position; }).ToArray();
			Vector3 targetPoint = Vector3.zero;
			if (positions.Any()) {
				// 中点を計算
				targetPoint = GeometryUtils.GetMiddlePoint(positions);
			}
			// Dollies over 0.375. Afterwards, only a friend that is not eaten and has a distinct
			// opponent gets a 0.25 pan to the midpoint before FINISH.
			var dollying = Owner.BattleCamera.StartChasingFromDolly(nextTarget.CacheTrans, nextTarget.CameraDistance, 0.375f);
			this.InvokeAfterCoroutine(() => {
				if (nextTarget.PlayerType == PLAYER_TYPE.FRIEND
				    && !nextTarget.Status.IsEatenByMonster
				    && panTarget != null && panTarget != nextTarget) {
					this.InvokeAfterCoroutine(() => {
						m_SubState = SUB_STATE.FINISH;
					}, Owner.BattleCamera.Pan(targetPoint, 0.25f));
				} else {
					m_SubState = SUB_STATE.FINISH;
				}
			}, dollying);
			break;
		case SUB_STATE.FINISH:
			m_SubState = SUB_STATE.IDLE;
			// Resumes the acting character's state, if there is one, before handing control to
			// TURN_START.
			if (Owner.CurrentCharacter != null) {
				Owner.CurrentCharacter.State.Resume();
			}
			Owner.ChangeState(BATTLE_STATE.TURN_START);
			break;
		}
	}

	/// <summary>
	/// Exchanges one Coop_Model_Status through a SyncPoint, passing isSender and 60f. The first
	/// delegate builds the packet from the coop points and one status per character that has
	/// Logic_Character_Sync. The second applies a received packet; completionHandler runs when the
	/// exchange is done.
	/// </summary>
	private void SyncAllCharacters(System.Action completionHandler)
	{
		_logger.LogDebug("Synchronizing all characters...");
		if (Singleton<CoopManager>.I.IsCoop) {
			// The connecting indicator shown here is hidden in SyncTurnInfo's completion.
			Singleton<GUIManager>.I.DispConnecting();
		}
		bool isSender = (Singleton<CoopManager>.I.CurrentNetworkMode == COOP_NETWORK_MODE.SENDER);
		SyncPoint<Coop_Model_Status> sync = new SyncPoint<Coop_Model_Status>();
		sync.Start(() => {
			Coop_Model_Status sendStatus = new Coop_Model_Status();
			sendStatus.host_coop_points = AllSlingSkillManager.I.HostCoopPoints;
			sendStatus.guest_coop_points = AllSlingSkillManager.I.GuestCoopPoints;
			foreach (var c in UnityUtils.GameObjects(StageObjectManager.I.Characters).Components<Logic_Character_Sync>()) {
				sendStatus.status_list.Add(c.CreateSyncStatus());
			}
			return sendStatus;
		}, (packet) => {
			// Coop_CoopPointを同期
			AllSlingSkillManager.I.HostCoopPoints = packet.host_coop_points;
			AllSlingSkillManager.I.GuestCoopPoints = packet.guest_coop_points;
			AllSlingSkillManager.I.RefreshCoopPointBars();
			
			foreach (var status in packet.status_list) {
				// stateは各キャラのState.Changeで通知がなされているため、
				// キャラステータスの同期処理内では行わない。
				// したがって、receiver側で受信状態中に同期を行った場合、
				// state待ちはされずにそのまま同期が行われてしまう。
				var character = StageObjectManager.I.GetCharacter(status.id);
				// Ids unknown on this side are logged and skipped, so one missing character does
				// not stop the rest from syncing.
				if (character == null) {
					_logger.LogError("Character sync failed. The receiver doesn't have the character `{0}'!", status.id);
					continue;
				}
				var characterSync = character.GetComponent<Logic_Character_Sync>();
				if (characterSync) {
					characterSync.SyncStatus(status);
				}
			}
		}, completionHandler, isSender, 60f);
	}

	/// <summary>
	/// Handles only the first entry of CurrentDiePlayerList. It waits until that player's
	/// GameObject is inactive before choosing a replacement.
	/// </summary>
	private void ExchangeDeadPlayerForAlivePlayer()
	{
		_logger.LogDebug("Exchanging the dead player for an alive player...");
		int fromId = Owner.CurrentDiePlayerList[0].Id;
		var dead_player = Owner.StageObjectManager.GetPlayer(fromId);
		_logger.LogDebug("Waiting the dead player to end dying motion...");
		var wait = UnityUtils.WaitUntil(this, () => { return !dead_player.gameObject.activeInHierarchy; });
		UnityUtils.InvokeAfterCoroutine(this, wait, () => {
			// With no living reserve, the first dead entry is dropped and the turn carries on
			// without a swap.
			if (!Owner.StageObjectManager.ReservePlayers.Alive().Any()) {
				_logger.LogDebug("Exchanging players failed. No reserve players are exchangeable.");
				if (Owner.CurrentDiePlayerList.Count >= 1) {
					Owner.CurrentDiePlayerList.RemoveAt(0);
				}
				m_SubState = SUB_STATE.SYNC_TURN_INFO;
				return;
			}
			int toId;
			// In coop the replacement comes from ChangeUtil; otherwise it is the first living
			// reserve.
			if (Singleton<DataTransferManager>.I.CoopMode) {
				toId = Owner.ChangeUtil.GetReservePlayerIdForCoop(fromId);
			} else {
				toId = Owner.StageObjectManager.ReservePlayers.Alive().FirstOrDefault().Id;
			}
			// If the chosen replacement is already dead, its entry is dropped. In coop with more
			// dead players left, the method recurses on the next entry; otherwise it goes to
			// SYNC_TURN_INFO.
			if (Owner.StageObjectManager.GetPlayer(toId).IsDead) {
				_logger.LogDebug("The player `{0}' that the dead player exchanging for is already dead!", Owner.StageObjectManager.GetPlayer(toId));
				Owner.CurrentDiePlayerList.RemoveAt(0);
				if (Singleton<CoopManager>.I.IsCoop && Owner.CurrentDiePlayerList.Count >= 1) {
					ExchangeDeadPlayerForAlivePlayer();
				} else {
					m_SubState = SUB_STATE.SYNC_TURN_INFO;
				}
				return;
			}
			_logger.LogDebug("Start exchanging the dead player `{0}' for the player `{1}'...",
			                              dead_player,
			                              Owner.StageObjectManager.GetPlayer(toId));
			SyncPoint<Coop_Model_ChangePlayer> sync_player = new SyncPoint<Coop_Model_ChangePlayer>();
			// The received packet overwrites the local ids, so every side calls Change with the
			// same pair.
			sync_player.Start(() => Owner.ChangeUtil.CreatePacket(fromId, toId), (packet) => {
				fromId = packet.fromPlayerId;
				toId = packet.toPlayerId;
			}, () => {
				Owner.ChangeUtil.Change(fromId, toId);
				var to = Owner.StageObjectManager.GetPlayer(toId);
				// Priority 20 is the first key UpdateGroupOrder sorts on, so it raises the new
				// player's group in the order.
				to.SpeedCounter.Priority = 20;
				_logger.LogDebug("Exchanging the dead player `{0}' for the player `{1}' is successful!",
				                              dead_player,
				                              Owner.StageObjectManager.GetPlayer(toId));
				// int.Parse throws if PartnerId is not numeric. The rescuer's renderers are hidden
				// until the rescue effect plays.
				if (to.Parameter.IsRescuer) {
					Owner.RescuedUserId = int.Parse(Singleton<DataTransferManager>.I.QuestInfo.PartnerId);
					m_SubState = SUB_STATE.START_RESCUE_EFFECT;
					foreach(Renderer r in Owner.CurrentCharacter.GetComponentsInChildren<Renderer>()) {
						r.enabled = false;
					}
				} else
					m_SubState = SUB_STATE.SYNC_TURN_INFO;
			}, Singleton<CoopManager>.I.IsHost(), 60f);
		});
	}

	private void SyncTurnInfo(Action<float> completionHandler)
	{
		_logger.LogDebug("Synchronizing the turn info...");
		Coop_Model_BattleChange.Status[] speedStatuses = null;
		// Only a solo game or the lobby owner computes the judge, speeds and next actor before
		// sending.
		if (!Singleton<CoopManager>.I.IsCoop || Singleton<DataTransferManager>.I.LobbyModel.isOwner) {
			speedStatuses = UpdateCurrentCharacter();
		}
		SyncPoint<Coop_Model_BattleChange> sync = new SyncPoint<Coop_Model_BattleChange>();
		// resume をsendする前に呼ぶ
		Action resume = () => {
			if (!Singleton<DataTransferManager>.I.LobbyModel.isOwner) {
				UpdateCurrentCharacter();
			}
		};
		sync.Start(() => {
			var packet = new Coop_Model_BattleChange(Owner.ActivePlayerId, m_NextTurnEvent);
			packet.turn_no = Owner.TurnNo;
			if (speedStatuses != null) {
				packet.Statuses.AddRange(speedStatuses);
			}
			return packet;
		}, (packet) => {
			// Applies the received active player, judge and speed statuses, then rebuilds the turn
			// order from them.
			Owner.ActivePlayerId = packet.activePlayerId;
			m_NextTurnEvent = (JUDGE)packet.judge;
			foreach (var status in packet.Statuses) {
				var character = StageObjectManager.I.GetCharacter(status.Id);
				if (character == null) {
					_logger.LogError("Character sync failed. The receiver doesn't have the character `{0}'!", status.Id);
					continue;
				}
				var characterSync = character.GetComponent<Logic_Character_Sync>();
				if (characterSync) {
					characterSync.SyncSpeedStatus(status);
				}
			}
			UpdateGroupOrder();
		}, () => {
			// Hands over the sync's time difference, refreshes the network mode and hides the
			// connecting indicator.
			completionHandler.Invoke(sync.TimeDifference);
			Owner.UpdateNetworkMode();
			Singleton<GUIManager>.I.DispConnecting(false);
		}, Singleton<CoopManager>.I.IsHost(), 60f, resume);
	}

	private Coop_Model_BattleChange.Status[] UpdateCurrentCharacter()
	{
		Coop_Model_BattleChange.Status[] retSpeedStatuses = null;
		// On PHASE_END, speeds and order are left untouched and null is returned.
		m_NextTurnEvent = JudgeNextState();
		if (NextTurnEvent != JUDGE.PHASE_END) {
			// ステータスから各キャラクターのスピードを計算
			retSpeedStatuses = UpdateSpeedOfCharacters();
			// ソートを行い次キャラクターがどの位置にいるのか更新
			UpdateGroupOrder();
			// 次のキャラクターへ
			var next_char = Lead(Singleton<BattleManager>.I.Groups.First()).Owner;
			Owner.ActivePlayerId = next_char.Id;
			Singleton<BattleManager>.I.CurrentCharacter.SpeedCounter.Reset();
		}
		return retSpeedStatuses;
	}

	private JUDGE JudgeNextState()
	{
		// Checks run in order, and the first match wins. For example, a first battle at TurnNo 6
		// ends the phase before victory is even checked. The alive lists are only logged.
		if (Singleton<DataTransferManager>.I.IsFirstBattle && 6 <= Owner.TurnNo) {
			return JUDGE.PHASE_END;
		}
		var enemies = StageObjectUtils.Alive(StageObjectManager.I.Characters.Enemies());
		_logger.LogDebug(
			"Alive enemies: {0}",
			string.Join(", ", enemies.Select((CharacterBase c) => {return c.ToString();}).ToArray())
		);
		if (Owner.victoryOrDefeatCondition.isVictory) {
			return JUDGE.PHASE_END;
		}
		var players = StageObjectUtils.Alive(StageObjectManager.I.Players);
		_logger.LogDebug(
			"Alive players: {0}",
			string.Join(", ", players.Select((Player c) => {return c.ToString();}).ToArray())
		);
		if (Owner.victoryOrDefeatCondition.isDefeat) {
			return JUDGE.PHASE_END;
		}
		if (Singleton<BattleManager>.I.BattleData.BonusData != null
		    && Singleton<BattleManager>.I.BattleData.QuestType == QuestType.LimitTurn
		    && Owner.CurrentTurnNo >= Singleton<BattleManager>.I.LimitTurn) {
			return JUDGE.PHASE_END;
		}
		return JUDGE.CONTINUE;
	}

	private void UpdateGroupOrder()
	{
		// キャラクターの行動順序のグループを再セットする
		var characters = StageObjectUtils.Alive(StageObjectManager.I.NonReserveCharacters);

		//グループ分けしてるからスピードが同じでもグループが違う場合は順番に行動する
		SpeedCounter.Group[] groups = characters.Select(c => c.SpeedCounter.GetGroup()).Distinct(). // グループ化しておく
			OrderBy(g => Lead(g).Owner.Id).// 最後にIdをソート
			OrderByDescending(g => Lead(g).CurrentSpeed).// スピードが速い順にソートする。
			OrderByDescending(g => Lead(g).Priority).ToArray(); // 優先度が高い順(ソートを保存するために降順に)

		// ソート済みの配列を元の配列にコピーする(拘束しているのでバトル画面のインスタンスを上書きする必要性があるため)
		Owner.Groups.Clear();
		// Groups is cleared and refilled in place rather than replaced.
		Owner.Groups.AddRange(groups);
		foreach (var g in Owner.Groups) {
			_logger.LogDebug("Group `{0}': Priority={1}, CurrentSpeed={2}",
			                              g.GroupId,
			                              g.Members.First().Priority,
			                              g.Members.First().CurrentSpeed);
		}
		
		// After reordering, the turn limit, destruct gauge and turn list are refreshed, and the
		// turn list is opened.
		Owner.UpdateLimitTurn();
		// ゲージの補充を行う
		GUIManager.GetMenu<Menu_DestructGauge>().UpDateRate();
		// ターン表情報を取り直す
		GUIManager.GetMenu<Menu_TurnList>().Refresh();
		// ターン表情報の開く
		GUIManager.GetMenu<Menu_TurnList>().Open(true);
	}

	/// <summary>A group's first living member, which takes the group's turn (a felled summon stays in its group).</summary>
	private static SpeedCounter Lead(SpeedCounter.Group group)
	{
		// First throws when every member is dead. The groups built in UpdateGroupOrder come from
		// living characters, so each has a living member.
		return group.Members.First(m => !m.Owner.IsDead);
	}

	private Coop_Model_BattleChange.Status[] UpdateSpeedOfCharacters()
	{
		// Advances the speed of every living non-reserve character. Statuses are made only for
		// those with Logic_Character_Sync, so the array can be empty.
		var characters = StageObjectUtils.Alive(StageObjectManager.I.NonReserveCharacters);
		var statuses = new List<Coop_Model_BattleChange.Status>();
		foreach (var c in characters) {
			c.SpeedCounter.UpdateSpeed();
			// speed情報同期用のstatusをつくっておく
			var sync = c.GetComponent<Logic_Character_Sync>();
			if (sync) {
				statuses.Add(sync.CreateSpeedSyncStatus());
			}
		}
		return statuses.ToArray();
	}

	private void InputLock(bool locked)
	{
		if (locked) {
			// The lock is keyed by this state, so Unlock releases only its own lock.
			Singleton<InputManager>.I.InputLock.Lock(this);
		} else {
			Singleton<InputManager>.I.InputLock.Unlock(this);
		}
	}

	private void SetActiveUI(bool active)
	{
		// The menu may be absent; then showing or hiding it is skipped.
		var menu = GUIManager.GetMenu<Menu_FaceInGame>(false);
		if (menu) {
			menu.gameObject.SetActive(active);
		}
	}
}
