/*
 * Supplies the mole's idle, damage and death sound names to the monster sound base, reading them
 * from the owner's SEParam. It also adds a dive sound played on demand.
 */
using UnityEngine;

public class Logic_Mole_Sound : Logic_Monster_Sound
{
    /// <summary>
    /// Typed owner cached by Init. The properties and DiveSE read it, so Init must run first.
    /// </summary>
    private Mole owner_Mole;

    public override void Init(CharacterParameter parameter)
    {
        base.Init(parameter);
        owner_Mole = (Mole)Owner;
    }

    #region implemented abstract members of Logic_Monster_Sound

    protected override string IdleSE
    {
        get
        {
            return owner_Mole.SEParam.Mole_Idle;
        }
    }

    protected override string DamageSE
    {
        get
        {
            return owner_Mole.SEParam.Mole_Damage;
        }
    }

    protected override string DieSE
    {
        get
        {
            return owner_Mole.SEParam.Mole_Die;
        }
    }

    #endregion

    public void DiveSE()
    {
        this.PlaySE(owner_Mole.SEParam.Mole_Dive);
    }

} // Logic_Mole_Sound
