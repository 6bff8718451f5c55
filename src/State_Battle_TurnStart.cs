/*
 * Battle state run at the start of each turn. It logs the turn, resets per-turn achievement
 * values, and starts a coroutine that notifies turn-start handlers; the move to TURN_MAIN is tied
 * to that coroutine ending. The coroutine starts every ITurnChangeHandler coroutine of the current
 * character together and waits for all of them. It then calls that character's ITurnStartHandler
 * components, then the IGlobalTurnStartHandler components of every character. OnEnter also shows
 * turn prompts and, on user turns, raises the turn counters.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class State_Battle_TurnStart : State_Battle_Base
{
	public override void OnEnter()
	{
		Logging.GetLogger("root.battlemanager.turn-start").LogDebug("TurnStart: {0}", Singleton<BattleManager>.I.TurnNo);
		base.OnEnter();
		Singleton<BattleManager>.I.achievementParams.CurrentDefeatNum = 0;
		Singleton<BattleManager>.I.achievementParams.ComboLinkSucceeded = false;

		// Start Notifications
		Coroutine waitFor = StartCoroutine(NotifyOfTurnStart());

		// Transition to Main when all turn start notifications are complete
		this.InvokeAfterCoroutine(waitFor, () => Owner.ChangeState(BATTLE_STATE.TURN_MAIN));

		// Turn start notification
		// NOTE: 行動不能にならないのであれば表示する
		if (!Singleton<BattleManager>.I.CurrentCharacter.Status.IsEatenByMonster && !Singleton<BattleManager>.I.CurrentCharacter.Status.IsPetrified && !Singleton<BattleManager>.I.CurrentCharacter.Status.IsFrozen)
		{
			// Shown only when the character is not eaten, petrified or frozen. Coop shows the
			// prompt to the client that controls the active player and closes the info dialog;
			// solo uses IsUserTurn.
			if (Singleton<DataTransferManager>.I.CoopMode)
			{
				if (Singleton<CoopManager>.I.IsControllablePlayer(Singleton<BattleManager>.I.ActivePlayerId))
				{
					GUIManager.GetMenu<Menu_FaceInGame>().ShowYourTurn(Singleton<BattleManager>.I.CurrentPlayer.Status.IsAvailableSlingSkill());
					GUIManager.GetMenu<Menu_InfoDialog>(false).Close();
				}
			}
			else
			{
				if (Singleton<BattleManager>.I.IsUserTurn)
				{
					GUIManager.GetMenu<Menu_FaceInGame>().ShowYourTurn(Singleton<BattleManager>.I.CurrentPlayer.Status.IsAvailableSlingSkill());
				}
			}
		}

		// In coop, a user turn whose active player this client cannot control opens the emote
		// selector, but only while its OpenCount is 0.
		if (Singleton<DataTransferManager>.I.CoopMode && !Singleton<CoopManager>.I.IsControllablePlayer(Singleton<BattleManager>.I.ActivePlayerId))
		{
			if (Singleton<BattleManager>.I.IsUserTurn && GUIManager.GetMenu<Menu_EmoteSelect>().OpenCount == 0)
			{
				GUIManager.GetMenu<Menu_EmoteSelect>().Show();
			}
		}

		Owner.UpdateLimitTurn();

		// Increase Turn Counter
		if (Singleton<BattleManager>.I.IsUserTurn)
		{
			// Both counters rise only on user turns, after the prompts above have read the turn
			// state.
			Singleton<BattleManager>.I.achievementParams.TurnNumber++;
			Singleton<BattleManager>.I.CurrentTurnNo++;
		}
	}

	// Call OnTurnStart on all reigstered callbacks
	IEnumerator NotifyOfTurnStart()
	{
		var handlers = Owner.CurrentCharacter.Interfaces<ITurnChangeHandler>();
		// Every handler coroutine is started before any is awaited, so they run concurrently; the
		// loop finishes when the slowest one does.
		Coroutine[] coroutines = handlers.Select(handler => StartCoroutine(handler.OnTurnStart())).ToArray();

		foreach (var c in coroutines)
		{
			yield return c;
		}

		if (Owner.CurrentCharacter != null)
		{
			var startHandlers = Owner.CurrentCharacter.GetComponents(typeof(ITurnStartHandler));

			foreach (ITurnStartHandler handler in startHandlers)
			{
				handler.OnTurnStart();
			}
		}

		// Global handlers run on every character, whatever its player, team or life state.
		var allCharacters = Singleton<BattleManager>.I.GetCharacters(GetCharactersPlayerType.Any, GetCharactersTeamType.Any, GetCharactersLifeState.Any);

		foreach (var character in allCharacters)
		{
			var globalTurnStartHandlers = character.GetComponents(typeof(IGlobalTurnStartHandler));

			foreach (IGlobalTurnStartHandler handler in globalTurnStartHandlers)
			{
				handler.OnGlobalTurnStart();
			}
		}
	}
}
