/*
 * Ends a battle phase: OnEnter locks input under LOCK_BETWEEN_PHASES, closes the turn list,
 * destruct gauge and info dialog, and picks an outcome once with JudgeState. Update acts on that
 * outcome, usually by starting a coroutine and parking in WAIT so nothing starts again on later
 * frames. The coroutines play sounds and animations and wait for VictoryAnimation or
 * ClearAnimation and the drop-item lock. When another phase follows, they clear enemies and
 * gimmicks. They finish by moving the owner to ENEMY_SETUP, EXTRA_PHASE_SETUP or BATTLE_END. The
 * phase-start state's OnExit releases the input lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Message;

public class State_Battle_PhaseEnd : State_Battle_Base
{
	/// <summary>
	/// Outcome chosen by JudgeState; WAIT is where Update parks once an outcome has been started.
	/// </summary>
	enum SUB_STATE
	{
		WIN_FINALPHASE,
		WIN_CURRENTPHASE,
		LOSE,
		WAIT,
		FINISH,
		FORCE_END,
		EXTRA_PHASE,
	}

	NewBattleCamera battleCamera;
	SUB_STATE m_SubState;
	Menu_FaceInGame menu;

	public override void OnEnter()
	{
		menu = GUIManager.GetMenu<Menu_FaceInGame>();
		battleCamera = Singleton<BattleManager>.I.BattleCamera;

		m_SubState = JudgeState();

		Singleton<InputManager>.I.InputLock.Lock("LOCK_BETWEEN_PHASES");
		
		GUIManager.GetMenu<Menu_TurnList>().Close();
		GUIManager.GetMenu<Menu_TurnList>().ClearListItems();
		GUIManager.GetMenu<Menu_DestructGauge>().Close();
		GUIManager.GetMenu<Menu_InfoDialog>().Close();
	}

	SUB_STATE JudgeState()
	{
		// In the first battle, reaching turn 6 ends the battle outright, ahead of any win or loss
		// check.
		if ( DataTransferManager.I.IsFirstBattle && 6 <= Owner.TurnNo){
			return SUB_STATE.FORCE_END;
		}

		SUB_STATE result;
		var is_cleared = !Owner.victoryOrDefeatCondition.isDefeat;
		if ( is_cleared ) {
			// A cleared phase with an extra phase attached swaps that phase in right here, so the
			// extra phase data is already current when EXTRA_PHASE_SETUP runs.
			if (Owner.CurrentPhaseData.ExtraPhaseData != null) {
				Owner.CurrentPhaseData = Owner.CurrentPhaseData.ExtraPhaseData;
				Singleton<BattleManager>.I.IsExtraPhase = true;
				result = SUB_STATE.EXTRA_PHASE;
			} else {
				result = Owner.IsBattleEnd ? SUB_STATE.WIN_FINALPHASE : SUB_STATE.WIN_CURRENTPHASE;
			}
		} else {
			result = SUB_STATE.LOSE;
		}

		// On a limit-turn bonus quest, running out of turns without a victory overrides any
		// earlier result, extra phase included; LimitTurn 8, CurrentTurnNo 8 and isVictory false
		// give LOSE.
		if (Singleton<BattleManager>.I.BattleData.BonusData != null
			&& Singleton<BattleManager>.I.BattleData.QuestType == QuestType.LimitTurn
			&& Owner.CurrentTurnNo >= Singleton<BattleManager>.I.LimitTurn
			&& !Owner.victoryOrDefeatCondition.isVictory) {
			return SUB_STATE.LOSE;
		}

		return result;
	}

	void Update()
	{
		switch ( m_SubState ) {
		case SUB_STATE.WIN_FINALPHASE:
			PhaseData currentPhase = BattleManager.I.CurrentPhaseData;

			// Bonus limit-turn quests end through the bonus result menu instead; its callback
			// marks the quest cleared and starts the normal battle-end coroutine.
			if (
				currentPhase != null &&
				Singleton<BattleManager>.I.BattleData.BonusData != null &&
				Singleton<BattleManager>.I.BattleData.QuestType == QuestType.LimitTurn ) {

				if (Singleton<BattleManager>.I.BattleData.BonusData.bonusReward != null
					&& Singleton<BattleManager>.I.BattleData.BonusData.bonusReward.turnItems != null
					&& Singleton<BattleManager>.I.BattleData.BonusData.bonusReward.turnItems.Count == 0) {
					// Invalid battle bonus data
					return;
				}

				// Returning without changing m_SubState repeats this check on the next frame until
				// the drop-item lock is released.
				if (Singleton<DropItemManager>.I.DropItemLocker.IsLocked) {
					return;
				}

				menu.Close();

				var menuResultBonusStage = GUIManager.GetMenu<Menu_ResultBonusStage>();
				// The second argument is the remaining turns: LimitTurn 10 and CurrentTurnNo 7
				// give 3.
				menuResultBonusStage.Initialize(
					Singleton<BattleManager>.I.BattleData.BonusData,
					BattleManager.I.LimitTurn - BattleManager.I.CurrentTurnNo,
					BattleManager.I.DestructionParts,
					()=>{
						SceneManager.I.m_IsCleared = true;
						StartCoroutine(IEReadyToBattleEnd());
					}
				);
				menuResultBonusStage.Open();
				m_SubState = SUB_STATE.WAIT;
				break;
			}

			Singleton<SceneManager>.I.m_IsCleared = true;

			// The final quest gets the completion effect before battle end; other quests use the
			// clear animation path.
			if (Singleton<DataTransferManager>.I.QuestInfo.IsFinalQuest) {
				StartCoroutine(IEReadyToBattleEndWithCompletionEffect());
			} else {
				StartCoroutine(IEReadyToBattleEnd());
			}
			m_SubState = SUB_STATE.WAIT;
			break;
		case SUB_STATE.EXTRA_PHASE:
			StartCoroutine(IEReadyToExtraPhase());
			m_SubState = SUB_STATE.WAIT;
			break;
		case SUB_STATE.WIN_CURRENTPHASE:
			StartCoroutine(IEReadyToNextPhase());
			m_SubState = SUB_STATE.WAIT;
			break;
		case SUB_STATE.LOSE:
			// Defeat goes straight to BATTLE_END with m_IsCleared false, without any coroutine or
			// animation wait.
			Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Battle_QuestDefeat);
			Singleton<SceneManager>.I.m_IsCleared = false;
			Owner.ChangeState(BATTLE_STATE.BATTLE_END);
			m_SubState = SUB_STATE.WAIT;
			break;
		case SUB_STATE.FORCE_END:
			Owner.ChangeState(BATTLE_STATE.BATTLE_END);
			m_SubState = SUB_STATE.WAIT;
			break;
		}
	}

	System.Collections.IEnumerator IEReadyToExtraPhase()
	{
		// The limit-turn animation runs first (3.4 seconds on bonus limit-turn quests, nothing
		// otherwise), then one more frame passes before the field is cleared.
		yield return StartCoroutine("AddLimitTurnAnimation");
		yield return null;
		RemoveEnemy();
		RemoveStageGimmicks();
		Owner.ChangeState(BATTLE_STATE.EXTRA_PHASE_SETUP);
	}

	System.Collections.IEnumerator IEReadyToNextPhase()
	{
		yield return StartCoroutine("AddLimitTurnAnimation");

		Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Battle_PhaseVictory);

		yield return new WaitForEndOfFrame();

		if ( Singleton<BattleManager>.I.VictoryAnimation != null ) {
			Singleton<BattleManager>.I.VictoryAnimation.Play();

			// Waits until the victory animation has stopped and the drop-item lock is released, so
			// the field is not cleared while either is active.
			while ( Singleton<BattleManager>.I.VictoryAnimation.IsPlaying() || Singleton<DropItemManager>.I.DropItemLocker.IsLocked ) {
				yield return null;
			}
		}

		yield return new WaitForSeconds( 0.5f );

		menu.Close();

		Singleton<BattleManager>.I.EffectCamera.StartPhaseMove( true, null, 1f );

		RemoveEnemy();
		RemoveStageGimmicks();

		// The phase index moves up only after enemies and gimmicks are gone, and Phases is read at
		// the incremented index.
		Owner.CurrentPhaseId += 1;
		Owner.CurrentPhaseData = Owner.BattleData.Phases[ Owner.CurrentPhaseId ];

		Owner.ChangeState( BATTLE_STATE.ENEMY_SETUP );

		// After the state change, every IPhaseEndHandler component on each character is notified.
		var request_handlers =
			from chara in Owner.StageObjectManager.Characters
			from handler in chara.GetComponents( typeof( IPhaseEndHandler ) ).Cast<IPhaseEndHandler>()
			select handler;

		foreach ( var handler in request_handlers ) {
			handler.OnPhaseEnd();
		}
	}

	System.Collections.IEnumerator IEReadyToBattleEnd()
	{
		Singleton<Sounds>.I.FadeOutBGM(2.0f);

		Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Battle_QuestVictory);

		if ( Singleton<BattleManager>.I.ClearAnimation != null ) {
			Singleton<BattleManager>.I.ClearAnimation.Play();

			// Same wait as the phase path, here on the clear animation and the drop-item lock.
			while ( Singleton<BattleManager>.I.ClearAnimation.IsPlaying() || Singleton<DropItemManager>.I.DropItemLocker.IsLocked ) {
				yield return null;
			}
		}

		yield return new WaitForSeconds(0.5f);

		menu.Close();

		Owner.ChangeState( BATTLE_STATE.BATTLE_END );
	}

	System.Collections.IEnumerator IEReadyToBattleEndWithCompletionEffect()
	{
		Singleton<Sounds>.I.FadeOutBGM(2.0f);

		// Unlike the other paths, this waits on VictoryAnimation without playing it.
		while ( ( Singleton<BattleManager>.I.VictoryAnimation != null && Singleton<BattleManager>.I.VictoryAnimation.IsPlaying() ) || Singleton<DropItemManager>.I.DropItemLocker.IsLocked ) {
			yield return null;
		}

		yield return new WaitForSeconds( 0.5f );

		menu.Close();

		// Cleared by the effect's completion callback; the loop below polls it each frame.
		bool effectPlaying = true;
		var completionEffect = new QuestCompletionEffect(Owner.CurrentPlayer);
		Singleton<UIEventEffectPlayer>.I.ShowEffect(completionEffect, () => {
			effectPlaying = false;
		});

		while (effectPlaying) {
			yield return null;
		}

		Owner.ChangeState( BATTLE_STATE.BATTLE_END );
	}

	void RemoveEnemy()
	{
		// ToArray copies the list first because RemoveStageObject changes it during the loop; the
		// remaining characters then get their speed counters reset.
		foreach( var enemy in Owner.StageObjectManager.NonFriendCharacters.ToArray() ) {
			UnityEngine.Object.Destroy( enemy.gameObject );
			Owner.StageObjectManager.RemoveStageObject( enemy );
		}

		foreach( var friend in Owner.StageObjectManager.Characters ) {
			friend.SpeedCounter.Reset();
		}
	}

	void RemoveStageGimmicks()
	{
		foreach ( var gimmick in Owner.StageObjectManager.Gimmicks.ToArray() ) {
			// Unity's bool test skips gimmicks whose objects are already destroyed.
			if ( gimmick ) {
				UnityEngine.Object.Destroy( gimmick.gameObject );
				Owner.StageObjectManager.RemoveStageObject( gimmick );
			}
		}
	}

	System.Collections.IEnumerator AddLimitTurnAnimation()
	{
		// Only bonus limit-turn quests raise the limit and show the added-turn animation;
		// otherwise the coroutine ends at once.
		if (Singleton<BattleManager>.I.BattleData.BonusData != null && Singleton<BattleManager>.I.BattleData.QuestType == QuestType.LimitTurn) {
			Singleton<BattleManager>.I.UpdateLimitTurn();
			yield return new WaitForSeconds(0.7f);
			GUIManager.GetMenu<Menu_FaceInGame>().ShowAddTurn();
			yield return new WaitForSeconds(2.7f);
			GUIManager.GetMenu<Menu_TurnList>().StopLimitTurnAnimation();
			GUIManager.GetMenu<Menu_TurnList>().Close();
		}
	}
}
