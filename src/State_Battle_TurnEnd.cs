/*
 * Runs the battle's turn-end step. It restores HP to living reserve players, ends the current
 * player's angel power if the attack buff is gone, settles the other player's combo and updates
 * achievement counters. It also starts a coroutine that notifies turn-end handlers, and the owner
 * moves to TURN_SETUP only after that coroutine finishes. When an active turn limit is reached,
 * OnEnter itself also requests PHASE_END.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
public class State_Battle_TurnEnd : State_Battle_Base
{
	public State_Battle_TurnEnd()
	{
	}


	public override void OnEnter()
	{
		Logging.GetLogger("root.battlemanager.turn-end").LogDebug("TurnEnd: {0}", Singleton<BattleManager>.I.TurnNo);
		base.OnEnter();
		int start_healed_hp,ended_healed_hp;
		// Each living reserve player recovers ReserveRecoveryRate percent of HP. The label shows
		// the HP actually gained, taken as the difference of HP before and after the call rather
		// than the requested percentage.
		foreach (Player player in StageObjectUtils.Alive(StageObjectManager.I.ReservePlayers))
		{
			start_healed_hp = player.Status.HP;
			player.Status.PercentRecover(player.Status.ReserveRecoveryRate, false);
			ended_healed_hp = player.Status.HP;
			GUIManager.GetMenu<Menu_FaceInGame>().ShowReserveRecoverEffectLabel(player,ended_healed_hp-start_healed_hp);
		}
		// The move to TURN_SETUP waits until every step of NotifyOfTurnEnd has finished, including
		// the handler coroutines it waits on.
		Coroutine coroutine = base.StartCoroutine(this.NotifyOfTurnEnd());
		this.InvokeAfterCoroutine(coroutine, delegate
		{
			Owner.ChangeState(BATTLE_STATE.TURN_SETUP);
		});
		// If the lower UI is still in start-button mode, the button is finished and the whole
		// lower UI is reset once Finish calls back.
		if (AllSlingUI.I.LowerUI.Mode == AllSlingLowerUIMode.StartButton)
		{
			AllSlingUI.I.LowerUI.StartButton.Finish(delegate
			{
				AllSlingUI.I.LowerUI.ResetUI();
			});
		}
		//ターン終了時に攻撃UPバフを持ってなかったら天使の力発動しているか確認。していたら効果終了させる
		Player current_player = Singleton<BattleManager>.I.CurrentPlayer;
		if(current_player)
		{
			// Zero or fewer remaining turns of the ATTACK buff means the buff has run out.
			int attack_buff_turn = current_player.Buff.GetBuffTurns(BUFF_TYPE.ATTACK);
			if(attack_buff_turn<=0)
			{
				Logic_Player_Status status = current_player.GetComponent<Logic_Player_Status>();
				if(status.powerImpliedState)
				{
					status.powerImpliedState = false;
					Player player=status.GetComponent<Player>();
					player.Effect.EndAngelPower();
				}
			}
		}

		//ターン終了時にそのプレイヤーが攻撃していたら、そのプレイヤー以外のコンボ数が残っていればMissingComboNumをインクリメントし、コンボ数を0に
		if(current_player && current_player.TurnNumberLastAttacked == Singleton<BattleManager>.I.TurnNo)
		{
			// Only the first living non-reserve player other than the current one is considered.
			// Its combo is always cleared, but MissingComboNum grows only when the count was above
			// zero: a count of 3 adds 1, while 0 adds nothing.
			Player other_player = StageObjectUtils.Alive(StageObjectManager.I.NonReservePlayers).Where(player => player != current_player).FirstOrDefault();
			if(other_player)
			{
				if(other_player.ComboCounter.ComboCount>0)
				{
					Singleton<BattleManager>.I.achievementParams.MissingComboNum += 1;
				}
				other_player.ComboCounter.ClearComboCount();
			}
		}

		//maxdefeat更新&currentdefeatの初期化
		Singleton<BattleManager>.I.achievementParams.MaxDefeatNum = Singleton<BattleManager>.I.achievementParams.CurrentDefeatNum;
		Singleton<BattleManager>.I.achievementParams.CurrentDefeatNum = 0;

		//技発動状態でないとき、技発動ができなかった回数(の累積)を加算
		if(!Singleton<BattleManager>.I.achievementParams.ComboLinkSucceeded)
		{
			Singleton<BattleManager>.I.achievementParams.ComboLinkFailureNum += 1;
			Singleton<BattleManager>.I.achievementParams.ComboLinkSucceeded = false;
		}


		//ターン制限が掛かっていてかつターン制限を超えた場合はフェイズ終了状態へ移行
		if(Singleton<BattleManager>.I.LimitType==1 && Singleton<BattleManager>.I.LimitTurn <= Singleton<BattleManager>.I.CurrentTurnNo)
		{
			Owner.ChangeState(BATTLE_STATE.PHASE_END);
		}
	}


    public override void OnExit()
    {
		base.OnExit();
    }

	/// <summary>
	/// Waits for the current character's ITurnChangeHandler coroutines, then calls ITurnEndHandler
	/// on that character, then IGlobalTurnEndHandler on every character of any team or life state
	/// and on every stage gimmick, in that order. It ends at once when there is no current
	/// character, so none of these handlers run.
	/// </summary>
	private IEnumerator NotifyOfTurnEnd()
	{
		if (Owner.CurrentCharacter == null) yield break;
		
		IEnumerable<ITurnChangeHandler> handlers = UnityUtils.Interfaces<ITurnChangeHandler>(Owner.CurrentCharacter);

		// ToArray starts every handler coroutine immediately so they run side by side. With the
		// lazy Select alone, each would start only after the previous one had been waited on.
		var coroutines=handlers.Select(handler => StartCoroutine(handler.OnTurnEnd())).ToArray();
		
		// Waiting on each one in turn completes only when the slowest coroutine is done.
		foreach(Coroutine routine in coroutines){
			yield return routine;
		}
		
		foreach (ITurnEndHandler handler in Owner.CurrentCharacter.GetComponents(typeof(ITurnEndHandler))) {
			handler.OnTurnEnd();
		}
		
		foreach (CharacterBase character in Singleton<BattleManager>.I.GetCharacters(GetCharactersPlayerType.Any, GetCharactersTeamType.Any, GetCharactersLifeState.Any)) {
			foreach (IGlobalTurnEndHandler handler in character.GetComponents(typeof(IGlobalTurnEndHandler))) {
				handler.OnGlobalTurnEnd();
			}
		}
		
		foreach (StageGimmickBase gimmick in StageObjectManager.I.Gimmicks) {
			foreach (IGlobalTurnEndHandler handler in gimmick.GetComponents(typeof(IGlobalTurnEndHandler))) {
				handler.OnGlobalTurnEnd();
			}
		}
	}
}
