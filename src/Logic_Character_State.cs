using System;
using UnityEngine;

/// <summary>
/// A character's state machine: the states each character kind registers, the current and previous
/// state, and whether the character stands still.
/// </summary>
public abstract class Logic_Character_State : Logic_Character_Base
{
    /// <summary>
    /// WAIT is the default (0): an operation that names no state returns the character to waiting.
    /// </summary>
    public enum STATE
    {
        NONE = -1,
        WAIT,
        ATTACK_HOLD,
        ATTACK,
        ATTACK_MOVE,
        DAMAGE,
        DIE,
        ALL_SLING_SKILL,
        ALL_SLING_SKILL_END,
        BAT_ATTACK,
        BAT_MOVE,
        BAT_SONIC_ATTACK,
        BAT_SP_ATTACK,
        BOMB_COUNT,
        CHARGE,
        COCKATRICE_KICK,
        COCKATRICE_MOVE,
        COCKATRICE_PECK,
        COCKATRICE_PETRIFY_EXECUTE,
        COCKATRICE_PETRIFY_PREPARE,
        COCKATRICE_PETRIFY_WAIT,
        COCKATRICE_TAIL,
        DARK_LIGHT_DEMON_ENERGY_BALL,
        DARK_LIGHT_DEMON_EXHAUSTED,
        DARK_LIGHT_DEMON_LIGHTNING,
        DARK_LIGHT_DEMON_SCATTER,
        DARK_LIGHT_DEMON_STUN_BALL,
        DRAGON_BOMB,
        DRAGON_FIRST_LANDING,
        DRAGON_FLYING_DOWN,
        DRAGON_FLYING_FIRE_BALL,
        DRAGON_FLYING_UP,
        DRAGON_METEOR,
        DRAGON_ROAR,
        DRAGON_SUMMON,
        DRAGON_TAIL_ATTACK,
        DRYARD_FLOWER,
        DRYARD_GUARD,
        DRYARD_MOVE,
        DRYARD_POLLEN,
        DRYARD_RANGE_ATTACK,
        DRYARD_RECALL,
        DRYARD_STRAIGHT_ATTACK,
        EATEN_BY_MONSTER,
        FROG_BUBBLE_ATTACK,
        FROG_JUMP_ATTACK,
        FROG_SLEEP,
        FROG_SLEEP_WAIT,
        SLEEP_WAIT = FROG_SLEEP_WAIT,
        FROG_STICKY_ATTACK,
        FROG_TONGUE_ATTACK,
        FROG_TONGUE_ATTACK_WARNING,
        FROZEN,
        GIANT_BIT_CHARGE,
        GIANT_BIT_MAGIC,
        GOLEM_CHARGE_ATTACK,
        GOLEM_CHARGE_MOVE,
        GOLEM_SMASH_ATTACK,
        GOLEM_SMASH_START,
        GOLEM_SMASH_WAIT,
        IRON_GIANT_BEAM,
        IRON_GIANT_MAGIC,
        IRON_GIANT_SWORD,
        MINI_DRAGON_BREATH_ATTACK,
        MINI_DRAGON_BREATH_START,
        MINI_DRAGON_BREATH_WAIT,
        MINI_DRAGON_CHARGE_ATTACK,
        MINI_DRAGON_CHARGE_MOVE,
        MINI_DRAGON_ROAR,
        MINI_DRAGON_TAIL_ATTACK,
        MINOTAUR_CHARGE_ATTACK,
        MINOTAUR_DARK_ATTACK,
        MINOTAUR_GUARD,
        MINOTAUR_MOVE,
        MINOTAUR_RAGE,
        MOLE_DEFENSE_UP,
        MOLE_DIVE,
        MOLE_DIVE_ATTACK,
        MOLE_GRAVE_ATTACK,
        MOLE_MOVE,
        MOLE_SCRATCH_ATTACK,
        MUSHROOM_EXPLOSION_ATTACK,
        MUSHROOM_JUMP_ATTACK,
        MUSHROOM_SCATTER_ATTACK,
        PETRIFIED,
        PLAYER_ATTACK_BLADE,
        PLAYER_ATTACK_GLOVE,
        PLAYER_ATTACK_HAMMER,
        PLAYER_ATTACK_LANCE,
        PLAYER_ATTACK_ROD,
        PLAYER_CUT_IN,
        QUEEN_SPREAD_POISON,
        QUEEN_SUMMON,
        RESURRECTION,
        SKILL_ATTACK,
        SKILL_WAIT,
        SLING_HOLD,
        SLING_SKILL_END,
        STUN,
        UNDEAD_KNIGHT_ATTACK,
        UNDEAD_KNIGHT_CHARGE,
        UNDEAD_KNIGHT_RESURRECT,
        UNDEAD_REAPER_COUNT_DOWN_CHARGE,
        UNDEAD_REAPER_COUNT_DOWN_DEATH,
        UNDEAD_REAPER_SKILL_BARRIER,
        WOLF_BITE,
        WOLF_BITE_MOVE,
        WOLF_BITE_WAIT,
        WOLF_CHARGE,
        WOLF_HOWL
    }

    protected StateManager<STATE, CharacterBase> m_StateManager;

    /// <summary>The state the character's turn resumes into; NONE resumes the current state.</summary>
    protected STATE ResumeState = STATE.NONE;

    /// <summary>Raised after each change of state; the sender is this logic.</summary>
    public event EventHandler StateChanged;

    public STATE Current { get { return m_StateManager.CurrentStateNo; } }

    /// <summary>The state before the current one (a state entered again keeps it).</summary>
    public STATE Prev { get; private set; }

    public State<CharacterBase> currentState { get { return m_StateManager.GetState(Current); } }

    /// <summary>True while the current state is marked [StationaryState].</summary>
    public virtual bool IsStationary
    {
        get { return currentState != null && currentState.GetType().IsDefined(typeof(StationaryStateAttribute), true); }
    }

    public bool IsSkillState
    {
        get
        {
            switch (Current)
            {
                case STATE.SLING_HOLD:
                case STATE.SLING_SKILL_END:
                case STATE.ALL_SLING_SKILL:
                case STATE.ALL_SLING_SKILL_END:
                case STATE.SKILL_ATTACK:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Moves to the state. A change to the state already current is skipped unless
    /// execute_transition is set, which leaves and enters it again.
    /// </summary>
    public void Change(STATE state, bool execute_transition = false)
    {
        if (!execute_transition && state == Current && currentState != null && currentState.enabled)
        {
            return;
        }
        if (state != Current) Prev = Current;
        m_StateManager.Change(state);
        if (StateChanged != null)
        {
            StateChanged(this, EventArgs.Empty);
        }
    }

    /// <summary>Enters the resume state, else the current state again, as at the start of the character's turn.</summary>
    public void Resume()
    {
        Change(ResumeState == STATE.NONE ? Current : ResumeState, true);
    }
}
