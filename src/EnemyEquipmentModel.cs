/*
 * Serializable list of enemy equipment entries, each storing a variation number, an enemy type,
 * and a name plus a version for each of three parts.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class EnemyEquipmentModel : BaseModel<EnemyEquipmentModel> {
  public List<EnemyEquipment>   enemyEquipmentList;

  public EnemyEquipmentModel() : base() {

  }
}

[Serializable]
public class EnemyEquipment  {
  public int     vn;
  public int     et;
  public string  w;
  public int     wv;
  public string  h;
  public int     hv;
  public string  b;
  public int     bv;

  /// <summary>
  /// Read-only properties that expose the short serialized fields under longer names; nothing here
  /// changes those fields.
  /// </summary>
  public int     VariationNo { get { return vn; } }
  public int     EnemyType   { get { return et; } }
  public string  WeaponName  { get { return w; } }
  public int     WeaponVersion { get { return wv; } }
  public string  HeadName    { get { return h; } }
  public int     HeadVersion { get { return hv; } }
  public string  BodyName    { get { return b; } }
  public int     BodyVersion { get { return bv; } }

  public EnemyEquipment() : base() {

  }
}
