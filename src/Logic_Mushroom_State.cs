/*
 * Builds the mushroom's state machine. It registers wait, the three attacks (jump, scatter and
 * explosion), damage and death, binds each to the owning character, and then starts in WAIT.
 */
using UnityEngine;

public class Logic_Mushroom_State : Logic_Character_State
{
    public override void Init( CharacterParameter charaParam )
    {
        // A fresh manager is created on every Init, so it replaces any earlier one rather than
        // adding to it.
        m_StateManager = new StateManager<Logic_Character_State.STATE, CharacterBase>();

        m_StateManager.AddState( Logic_Character_State.STATE.WAIT, typeof( State_Character_Wait ), Owner );
        m_StateManager.AddState(
            Logic_Character_State.STATE.MUSHROOM_JUMP_ATTACK,
            typeof( MushroomJumpAttackState ),
            Owner );
        m_StateManager.AddState(
            Logic_Character_State.STATE.MUSHROOM_SCATTER_ATTACK,
            typeof( MushroomScatterAttackState ),
            Owner );
        m_StateManager.AddState(
            Logic_Character_State.STATE.MUSHROOM_EXPLOSION_ATTACK,
            typeof( MushroomExplosionAttackState ),
            Owner );
        m_StateManager.AddState( Logic_Character_State.STATE.DAMAGE, typeof( CharacterDamageState ), Owner );
        m_StateManager.AddState( Logic_Character_State.STATE.DIE, typeof( State_Character_Die ), Owner );

        // Change comes only after every state is added, because WAIT must be registered before the
        // machine can enter it.
        m_StateManager.Change( Logic_Character_State.STATE.WAIT );
    }
}
