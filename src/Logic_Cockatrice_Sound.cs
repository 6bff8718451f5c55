/*
 * Supplies cockatrice sound names to the monster sound logic and plays the attack, tail, breath
 * and hit sounds on request. The owner cast is cached in Init, so Init must run before any
 * property or play method is used.
 */
using UnityEngine;

public class Logic_Cockatrice_Sound : Logic_Monster_Sound
{
    Cockatrice owner_Cockatrice;

    public override void Init(CharacterParameter parameter)
    {
        base.Init (parameter);
        // The cast throws if the owner is not a Cockatrice.
        owner_Cockatrice = (Cockatrice)Owner;
    }

    protected override string IdleSE
    {
        get
        {
            return owner_Cockatrice.SEParam.Cockatrice_Idle;
        }
    }

    protected override string DamageSE
    {
        get
        {
            return owner_Cockatrice.SEParam.Cockatrice_Damage;
        }
    }

    protected override string DieSE
    {
        get
        {
            return owner_Cockatrice.SEParam.Cockatrice_Dead;
        }
    }

    public void PlayAttack()
    {
        PlaySE(owner_Cockatrice.SEParam.Cockatrice_Attack);
    }

    public void PlayTail()
    {
        PlaySE(owner_Cockatrice.SEParam.Cockatrice_Tail);
    }

    public void PlayPreBreath()
    {
        PlaySE(owner_Cockatrice.SEParam.Cockatrice_PreBreath);
    }

    public void PlayBreath()
    {
        PlaySE(owner_Cockatrice.SEParam.Cockatrice_Breath);
    }
    
    public void PlayPeckHit()
    {
        PlaySE(owner_Cockatrice.SEParam.Cockatrice_PeckHit);
    }
    
    public void PlayKickHit()
    {
        PlaySE(owner_Cockatrice.SEParam.Cockatrice_KickHit);
    }
}
