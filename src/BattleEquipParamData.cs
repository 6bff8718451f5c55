/*
 * Holds versioned equipment numbers: combo rates and skill points. Each combo rate row belongs to
 * one weapon type and rarity and holds a rate per combo count. For a given weapon type and rarity,
 * ComboRates raises any rarity below C to C and picks the row with the highest rarity not above
 * the requested one. That row returns the rate for a combo count and reuses its last value once
 * the count passes its end.
 */
using Battle.Cirno.Equipment;
using UnityEngine;
using System.Linq;
using System;

/// <summary>
/// SASの数値データ
/// </summary>
public class BattleEquipParamData : IHasVersion
{
    public int version { get; private set; }
    public ComboRates comboRates { get; private set; }
    public SkillPointsList skillPointsList { get; private set; }

    public BattleEquipParamData( int version, ComboRates comboRates, SkillPointsList skillPointsList )
    {
        this.version = version;
        this.comboRates = comboRates;
        this.skillPointsList = skillPointsList;
    }

    /// <summary>
    /// Converts the model's lists to arrays, so the model's comborates and skillpoints must not be
    /// null.
    /// </summary>
    public BattleEquipParamData( BattleEquipParamDataModel model ) :
        this (model.version, new ComboRates( model.comborates.ToArray() ), new SkillPointsList(model.skillpoints.ToArray()) )
    {

    }
}

public class WeaponRarityValuesSet
{
    public WeaponRarityValuesSet(int weapon, int rarity, float[] values)
    {
        // The integers are cast straight to the enums, with no range check.
        this.weapon = (Equipment.Weapon.Type)weapon;
        this.rarity = (RARITY_TYPE)rarity;
        this.values = values;
    }

    public Equipment.Weapon.Type weapon { get; private set; }
    public RARITY_TYPE rarity { get; private set; }

    protected float[] values;

    public WeaponParameter.TYPE GetWeaponType()
    {
        switch (weapon)
        {
            case Equipment.Weapon.Type.Blade:
                return WeaponParameter.TYPE.BLADE;
            case Equipment.Weapon.Type.Hammer:
                return WeaponParameter.TYPE.HAMMER;
            case Equipment.Weapon.Type.Lance:
                return WeaponParameter.TYPE.LANCE;
            case Equipment.Weapon.Type.Rod:
                return WeaponParameter.TYPE.ROD;
            case Equipment.Weapon.Type.Glove:
            // Glove and any weapon value outside the four cases above map to GLOVE.
            default:
                return WeaponParameter.TYPE.GLOVE;
        }
    }

    /// <summary>
    /// An index past the end gets the last value: with values {1.0, 1.1, 1.2}, index 5 returns 1.2.
    /// An empty array or a negative index throws.
    /// </summary>
    protected float Get(int index)
    {
        if (index < values.Length)
        {
            return values[index];
        }

        return values[values.Length - 1];
    }
}

public class ComboRate : WeaponRarityValuesSet
{
    public ComboRate(WeaponComboRateModel model)
        : base(model.weapon, model.rarity, model.rates.ToArray())
    {

    }

    public ComboRate(int weapon, int rarity, float[] rates)
        :base(weapon, rarity, rates.ToArray()) { }

    /// <summary>
    /// Returns the stored array itself, so writes to it change this row.
    /// </summary>
    public float[] GetRates()
    {
        return values;
    }

    public float GetRateValue(int combo)
    {
        return Get(combo);
    }
}

/// <summary>
/// 武器のコンボ補正
/// </summary>
public class ComboRates 
{
    private readonly ComboRate[] rateDatas;

    public ComboRates( ComboRate[] rateDatas )
    {
        this.rateDatas = rateDatas;
    }

    public ComboRates( WeaponComboRateModel[] models ) : this(Array.ConvertAll( models, (x) => { return new ComboRate( x ); } ) )
    {

    }

    public float GetRate( WeaponParameter.TYPE weaponType, RARITY_TYPE rarity, int combo )
    {
        var rateData = this.GetRateData( weaponType, rarity );
        return rateData.GetRateValue( combo );
    }

    public ComboRate GetRateData( WeaponParameter.TYPE weaponType, RARITY_TYPE rarity )
    {
        if( rarity < RARITY_TYPE.C )
        {
            rarity = RARITY_TYPE.C;
        }

        ComboRate pre = null;
        // Rows for other weapon types are skipped, and among the rest only rarity values at or
        // below the request qualify. With rows at enum values 1 and 3, a request of 2 picks 1 and
        // a request of 3 picks 3.
        foreach( var it in rateDatas.Where( x => (x.GetWeaponType() == weaponType && x.rarity <= rarity ) ) )
        {
            if( pre == null || pre.rarity < it.rarity )
            {
                pre = it;
            }
        }

        // Null when no row qualifies, and GetRate then throws a NullReferenceException.
        return pre;
    }
}
