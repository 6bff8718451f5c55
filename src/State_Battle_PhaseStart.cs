/*
 * Starts a battle phase: OnEnter restores or recomputes the turn counters, wires screen taps, and
 * prepares boss BGM when IsBattleEnd holds. It then applies saved speed counters and drops the
 * save. Update steps through a small state machine: the camera phase move starts, taps are ignored
 * for 0.25 seconds and after that force the move to finish, and the move's callback opens the
 * monster list. After 2 seconds or a tap, the coop phase bonus may run before TURN_SETUP. OnExit
 * removes the tap delegates, closes the monster list and releases the input lock taken by the
 * phase-end state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Message;

public class State_Battle_PhaseStart : State_Battle_Base
{
	float phaseDialogDuration = 2.2f;

	/// <summary>
	/// Progress of the phase intro; OnScreenTapped, timer callbacks and the camera callback move it
	/// forward as well as Update.
	/// </summary>
	enum SUB_STATE
	{
		WAIT,
		EFFECT,
		WAIT_EFFECT,
		WAIT_EFFECT_TOUCH_AVAILABLE,
		FINISH,
		OPEN_MONSTERLIST,
		WAIT_MONSTERLIST,
		REVIE_DIED_PLAYER_FOR_COOP,
	}

	SUB_STATE m_SubState;

	public override void OnEnter()
	{
		// Set turn count
		if ( BattleManager.I.SaveData != null ) {
			// A resumed battle takes its turn counters from the save as they were.
			BattleManager.I.CurrentTurnNo = BattleManager.I.SaveData.CurrentTurnNo;
			BattleManager.I.LimitTurn = BattleManager.I.SaveData.LimitTurn;
			BattleManager.I.LimitType = BattleManager.I.SaveData.LimitType;
		} else {
			if(Singleton<BattleManager>.I.BattleData.BonusData != null) {
				// Unused turns carry over on bonus quests: LimitTurn 10, CurrentTurnNo 4 and a
				// phase turnLimit of 5 give 11. This has to run before CurrentTurnNo is reset
				// below.
				BattleManager.I.LimitTurn = BattleManager.I.LimitTurn - BattleManager.I.CurrentTurnNo + BattleManager.I.CurrentPhaseData.turnLimit;
			}
			BattleManager.I.CurrentTurnNo = 0;
			BattleManager.I.LimitType = BattleManager.I.CurrentPhaseData.turnType;
		}

		Menu_FaceInGame menu = GUIManager.GetMenu<Menu_FaceInGame>();
		if ( menu != null ) {
			menu.UpdateStatusRingsImmediate();
			menu.SetScreenTappedDelegate( OnScreenTapped );
		}

		// Without a tutorial, taps on the phase dialog advance the intro too.
		if ( !TutorialManager.I.TutorialEnabled ) {
			if ( menu != null ) {
				menu.SetScreenTappedDelegate( OnScreenTapped );
			}

			Menu_PhaseDialog phase_menu = GUIManager.GetMenu<Menu_PhaseDialog>();
			if ( phase_menu != null ) {
				phase_menu.SetScreenTappedDelegate( OnScreenTapped );
			}
		}

		m_SubState = SUB_STATE.EFFECT;

		// Boss BGM and the result track are prepared together, and the boss track plays once
		// preparation completes.
		if ( Owner.IsBattleEnd ) {
			var req_bgm = BGMClipPair.GetBGMByBoss( Owner.GetMainMonster() );

			Sounds.I.PrepareBGM( new List<BGMClips>(){req_bgm, BGMClips.BGM_Result_DL},
				delegate {
					Sounds.I.PlayBGM( req_bgm );
			});
		}

		// When enemies may not attack first, each player's speed counter gets a fixed priority.
		if ( !Owner.CurrentPhaseData.AllowEnemyFirstAttack ) {
			foreach ( var player in StageObjectManager.I.Players) {
				player.SpeedCounter.Priority = 18;
			}
		}

		// Countdown-death status is cleared only on a fresh phase or a save taken at turn 0, so a
		// mid-phase resume keeps it.
		if ( BattleManager.I.SaveData == null || BattleManager.I.CurrentTurnNo == 0 ) {
			var charas = BattleManager.I.GetCharacters( GetCharactersPlayerType.Player, GetCharactersTeamType.Friend, GetCharactersLifeState.Alive );
			foreach ( var chara in charas ) {
				Debug.Log("[CDD:g] ClearCountDownDeathStatus at PhaseStart");
				chara.Status.ClearCountDownDeathStatus(); // cleared at phase transition.
			}
		}

		// SyncSavedSpeed reads Owner.SaveData, so it must run before the save is dropped here.
		SyncSavedSpeed();
		Owner.SaveData = null;

		// The destruct gauge gets the bonus rewards and the limit just computed, with the current
		// turn marked.
		if (BattleManager.I.BattleData.BonusData != null) {
			GUIManager.GetMenu<Menu_DestructGauge>().SetRewardData(BattleManager.I.BattleData.BonusData.bonusReward, BattleManager.I.LimitTurn);
			GUIManager.GetMenu<Menu_DestructGauge>().SetActiveTurnReward(BattleManager.I.CurrentTurnNo, false);
		}
	}

	void SyncSavedSpeed()
	{
		if ( Owner.SaveData == null ) {
			return;
		}

		// Each stage object with a speed counter is matched to its saved entry by id; objects
		// without an entry keep their current speed.
		foreach ( var stage_object in StageObjectManager.I.StageObjects ) {
			var speed_counter = UnityUtils.GetComponent<SpeedCounter>( stage_object, false );
			if ( speed_counter != null ) {
				if (Owner.SaveData.SpeedSountStatus != null)
				{
					var status = Owner.SaveData.SpeedSountStatus.Where(c => c.char_id == stage_object.Id).FirstOrDefault();
					if ( status != null ) {

						// The group is emptied first so the counter ends at the saved speed
						// instead of adding to the current value.
						speed_counter.GetGroup().Reset();
						speed_counter.GetGroup().AddSpeed( status.speed );

						speed_counter.Priority = status.priority;
						speed_counter.Immobile = status.immobile;
					}
				}
			}
		}
	}

	void Update()
	{
		switch ( m_SubState ) {
		case SUB_STATE.EFFECT:
			OnStartEffectCamera();
			m_SubState = SUB_STATE.WAIT_EFFECT;
			// For the first 0.25 seconds of the camera move, taps are ignored.
			this.InvokeAfterSeconds( 0.25f, () => m_SubState = SUB_STATE.WAIT_EFFECT_TOUCH_AVAILABLE );
			break;
		case SUB_STATE.WAIT_EFFECT:
			break;
		case SUB_STATE.WAIT_EFFECT_TOUCH_AVAILABLE:
			break;
		case SUB_STATE.OPEN_MONSTERLIST:
			GUIManager.GetMenu<Menu_MonsterList>().Open();

			m_SubState = SUB_STATE.WAIT_MONSTERLIST;
			// The monster list stays up until a tap or 2 seconds; either way leads to the coop
			// bonus in coop, or to FINISH otherwise.
			this.InvokeAfterSeconds
			(
				2,
				() => {
					if ( CoopManager.I.IsCoop ) {
						m_SubState = SUB_STATE.REVIE_DIED_PLAYER_FOR_COOP;
					}
					else {
						m_SubState = SUB_STATE.FINISH;
					}
				}
			);
			break;
		case SUB_STATE.WAIT_MONSTERLIST:
			break;
		case SUB_STATE.REVIE_DIED_PLAYER_FOR_COOP:
			PhaseClearBonusForCoop();
			m_SubState  =  SUB_STATE.FINISH;
			break;
		case SUB_STATE.FINISH:
			Owner.ChangeState( BATTLE_STATE.TURN_SETUP );
			break;
		}
	}

	/// <summary>
	/// 画面がTapされた時の遷移処理
	/// </summary>
	private void OnScreenTapped()
	{
		switch ( m_SubState ) {
		case SUB_STATE.EFFECT:
			break;
		case SUB_STATE.WAIT_EFFECT:
			break;
		case SUB_STATE.WAIT_EFFECT_TOUCH_AVAILABLE:
			// A tap only finishes the camera move early; its completion callback still drives the
			// next step.
			BattleManager.I.EffectCamera.ForceMoveComplete();
			break;
		case SUB_STATE.OPEN_MONSTERLIST:
			break;
		case SUB_STATE.WAIT_MONSTERLIST:
			// Tapping during the monster list skips the rest of its 2-second wait.
			if ( CoopManager.I.IsCoop ) {
				m_SubState = SUB_STATE.REVIE_DIED_PLAYER_FOR_COOP;
			}
			else {
				m_SubState = SUB_STATE.FINISH;
			}
			break;
		case SUB_STATE.REVIE_DIED_PLAYER_FOR_COOP:
			break;
		case SUB_STATE.FINISH:
			break;
		}
	}

	//--------------------------------------------------------------------------
	/// <summary>
	/// CoopModeでフェーズ開始時のボーナス。
	/// 1つでも残りHPが50%未満のプレイヤーが居たら、
	/// 倒れてる&HPが50%以下のプレイヤーをHP50%で復活させる。
	/// 復活の際は、生存しているプレイヤーから見て左側（プレイヤーID==1）から順に復活させる
	/// </summary>
	private void PhaseClearBonusForCoop()
	{
		// ソロモードはボーナスなし
		if ( !CoopManager.I.IsCoop)  return;

		// フェーズ1は対象外
		if ( BattleManager.I.CurrentPhaseId <= 0 )  return;

		// HPが残り50%のプレイヤーが居るか判定
		bool isExist =
			(
				from Player player in StageObjectManager.I.Players.ToArray()
					let hpRatio = ( float )player.Status.HP / ( float )player.Status.MaxHP
					where hpRatio < 0.5f
					select true
			).Any();

		// All players get the bonus only when at least one is below half HP. The float casts keep
		// 60/100 from becoming 0 in integer division.
		if ( !isExist ) {
			return;
		}

		// 生存しているプレイヤーをPlayerのIDが若い順で取得
		List<Player> alivePlayers =
		(
			from StatusRingController ringController
				in GUIManager.GetMenu<Menu_FaceInGame>().CurrentNonReserveRings
				let player = ringController.Player
				select player
		).ToList();	// ToListがないとSortが出来ない。
		// Ascending Id order: comparing Id 2 with Id 1 gives 1, which puts Id 1 first.
		alivePlayers.Sort
		(
			( Player a, Player b ) =>
			{
				return a.Id - b.Id;
			}
		);

		foreach ( Player player in StageObjectManager.I.Players ) {
			// 残りHPが50%になるようにHPを調整
			float hpRatio = ( float )player.Status.HP / ( float )player.Status.MaxHP;
			if ( hpRatio < 0.5f ) {
				// Integer division: MaxHP 301 gives 150 HP.
				player.Status.HP = player.Status.MaxHP / 2;

				// set visual hp ratio to 50%
				player.UI.HpRing.SetHPImmediate(0.5f);
			}

			// おやすみ状態のプレイヤーを 起こす
			if ( player.Status.IsDie ) {
				// Revived players return to WAIT with the Dead animator flag cleared. Only those
				// shown in the non-reserve rings are reactivated with collider and recovery
				// effect; the others are kept inactive.
				player.Status.IsDie = false;
				player.State.Change(Logic_Character_State.STATE.WAIT, true);
				player.CacheAnimator.SetBool(AnimatorHashes.GetHash("Dead"), false); // unset death animation

				if ( alivePlayers.Contains( player ) ) {
					player.gameObject.SetActive( true );
					player.Effect.ContinueRecovery();
					player.UI.SetAttackBaseEffect(false);
					player.CacheCollider.enabled = true;
				}
				else {
					player.gameObject.SetActive( false );
				}
			}
		}

		// おやすみ状態のプレイヤーリストの内容を反映するために、
		Owner.CurrentDiePlayerList.Clear();

		// 生存してる+倒れてたプレイヤーを、Player左右の位置に移動
		var locationParams = Owner.CurrentPhaseData.GetPlayerLocations();
		// The first two players by Id are placed at the phase's player locations.
		for ( var i = 0; i < 2; ++i ) {
			alivePlayers[ i ].CacheTrans.position = locationParams[ i ].Position;
			alivePlayers[ i ].CacheTrans.rotation = UnityEngine.Quaternion.AngleAxis( locationParams[ i ].Rotation, UnityEngine.Vector3.up );
		}

		GUIManager.GetMenu<Menu_FaceInGame>().UpdateUI();

		// The bonus dialog opens one second later with an empty action callback.
		this.InvokeAfterSeconds
			(
				1f,
				() =>
				{
					GUIManager.GetMenu<Menu_ActionDialog>().OnOpenWithAction
					(
						() => { },
						null,
						GameString.GetString( Common_msg.PHASE_CLEAR_BONUS_TITLE ),
						GameString.GetString( Common_msg.PHASE_CLEAR_BONUS_BODY )
					);
				}
			);
	}

	void OnStartEffectCamera()
	{
		// This camera move's completion callback is what moves the state on to OPEN_MONSTERLIST.
		BattleManager.I.EffectCamera.StartPhaseMove( true, OnEffectCameraMoveCompleted, 0f );
		// In the first battle no phase dialog is shown.
		if ( !DataTransferManager.I.IsFirstBattle ) {
			ShowPhaseDialog();
		}
	}

	void OnEffectCameraMoveCompleted()
	{
		m_SubState = SUB_STATE.OPEN_MONSTERLIST;

		GUIManager.GetMenu<Menu_PhaseDialog>().Close();
		GUIManager.GetMenu<Menu_FaceInGame>().Open();

		// In coop the emote menu and the lower UI are also shown once the camera has arrived.
		if ( CoopManager.I.IsCoop ) {
			GUIManager.GetMenu<Menu_EmoteSelect>().Open();
		}

		if ( CoopManager.I.IsCoop ) {
			AllSlingUI.I.LowerUI.gameObject.SetActive( true );
		}
	}

	void ShowPhaseDialog()
	{
		int current_index = BattleManager.I.CurrentPhaseId;

		GUIManager.GetMenu<Menu_PhaseDialog>().Open();
		GUIManager.GetMenu<Menu_PhaseDialog>().SetPhaseIndicator( current_index, Owner.BattleData );
	}

	void StartWipeEffects()
	{
		// Starts the wipe effect on each character that has a WipeEffector among its children.
		foreach ( var chara in Owner.StageObjectManager.Characters ) {
			if ( chara.gameObject.GetComponentInChildren<WipeEffector>() != null ) {
				chara.gameObject.GetComponentInChildren<WipeEffector>().WipeStart( true );
			}
		}
	}

	public override void OnExit()
	{
		// A tutorial step can ask for the characters' ATB to be reset as the phase intro ends.
		if ( Singleton<TutorialManager>.I.TutorialEnabled && TutorialManager.I.CurrentQueue.needResetATB) {
			TutorialManager.I.ResetCharacterATB();
		}		

		Menu_FaceInGame menu_face_ingame = GUIManager.GetMenu<Menu_FaceInGame>();
		if ( menu_face_ingame != null ) {
			menu_face_ingame.RemoveScreenTappedDelegate();
		}

		Menu_PhaseDialog menu_phase_dialog = GUIManager.GetMenu<Menu_PhaseDialog>();
		if ( menu_phase_dialog != null ) {
			menu_phase_dialog.RemoveScreenTappedDelegate();
		}

		GUIManager.GetMenu<Menu_MonsterList>().Close();

		// Releases the lock taken under the same key in the phase-end state's OnEnter.
		Singleton<InputManager>.I.InputLock.Unlock( "LOCK_BETWEEN_PHASES" );
	}
}
