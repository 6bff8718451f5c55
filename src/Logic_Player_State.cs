/*
 * Builds the player's state machine and reports when the player counts as stationary. Init creates
 * a new StateManager, registers each player state type under its STATE key together with the
 * owner, sets a rebound bonus on the weapon attack states and then enters WAIT. Registration comes
 * before the Change call, so the WAIT entry is in place when it is entered.
 */
using UnityEngine;

/// <summary>
/// プレイヤーの状態の変設機能
/// </summary>	
public class Logic_Player_State : Logic_Character_State {
	/// <summary>
	/// Adds EATEN_BY_MONSTER to whatever the base class already counts as stationary.
	/// </summary>
	public override bool IsStationary { get { return (base.IsStationary || Current == Logic_Character_State.STATE.EATEN_BY_MONSTER); } }

	public override void Init(CharacterParameter chara)
	{
		//Playerに関係ある状態を追加
		m_StateManager = new StateManager<Logic_Character_State.STATE, CharacterBase>();
		
		// --- 待機状態を追加
		m_StateManager.AddState(Logic_Character_State.STATE.WAIT,					typeof(State_Character_Wait), Owner);
		// Charging an attack uses the rubber-pulling state, and the sling entries cover solo and
		// all-player sling skills and their end steps.
		m_StateManager.AddState(Logic_Character_State.STATE.ATTACK_HOLD,			typeof(AttackRubberPullingState),							Owner);
		m_StateManager.AddState(Logic_Character_State.STATE.SLING_HOLD,				typeof(SoloSlingSkillState),						Owner);
		m_StateManager.AddState(Logic_Character_State.STATE.SLING_SKILL_END,		typeof(SlingSkillEndState),						Owner);
		m_StateManager.AddState(Logic_Character_State.STATE.ALL_SLING_SKILL,		typeof(AllSlingSkillState),					Owner);
		m_StateManager.AddState(Logic_Character_State.STATE.ALL_SLING_SKILL_END,	typeof(AllSlingSkillEndState),				Owner);
		m_StateManager.AddState(Logic_Character_State.STATE.DAMAGE,					typeof(State_Player_Damage),								Owner);
		m_StateManager.AddState(Logic_Character_State.STATE.DIE,					typeof(State_Player_Die),								Owner);
		m_StateManager.AddState(Logic_Character_State.STATE.EATEN_BY_MONSTER,		typeof(State_Character_EatenByMonster),						Owner);
		m_StateManager.AddState(Logic_Character_State.STATE.PETRIFIED,				typeof(State_Character_Petrified),							Owner);
		m_StateManager.AddState(Logic_Character_State.STATE.FROZEN,				    typeof(State_Character_Frozen),						Owner);
		m_StateManager.AddState(Logic_Character_State.STATE.PLAYER_CUT_IN,		typeof(State_Player_CutIn),							Owner);
		m_StateManager.AddState(Logic_Character_State.STATE.STUN,					typeof(State_Character_Stun),								Owner);
		m_StateManager.AddState(Logic_Character_State.STATE.RESURRECTION,		    typeof(State_Character_Resurrection),								Owner);
        // Each weapon type has its own attack state key.
        m_StateManager.AddState(Logic_Character_State.STATE.PLAYER_ATTACK_BLADE,		        typeof(BladeAttackState),										Owner);
        m_StateManager.AddState(Logic_Character_State.STATE.PLAYER_ATTACK_GLOVE,		        typeof(GloveAttackState),										Owner);
        m_StateManager.AddState(Logic_Character_State.STATE.PLAYER_ATTACK_HAMMER,		        typeof(HammerAttackState),										Owner);
        m_StateManager.AddState(Logic_Character_State.STATE.PLAYER_ATTACK_LANCE,		        typeof(LanceAttackState),										Owner);
        m_StateManager.AddState(Logic_Character_State.STATE.PLAYER_ATTACK_ROD,		        typeof(RodAttackState),										Owner);
          
        // Every WeaponAttackState component on this object gets an ally rebound bonus of 2 before
        // the machine enters WAIT.
        foreach (var attack_state in GetComponents<WeaponAttackState>())
        {
            attack_state.AllyReboundBonus = 2;
		}
		m_StateManager.Change(Logic_Character_State.STATE.WAIT);
	}
}
