/*
 * Builds humanoid enemy parameters at runtime from a per-level stats table and an avatar table of
 * model parts and names. GetHumanEnemyParameter picks the row for the requested level, falling
 * back to the nearest level, and copies its stats into a fresh EnemyParameter. When an avatar
 * table is set, getAvatar supplies the looks for the variation. setAvatarList rebuilds that table
 * from enemy equipment records.
 */
using UnityEngine;
using System;
using System.Linq;

using System.Collections.Generic;

public class HumanParameter : DataClassBase
{
    [SerializeField]
    private HumanType avatarList;
    [SerializeField]
    private List<Human> humanList = new List<Human>();
    
    public List<Human> HumanList {
        get { return humanList; }
        set { humanList = value; }
    }
    
    public HumanType AvatarList {
        get { return avatarList; }
    }
    
    public EnemyParameter GetHumanEnemyParameter (int level, int variationNo) {
        // With no rows, an error is logged and a blank enemy is returned, so First below never
        // runs on an empty list.
        if (HumanList.Count == 0) {
            Debug.LogError ("HumanList is Empty");
            EnemyParameter _HumanEnemyParam = ScriptableObject.CreateInstance<EnemyParameter> ();
            _HumanEnemyParam.CharaType = CHARA_TYPE.ENEMY;
            return _HumanEnemyParam;
        }

        Human _Human = HumanList.Where (c => c.Level == level).FirstOrDefault ();
        
        if (_Human == null) {
            // The nearest level wins, and on a tie the row listed first wins: for level 7 with
            // rows at 5 and 9, both are 2 away, so the row at 5 is used.
            _Human = HumanList.OrderBy (c => Mathf.Abs (c.Level - level)).First ();
            Debug.LogError ("HumanEnemyParameter is not found : level = " + level + " Replaced by level = " + _Human.Level);
        }
        
        EnemyParameter _HumanEnemyParameter = ScriptableObject.CreateInstance<EnemyParameter> ();
        _HumanEnemyParameter.CharaType = CHARA_TYPE.ENEMY;
        _HumanEnemyParameter.Atb = _Human.Atb;
        _HumanEnemyParameter.MaxHP = _Human.HP;
        _HumanEnemyParameter.Defense = _Human.deffence;
        // A Human row has one attack power, so AttackPowers holds only index 0.
        _HumanEnemyParameter.AttackPowers = new int[] { _Human.attackPower };
        // The requested level is stored, even when a row with another level supplied the stats.
        _HumanEnemyParameter.Level = level;
        if (avatarList != null) {
            HumanType.Avatar _Avatar = getAvatar (variationNo, CHARA_TYPE.ENEMY);
            _HumanEnemyParameter.HeadPath = _Avatar.headName;
            _HumanEnemyParameter.BodyPath = _Avatar.bodyName;
            _HumanEnemyParameter.WeaponPath = _Avatar.weaponName;
            // The name array is indexed by the cached language value, so that value must fall
            // within the array's length.
            _HumanEnemyParameter.CharacterName = _Avatar.name [(int)Singleton<LocalCacheManager>.I.Language];
        }
        return _HumanEnemyParameter;
    }
    
    public void setAvatarList (List<EnemyEquipment> enemyEquipmentList) {
        // The whole avatar table is replaced, not merged; each equipment record becomes one avatar
        // keyed by variation number and enemy type.
        HumanType _Type = new HumanType ();
        foreach (var equip in enemyEquipmentList) {
            HumanType.Avatar _Avatar = new HumanType.Avatar ();
            _Avatar.id = equip.VariationNo;
            _Avatar.charaType = (CHARA_TYPE)equip.EnemyType;
            _Avatar.weaponName = equip.WeaponName;
            _Avatar.bodyName = equip.BodyName;
            _Avatar.headName = equip.HeadName;
            _Type.AvatarList.Add (_Avatar);
        }
        avatarList = _Type;
    }
    
    public HumanType.Avatar getAvatar (int variationNo, CHARA_TYPE charaType) {
        HumanType.Avatar _Find = avatarList.AvatarList.Where (c => c.id == variationNo && c.charaType == charaType).FirstOrDefault ();
        if (_Find == null) {
            string desc = string.Format ("Human Type is not found: variationNo={0}, CharaType={1}", variationNo, charaType.ToString ());
            Debug.LogError (desc);


			// The error label joins a fixed code with the variation and type numbers and is sent
			// as an error page view.
			string label = string.Format("{0}/{1}/{2}", 1000003, variationNo, (int)charaType);
			Native.TrackPageView(Native.PAGE_ERROR, label);
			
            // Falls back to the first avatar of the same type; if no avatar has that type, First
            // throws.
            _Find = avatarList.AvatarList.Where (c => c.charaType == charaType).First ();
        }
        return _Find;
    }
}

[Serializable]
public class Human
{
    public int Id;
    public int Level;
    public int attackPower;
    public int deffence;
    public int Atb;
    public int HP = 100;
}
