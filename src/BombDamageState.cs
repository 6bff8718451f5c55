/*
 * Damage state for Bomb with no hit reaction. With HP at or below zero it goes to DIE; otherwise
 * it switches straight back to the state it came from.
 */
using UnityEngine;

public class BombDamageState : StateWithSession
{
    public new Bomb Owner
    {
        get { return (Bomb)base.Owner; }
    }
 
    public override void OnEnter()
    {
        base.OnEnter();
        if (Owner.Status.HP <= 0)
        {
            Owner.State.Change(Logic_Character_State.STATE.DIE);
            return;
        }
        else
        {
            Owner.State.Change(Owner.State.Prev);
        }
    }

    public override void OnExit()
    {
        base.OnExit();
    }

}
