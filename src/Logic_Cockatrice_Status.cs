/*
 * Cockatrice status logic whose Die override passes straight to the monster base.
 */
using UnityEngine;

public class Logic_Cockatrice_Status : Logic_Monster_Status
{
    public Cockatrice Owner { get { return (Cockatrice)base.Owner; } }

    protected override void Die(bool die_by_savedata = false)
    {
        base.Die(die_by_savedata);
    }
}
