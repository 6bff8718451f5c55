using System;
using UnityEngine;

/// <summary>
/// A character's resistance to each attack attribute, in percent, one slot per AttackAttributes
/// value: 100 takes no damage, 0 the full damage, below 0 more. The Muteki slot is a chance (in
/// percent) of taking no damage at all.
/// </summary>
public class ResistAttributesParameter : ScriptableObject
{
    [SerializeField]
    private int[] resistances = new int[(int)AttackAttributes.MAX_NUM];

    public int[] GetResistances()
    {
        return resistances;
    }

    public int GetResistance(AttackAttributes attr)
    {
        int i = (int)attr;
        return i >= 0 && i < resistances.Length ? resistances[i] : 0;
    }

    public void SetResistance(int[] values)
    {
        resistances = (int[])values.Clone();
    }

    public void SetResistance(AttackAttributes attr, int value)
    {
        int i = (int)attr;
        if (i >= 0 && i < resistances.Length) resistances[i] = value;
    }

    public void AddResist(AttackAttributes attr, int value)
    {
        SetResistance(attr, GetResistance(attr) + value);
    }

    /// <summary>Adds each value to the slot of the same index.</summary>
    public void MergeResistances(int[] values)
    {
        if (values == null) return;
        for (int i = 0; i < Math.Min(values.Length, resistances.Length); i++)
        {
            resistances[i] += values[i];
        }
    }

    /// <summary>
    /// The damage left after the resistance to the attribute, lowered by downResist first; none
    /// when the Muteki chance comes up.
    /// </summary>
    public double CalcDamage(double damage, AttackAttributes attr, int downResist)
    {
        int muteki = GetResistance(AttackAttributes.Muteki);
        if (muteki > 0 && DamageUtils.CalculateMuteki(muteki))
        {
            return 0.0;
        }
        int resist = GetResistance(attr) - downResist;
        return Math.Max(damage * (100 - resist) / 100.0, 0.0);
    }
}
