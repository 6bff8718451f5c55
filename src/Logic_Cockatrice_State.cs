/*
 * Builds the cockatrice's state machine. Init replaces the manager with a new one and registers
 * ten states, each bound to the owner. They are the shared wait, damage and die keys plus the
 * cockatrice's move, attack and petrify keys. It then enters WAIT.
 */
using UnityEngine;

public class Logic_Cockatrice_State : Logic_Character_State
{
    public override void Init(CharacterParameter parameter)
    {
        m_StateManager = new StateManager<Logic_Character_State.STATE, CharacterBase>();
        
        m_StateManager.AddState(Logic_Character_State.STATE.WAIT, typeof(CockatriceWaitState), Owner);
        m_StateManager.AddState(Logic_Character_State.STATE.DAMAGE, typeof(CockatriceDamageState), Owner);
        m_StateManager.AddState(Logic_Character_State.STATE.DIE, typeof(CockatriceDieState), Owner);

        m_StateManager.AddState(Logic_Character_State.STATE.COCKATRICE_MOVE, typeof(CockatriceMoveState), Owner);
        m_StateManager.AddState(Logic_Character_State.STATE.COCKATRICE_PECK, typeof(CockatricePeckState), Owner);
        m_StateManager.AddState(Logic_Character_State.STATE.COCKATRICE_KICK, typeof(CockatriceKickState), Owner);
        m_StateManager.AddState(Logic_Character_State.STATE.COCKATRICE_TAIL, typeof(CockatriceTailState), Owner);
        m_StateManager.AddState(Logic_Character_State.STATE.COCKATRICE_PETRIFY_PREPARE, typeof(CockatricePetrifyPrepareState), Owner);
        m_StateManager.AddState(Logic_Character_State.STATE.COCKATRICE_PETRIFY_WAIT, typeof(CockatricePetrifyWaitState), Owner);
        m_StateManager.AddState(Logic_Character_State.STATE.COCKATRICE_PETRIFY_EXECUTE, typeof(CockatricePetrifyExecuteState), Owner);

        // Changing state comes last because WAIT must be registered before it can be entered.
        m_StateManager.Change(Logic_Character_State.STATE.WAIT);
    }
}
