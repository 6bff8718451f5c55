using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A character's HP and fighting values, and the taking of damage: a hit is worked out by the
/// attacker's CreateDamageOperation (the game's damage formula), then taken here, where the
/// character's handlers are told and it dies at zero HP.
/// </summary>
[RestorableClass]
public class Logic_Character_Status : Logic_Character_Base, ILived, IRestorable, IRestorationHandler
{
    public event EventHandler MaxHPChanged;
    public event EventHandler HPChanged;

    [RestoreField("hp")]
    private int m_HP;

    [RestoreField("is_die")]
    private bool m_IsDie;

    /// <summary>Set while a revive reservation is in force.</summary>
    public bool m_Resurrection;

    public override void Init(CharacterParameter chara)
    {
        m_HP = MaxHP;
        EaterId = -1;
    }

    #region HP

    public int MaxHP
    {
        get { return Mathf.RoundToInt(Owner.Parameter.GetMaxHP() * (1f + Owner.Buff.GetBuffValue(BUFF_TYPE.MAX_HP) / 100f)); }
    }

    public int HP
    {
        get { return m_HP; }
        set
        {
            m_HP = Mathf.Clamp(value, 0, MaxHP);
            ApplyHP();
        }
    }

    public float NormalizedHP { get { return MaxHP > 0 ? (float)HP / MaxHP : 0f; } }

    public bool IsDie
    {
        get { return m_IsDie; }
        set { m_IsDie = value; }
    }

    /// <summary>Tells the HP listeners (the HP ring) of the current HP.</summary>
    public void ApplyHP()
    {
        if (MaxHPChanged != null) MaxHPChanged(this, EventArgs.Empty);
        if (HPChanged != null) HPChanged(this, EventArgs.Empty);
    }

    #endregion

    #region Fighting values

    public virtual bool IsUndead { get { return false; } }

    public int Defense { get { return Owner.Parameter.GetDefense(); } set { Owner.Parameter.Defense = value; } }

    public float AttackMultiplier { get { return 1f + Owner.Buff.GetBuffValue(BUFF_TYPE.ATTACK) / 100f; } }

    public float DefenseMultiplier { get { return 1f + Owner.Buff.GetBuffValue(BUFF_TYPE.DEFENSE) / 100f; } }

    /// <summary>1 for a character without combos; players add their combo rate.</summary>
    public virtual float ComboMultiplier { get { return 1f; } }

    /// <summary>Attack factor of a hit from behind.</summary>
    public float CriticalMultiplier { get { return 1.5f; } }

    /// <summary>Set while a defence buff effect is shown on the character.</summary>
    public bool DefenseUP { get; set; }

    public float CoolTimeCorrection { get; set; }

    public int ActiveSkillEffectLevel { get; set; }

    public int LinkSkillEffectLevel { get; set; }

    #endregion

    #region Bad statuses

    public bool IsStun { get { return StatusOf<StunStatus>(s => s.IsStun); } }

    public bool IsPetrified { get { return StatusOf<PetrifiedStatus>(s => s.IsPetrified); } }

    public bool IsFrozen { get { return StatusOf<FrozenStatus>(s => s.IsFrozen); } }

    public bool IsSkillBarrier { get { return StatusOf<SkillBarrierStatus>(s => s.IsSkillBarrier); } }

    public bool IsCountDownDeathInvokeTurn { get { return StatusOf<CountDownDeathStatus>(s => s.IsCountDownDeathInvokeTurn); } }

    public void ClearCountDownDeathStatus()
    {
        var status = Owner.ComponentCache.GetComponent<CountDownDeathStatus>(false);
        if (status) status.ClearCountDown();
    }

    private bool StatusOf<T>(Func<T, bool> test) where T : Component
    {
        var status = Owner.ComponentCache.GetComponent<T>(false);
        return status && test(status);
    }

    #endregion

    #region Eating

    /// <summary>The character this one holds in its mouth, if any.</summary>
    public CharacterBase EatingTarget { get; set; }

    /// <summary>Id of the character that holds this one, or -1.</summary>
    public int EaterId { get; set; }

    public bool IsEatenByMonster { get { return EaterId >= 0; } }

    public CharacterBase Eater { get { return IsEatenByMonster ? StageObjectManager.I.GetCharacter(EaterId) : null; } }

    protected virtual void OnEatenBy(CharacterBase character)
    {
    }

    #endregion

    #region Damage

    protected virtual bool DisableColliderIfCharacterDead { get { return true; } }

    protected virtual bool DisableSkillColliderIfCharacterDead { get { return true; } }

    public long Damage(CharacterBase attacker, int attackNumber, DAMAGE_FLAGS flags)
    {
        return DamageWithAttack(attacker, AttackOf(attacker, attackNumber), null, flags);
    }

    public long Damage(CharacterBase attacker, int attackNumber, Vector3 attackDirection, int randomSeed, DAMAGE_FLAGS flags)
    {
        return DamageWithAttack(attacker, AttackOf(attacker, attackNumber), attackDirection, flags);
    }

    public long DamageWithAttack(CharacterBase attacker, int attack, DAMAGE_FLAGS flags)
    {
        return DamageWithAttack(attacker, attack, null, flags);
    }

    public long DamageWithAttack(CharacterBase attacker, int attack, Vector3 attackDirection, int randomSeed, DAMAGE_FLAGS flags)
    {
        return DamageWithAttack(attacker, attack, (Vector3?)attackDirection, flags);
    }

    /// <summary>The attacker's attack power of that number; the character's observers are told of the attack.</summary>
    private int AttackOf(CharacterBase attacker, int attackNumber)
    {
        foreach (ICharacterStatusObserver observer in Owner.GetComponents(typeof(ICharacterStatusObserver)))
        {
            observer.OnCharacterAttacked(attacker, attackNumber);
        }
        return Mathf.RoundToInt(attacker.GetStats().AttackPowers.ElementAtOrDefault(attackNumber));
    }

    private long DamageWithAttack(CharacterBase attacker, int attack, Vector3? attackDirection, DAMAGE_FLAGS flags)
    {
        var operation = attacker.CreateDamageOperation(Owner, attack, attackDirection, flags: flags);
        return DirectDamage(operation.Damage, operation.RandomSeed, operation.DamageFlags, operation.ComboDamage,
            operation.AttackAttributes, attacker, operation.atkParam, operation.Direction);
    }

    public long DirectDamage(long damage, DAMAGE_FLAGS flags, CharacterBase attacker)
    {
        return DirectDamage(damage, null, flags, 0L, AttackAttributes.None, attacker);
    }

    /// <summary>
    /// Takes a hit: damage plus its combo part, capped at MAX_DAMAGE. A DONT_DIE hit leaves at
    /// least 1 HP. The character's damage handlers and the attacker's attack handlers are told;
    /// at zero HP the character dies, and CHANGE_INTO_DAMAGE_STATE plays the damage state.
    /// </summary>
    public virtual long DirectDamage(long damage, int? randomSeed, DAMAGE_FLAGS flags, long comboDamage = 0L, AttackAttributes attackAttributes = AttackAttributes.None, CharacterBase attacker = null, AttackParam atkParam = null, Vector3? damageDirection = null)
    {
        if (IsDie)
        {
            return 0L;
        }

        long total = Math.Min(Math.Max(damage, 0L) + Math.Max(comboDamage, 0L), DamageUtils.MAX_DAMAGE);
        if ((flags & DAMAGE_FLAGS.DONT_DIE) != 0 && (flags & DAMAGE_FLAGS.DISABLE_DONT_DIE) == 0 && total >= HP && HP > 1)
        {
            total = HP - 1;
        }

        HP = (int)Math.Max(HP - total, 0L);

        if (atkParam != null)
        {
            ApplyAttackParam(atkParam);
        }

        if ((flags & DAMAGE_FLAGS.DONT_SHOW_DAMAGE) == 0)
        {
            ShowDamageUI(total, (flags & (DAMAGE_FLAGS.SHOW_AS_CRITICAL | DAMAGE_FLAGS.SHOW_AS_SKILL_CRITICAL)) != 0, (flags & DAMAGE_FLAGS.SHOW_AS_SKILL_CRITICAL) != 0);
        }

        foreach (ICharacterDamageHandler handler in Owner.GetComponents(typeof(ICharacterDamageHandler)))
        {
            handler.OnCharacterDamage(Owner, (int)total, attackAttributes, attacker, flags);
        }
        foreach (ICharacterStatusObserver observer in Owner.GetComponents(typeof(ICharacterStatusObserver)))
        {
            observer.OnCharacterDamage(Owner, (int)total);
        }
        if (attacker)
        {
            foreach (ICharacterAttackHandler handler in attacker.GetComponents(typeof(ICharacterAttackHandler)))
            {
                handler.OnCharacterAttack(Owner, (int)total, (int)Math.Min(comboDamage, total), attackAttributes, flags);
            }
        }

        if (HP <= 0)
        {
            Die();
            // A co-op player's defeat of a character adds its co-op points.
            if (attacker is Player && Singleton<DataTransferManager>.I.CoopMode && Singleton<CoopManager>.I.IsCoop) AllSlingSkillManager.I.OnDefeat((Player)attacker);
        }

        if ((flags & DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE) != 0)
        {
            Owner.State.Change(Logic_Character_State.STATE.DAMAGE, true);
        }
        else if (HP <= 0)
        {
            Owner.State.Change(Logic_Character_State.STATE.DIE, true);
        }
        return total;
    }

    /// <summary>A player hit by the attack loses skill points and combo count.</summary>
    private void ApplyAttackParam(AttackParam atkParam)
    {
        var player = Owner as Player;
        if (player == null) return;
        if (atkParam.spDamage > 0)
        {
            player.Status.ConsumeSkillPoint(atkParam.spDamage, true);
        }
        int combo = player.ComboCounter.ComboCount;
        int decrease = atkParam.decreaseCombo + combo * atkParam.decreaseComboRate / 100;
        if (decrease > 0)
        {
            player.ComboCounter.SetComboCount(combo - Math.Min(decrease, combo));
        }
    }

    public long PercentDamage(float percent, DAMAGE_FLAGS flags)
    {
        return DirectDamage(Mathf.RoundToInt(MaxHP * percent / 100f), null, flags);
    }

    /// <summary>Takes all remaining HP.</summary>
    public long ImmediateDeathDamage(DAMAGE_FLAGS flags)
    {
        return DirectDamage(HP, null, flags | DAMAGE_FLAGS.DISABLE_DONT_DIE);
    }

    public void ShowDamageUI(long damage, bool isCritical, bool isSkillCritical)
    {
        Logging.GetLogger("root.character-status").LogDebug("{0} takes {1} damage{2} (HP {3}/{4})", Owner, damage, isCritical ? " (critical)" : "", HP, MaxHP);
    }

    /// <summary>
    /// Marks the character dead, tells its death handlers and, where the character leaves no body
    /// to hit, turns its collider off. A death read back from save data is not told again.
    /// </summary>
    protected virtual void Die(bool die_by_savedata = false)
    {
        IsDie = true;
        if (DisableColliderIfCharacterDead && Owner.CacheCollider)
        {
            Owner.CacheCollider.enabled = false;
        }
        if (die_by_savedata) return;
        foreach (ICharacterDeathHandler handler in Owner.GetComponents(typeof(ICharacterDeathHandler)))
        {
            handler.OnCharacterDie(Owner);
        }
        foreach (ICharacterStatusObserver observer in Owner.GetComponents(typeof(ICharacterStatusObserver)))
        {
            observer.OnCharacterDie(Owner);
        }
    }

    #endregion

    #region Recovery

    public void Recover(int value, bool showNumber)
    {
        if (IsDie) return;
        HP = HP + Math.Max(value, 0);
        if (showNumber)
        {
            Logging.GetLogger("root.character-status").LogDebug("{0} recovers {1} HP (HP {2}/{3})", Owner, value, HP, MaxHP);
        }
    }

    public void PercentRecover(float percent, bool showNumber = false)
    {
        Recover(Mathf.RoundToInt(MaxHP * percent / 100f), showNumber);
    }

    #endregion

    #region Restoration

    public void Restore(List<RestorationStruct> dict)
    {
        var eater = dict.Find(c => c.key == "eater_id");
        if (eater != null) EaterId = (int)eater.obj;
    }

    public IDictionary Dump()
    {
        return new Hashtable { { "eater_id", EaterId } };
    }

    public void OnRestored()
    {
        ApplyHP();
        if (IsDie) Die(true);
    }

    #endregion
}
