/*
 * Player character data: model paths and versions; weapon, head, body, accessory and element
 * parameters; per-weapon combo and skill point tables; and critical and look settings.
 * TakeWeaponRates looks up the weapon's combo rate and skill point data by type and rarity in
 * BattleMasterDataCache and stores them. The combo and skill point getters read those stored
 * objects, so TakeWeaponRates must run before them.
 */
using System;
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

[Serializable]
public class PlayerParameter : CharacterParameter
{
    #region Public Variables
    /* スキル */
    public int SkillPoint;
    
    /* モデルのパス */
    public string HeadPath;
    public int HeadVersion;
    public string BodyPath;
    public int BodyVersion;
    public string MoveEffectPath;
    
    /* 武器 */
    public WeaponParameter WeaponParam;
    public HeadParameter HeadParam;
    public BodyParameter BodyParam;
    public AccessoryParameter AccessoryParam;
    
    /* 各コンボ数によるダメージ増加率 */
    public float[] BladeComboDamageUpRate;
    public float[] LanceComboDamageUpRate;
    public float[] HammerComboDamageUpRate;
    public float[] GloveComboDamageUpRate;
    public float[] RodComboDamageUpRate;

    /* 各攻撃による増加スキルポイント */
    public float[] BladeSkillPoints;
    public float[] LanceSkillPoints;
    public float[] HammerSkillPoints;
    public float[] GloveSkillPoints;
    public float[] RodSkillPoints;

    /* 武器装備時の値 */
    [NonSerialized] public ComboRate WeaponComboRate;
    [NonSerialized] public SkillPoints WeaponSkillPoints;
    
    /* クリティカル時の与ダメージの上昇率 */
    public float CriticalDamageRate;
    
    /* タイプ */
    public int EyeType;
    public bool IsMan;
    
    public ElementParameter ElementParam;    
    #endregion
    
    #region Public Functions
    public override int GetAtb ()
    {
        // Always 25, whatever the equipment.
        return 25;
    }
    
    public float GetComboRate (int comboCount)
    {
        return WeaponComboRate.GetRateValue (comboCount);
    }
    
    /// <summary>
    /// Takes the combo rate and skill points of the weapon's type and rarity from the master data.
    /// </summary>
    public void TakeWeaponRates ()
    {
        WeaponComboRate = BattleMasterDataCache.equipTypeParam.comboRates.GetRateData (WeaponParam.GetWeaponType (), WeaponParam.Rarity);
        WeaponSkillPoints = BattleMasterDataCache.equipTypeParam.skillPointsList.GetPointsData (WeaponParam.GetWeaponType (), WeaponParam.Rarity);
    }
    
    public float[] GetSkillPoints ()
    {
        return WeaponSkillPoints.GetPoints ();
    }
    
    public float GetSkillPoint (int deltaCombo)
    {
        return WeaponSkillPoints.GetPoint (deltaCombo);
    }
    
    public List<SkillModel> Skills {
        get {
            // Builds a new list on each read, in weapon, head, body, element and accessory order;
            // all five equipment parameters must be set.
            return WeaponParam.Skills.Concat (HeadParam.Skills)
                .Concat (BodyParam.Skills).Concat (ElementParam.Skills)
                    .Concat (AccessoryParam.Skills).ToList ();
        }
    }
    #endregion
    
    public bool IsRescuer;
}
