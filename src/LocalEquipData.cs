/*
 * A ScriptableObject asset that holds lists of weapon, head armor and body armor entries, each
 * looked up by its string ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalEquipData : ScriptableObject {
  [System.Serializable]
  public class Weapon {
    public string     m_Name          = null;
    public string     m_ID            = null;
    public int        m_MinAttackPoint= 0;
    public int        m_MaxAttackPoint= 0;
    public string     m_HitEffectPath1= null;
    public string     m_HitEffectPath2= null;
    public string     m_HitEffectPath3= null;
    public string     m_AuraEffectPath= null;
  }

  [System.Serializable]
  public class Armor {
    public string     m_Name            = null;
    public string     m_ID              = null;
    public int        m_MinDeffencePoint= 0;
    public int        m_MaxDeffencePoint= 0;
    public bool       m_IsMan           = true;
  }

  [SerializeField]
  private List<Weapon>  m_Weapons;
  public List<Weapon> Weapons {
    get { return m_Weapons; }
    set { m_Weapons = value; }
  }

  [SerializeField]
  private List<Armor>  m_HeadArmors;
  public List<Armor> HeadArmors {
    get { return m_HeadArmors; }
    set { m_HeadArmors = value; }
  }

  [SerializeField]
  private List<Armor>  m_BodyArmors;
  public List<Armor> BodyArmors {
    get { return m_BodyArmors; }
    set { m_BodyArmors = value; }
  }

  /// <summary>
  /// Empties the lists in place, which needs all three lists to exist.
  /// </summary>
  public void Clear() {
    m_Weapons.Clear();
    m_HeadArmors.Clear();
    m_BodyArmors.Clear();
  }

  public Weapon GetWeaponData( string id ) {
    // List.Find returns the first entry whose ID matches, or null when none does; the two armor
    // lookups work the same way.
    return m_Weapons.Find( (w)=>{ return w.m_ID == id; } );
  }

  public Armor GetHeadArmorData( string id ) {
    return m_HeadArmors.Find( (a)=>{ return a.m_ID == id; } );
  }

  public Armor GetBodyArmorData( string id ) {
    return m_BodyArmors.Find( (a)=>{ return a.m_ID == id; } );
  }
}
