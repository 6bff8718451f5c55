/// <summary>
/// States of the battle's own state machine, in the order a battle passes them.
/// </summary>
public enum BATTLE_STATE
{
    SET_UP,
    PARAM_SETUP,
    SET_UP_PLAYER,
    ENEMY_SETUP,
    LOBBY,
    PHASE_START,
    TURN_SETUP,
    TURN_START,
    TURN_MAIN,
    TURN_END,
    PHASE_END,
    EXTRA_PHASE_SETUP,
    MANUAL_EXCHANGE_PLAYERS,
    SUSPEND,
    BATTLE_END
}
