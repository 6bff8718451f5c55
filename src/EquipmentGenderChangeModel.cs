using System;
using System.Collections.Generic;

/// <summary>
/// 装備性別変更処理
/// </summary>
[Serializable]
public class EquipmentGenderChangeModel : BaseModel<EquipmentGenderChangeModel>
{
  // 更新された装備
  public EquipmentModel gce;
  // 消費したアイテム
  public ItemModel ui;
  // 更新されたキャラクター
  public List<CharaModel> uc;

  /// <summary>
  /// Fields keep their short names and are exposed through the read-only properties below.
  /// </summary>
  public EquipmentGenderChangeModel() : base()
  {
  }

  /// <summary>
  /// 更新された装備
  /// </summary>
  public EquipmentModel genderChangedEquipment
  {
    get
    {
      return gce;
    }
  }

  /// <summary>
  /// 消費したアイテム
  /// </summary>
  public ItemModel usedItem
  {
    get
    {
      return ui;
    }
  }

  /// <summary>
  /// 更新されたキャラクター
  /// </summary>
  public List<CharaModel> characters
  {
    get
    {
      return uc;
    }
  }
}
