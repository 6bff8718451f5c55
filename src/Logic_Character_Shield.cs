using System.Linq;
using UnityEngine;

/// <summary>
/// A shield that a character unfolds around itself. While up it stands in for the character's
/// stats in the damage calculation; it has its own HP and folds when that is gone.
/// </summary>
[RestorableClass]
public abstract class Logic_Character_Shield : Logic_Character_Base, IBattleCharacter
{
    [RestoreField("shield_hp")]
    private int _hp;

    [RestoreField("shield_unfolded")]
    private bool _unfolded;

    protected virtual float HPRingScale { get { return 1f; } }

    protected virtual bool UseHPRing { get { return true; } }

    public int MaxHP { get; set; }

    public int HP { get { return _hp; } }

    public bool IsUnfolded { get { return _unfolded; } }

    public override void Init(CharacterParameter parameter)
    {
        MaxHP = parameter.GetMaxHP();
    }

    public void Unfold()
    {
        _hp = MaxHP;
        _unfolded = true;
        UnfoldImpl();
    }

    public void Fold()
    {
        _unfolded = false;
        FoldImpl();
    }

    protected virtual void UnfoldImpl()
    {
    }

    protected virtual void FoldImpl()
    {
    }

    public virtual BattleCharacterStats GetStats()
    {
        return Owner.GetStats();
    }

    /// <summary>A hit on the unfolded shield takes its HP; at zero it folds.</summary>
    public virtual void OnCharacterAttacked(CharacterBase attacker, int attackNumber)
    {
        if (!_unfolded) return;
        float attack = attacker.GetStats().AttackPowers.ElementAtOrDefault(attackNumber);
        _hp -= (int)System.Math.Min(DamageUtils.CalculateDamage(attacker, this, attack).Damage, _hp);
        if (_hp <= 0) Fold();
    }
}
