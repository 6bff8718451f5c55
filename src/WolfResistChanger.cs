/*
 * Keeps a copy of the character's resistances taken at Init so they can be restored later. It
 * builds full-length adjustment arrays to pass to MergeResistances: one with the same value in
 * every slot, or one with a value in a single attribute's slot and zeros elsewhere.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WolfResistChanger : Logic_Character_Base
{
    int[] defaultResist; 

    public override void Init(CharacterParameter chara)
    {
        // The values are copied into a new array, so later changes to the live resistances do not
        // alter the saved defaults.
        defaultResist = new int[Owner.AttackResistPatam.GetResistances().Length];
        Owner.AttackResistPatam.GetResistances().CopyTo(defaultResist, 0);
    }

    public void RestoreToDefaultResist()
    {
        Owner.AttackResistPatam.SetResistance(defaultResist);
    }
    
    public void AddAllResist(int value)
    {
        // The array matches the live resistance length, and every slot holds value.
        var resists = new int[Owner.AttackResistPatam.GetResistances().Length];
        for (int i = 0; i < resists.Length; i++)
        {
            resists[i] = value;
        }

        Owner.AttackResistPatam.MergeResistances(resists);
    }

    public void AddResist(AttackAttributes attr, int value)
    {
        var resists = new int[Owner.AttackResistPatam.GetResistances().Length];
        for (int i = 0; i < resists.Length; i++)
        {
            resists[i] = 0;
        }

        // The attribute's integer value is used as the index, so it must be below the resistance
        // array's length or the assignment throws.
        resists[(int)attr] = value;
        Owner.AttackResistPatam.MergeResistances(resists);
    }
}
