/*
 * Ends the owner's turn automatically if the owner stays in ATTACK_HOLD too long during its own
 * turn. Remaining time is derived from the battle turn timer. The countdown UI is updated in the
 * last ten seconds and stopped outside that window. At zero, the turn is finished once by running
 * a character-state and a finish-turn operation.
 */
using UnityEngine;

public class TimeoutTurnSkip : MonoBehaviour, ITurnMainHandler
{
    const float timeout = 20;

    public float TimeRemaining
    {
        get
        {
            // For example, a TurnTime of 12.5 leaves 7.5 seconds. The value goes negative once
            // TurnTime passes 20.
            return timeout - Singleton<BattleManager>.I.TurnTime;
        }
    }
    
    CharacterBase _owner;
    /// <summary>
    /// The last turn number that was auto-finished. It ensures the timeout fires at most once per
    /// turn even though Update keeps running.
    /// </summary>
    int _turnNumberLastSkipped;
    
    public void OnTurnMain()
    {
    }

    void Awake()
    {
        _owner = GetComponent<CharacterBase>();
    }

    void Update()
    {
        if ((Singleton<BattleManager>.I.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN ||
            Singleton<BattleManager>.I.State.CurrentStateNo == BATTLE_STATE.MANUAL_EXCHANGE_PLAYERS) &&
            Singleton<BattleManager>.I.CurrentCharacter == _owner &&
            _owner.State.Current == Logic_Character_State.STATE.ATTACK_HOLD &&
            !AllSlingSkillManager.I.IsUsing)
        {
            // The countdown shows only from 10 down to 1 second. At 0.5 remaining, for example, a
            // running countdown is stopped instead.
            if (TimeRemaining >= 1f && TimeRemaining <= 10)
            {
                Singleton<CountDownUI>.I.UpdateCountDown(TimeRemaining);
            }
            else if (Singleton<CountDownUI>.I.IsPlaying)
            {
                Singleton<CountDownUI>.I.Stop();
            }

            // Finish turn if timed out
            if (Singleton<BattleManager>.I.TurnNo > _turnNumberLastSkipped
                && Singleton<BattleManager>.I.CurrentCharacter == _owner && TimeRemaining <= 0)
            {
                // The turn number is recorded before the operations run, so later frames of the
                // same turn do not trigger again.
                _turnNumberLastSkipped = Singleton<BattleManager>.I.TurnNo;
                Singleton<CountDownUI>.I.PlayCountFinishAnim();
                _owner.Operator.ExecuteOperations(new Operation[]
                {
                    new CharacterStateOperation(),
                    new FinishTurnOperation(),
                });
            }
        }
        else
        {
            // Once the owner has left ATTACK_HOLD during its turn, any running countdown is
            // stopped.
            if (Singleton<BattleManager>.I.CurrentCharacter == _owner &&
                _owner.State.Current != Logic_Character_State.STATE.ATTACK_HOLD)
            {
                if (Singleton<CountDownUI>.I.IsPlaying)
                {
                    Singleton<CountDownUI>.I.Stop();
                }
            }
        }
    }
}
