/*
 * Builds the plant's state machine with wait, skill-attack, damage and die states, starting in
 * wait. It also changes the stationary check for a dead plant that still holds an eaten target.
 */
using UnityEngine;

public class Logic_Plant_State : Logic_Character_State
{
	public Plant Owner
	{
		get { return (Plant)base.Owner; }
	}

    public override void Init(CharacterParameter chara)
    {
        m_StateManager = new StateManager<STATE, CharacterBase>();

        m_StateManager.AddState(STATE.WAIT, typeof(State_Character_Wait), Owner);
        m_StateManager.AddState(STATE.SKILL_ATTACK, typeof(State_Plant_SkillAttack), Owner);
        m_StateManager.AddState(STATE.DAMAGE, typeof(CharacterDamageState), Owner);
        m_StateManager.AddState(STATE.DIE, typeof(State_Character_Die), Owner);

        m_StateManager.Change(STATE.WAIT);
    }
    
    public override bool IsStationary
    {
        get
        {
            // A dead plant still holding an eaten target reports itself as not stationary; every
            // other case defers to the base rule.
            if (Current == STATE.DIE)
            {
                if (Owner.Status.EatingTarget != null)
                {
                    return false;
                }
            }

            return base.IsStationary;
        }
    }
}
