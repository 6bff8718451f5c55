/*
 * Serializable record of one piece of equipment: its stats, experience, awakening, evolution and
 * element slots. From these fields it builds a model for each slot type, and it derives the main
 * stat, localized part and weapon labels, experience ratios, an image path, a plain check and the
 * rarity list for each evolution stage. GetEquipmentType casts position, and most other queries
 * branch on that result, so position controls which conversions and labels apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class EquipmentModel
{

  /// <summary>
  /// Maps each equipment type to a substring; IsPlain treats a model string that contains the
  /// substring for its own type as plain.
  /// </summary>
  public static readonly Dictionary<EQUIPMENT_TYPE, string> PlainModels =
    new Dictionary<EQUIPMENT_TYPE, string> () {
      { EQUIPMENT_TYPE.BODY, "0000" },
      { EQUIPMENT_TYPE.HEAD, "0000" },
      { EQUIPMENT_TYPE.ACCESSORY, "1000" },
      { EQUIPMENT_TYPE.WEAPON, "1000" }
    };

  public int id;
  public int position;
  public string name;
  public float version;
  public int equipmentId;
  public int level;
  public int maxLevel;
  /// <summary>
  /// atk, def and hp default to -1, so GetMainType's checks for values above 0 treat an unset stat
  /// as absent.
  /// </summary>
  public int atk = -1;
  public int def = -1;
  public int hp = -1;
  public int minValue;
  public int maxValue;
  public int growth;
  public int rarity;
  public int material;
  public int type;
  public int critical;
  public int awake;
  public int maxAwakeNum;
  public int upperAwakeNum;
  public float awakeRate;
  public int move;
  public int price;
  public int rapidity;
  public int skillLevel;
  public int maxSkillLevel;
  public int currentExperience;
  public int levelExperience;
  public int nextLevelExperience;
  public int currentSkillExperience;
  public int skillLevelExperience;
  public int nextSkillLevelExperience;
  public int evolvePrice;
  public int nextEquipmentId;
  public NextEquipmentModel nextEquipment;
  public int gender = -1;
  public int compoExperience;
  public int cost;
  public string model;
  public bool first;
  public List<SkillModel> skills;
  public List<EvolveMaterialModel> evolveMaterials;
  public string desc;
  public int addedParamByAwake = -1;
  public float sameMaterialCompoBonus;
  public int favoriteStatus;
  public int showStatus;
  public int equipCharaId = -1;
  public int modelVersion;
  public int imageVersion;
  public List<ItemModel> items;
  public List<ElementModel> outElements;
  public List<ElementSlotShapeModel> slotList;
  public List<ElementSlotModel> usedList;
  public List<ElementSlotModel> defList;
  // 進化段階表示用の装備ID配列
  public List<int> evList;
  // 現在の進化段階
  public int evCr;

  public WeaponModel ToWeaponModel() {
    WeaponModel model = new WeaponModel();
    model.id = id;
    // The weapon's atk is atk plus addedParamByAwake; for example, atk 120 with addedParamByAwake
    // 15 gives 135.
    model.atk = this.atk + addedParamByAwake;
    model.equipmentId = equipmentId;
    model.material = material;
    model.rapidity = rapidity;
    model.model = this.model;
    model.rarity = (int)GetRarity();
    model.cost = cost;
    model.skills = skills;
    model.addedParamByAwake = addedParamByAwake;
    return model;
  }

  public HeadModel ToHeadModel() {
    HeadModel model = new HeadModel();
    // Only hp gets the awakening bonus here; def is copied unchanged.
    model.hp = this.hp + addedParamByAwake;
    model.def = this.def;
    model.equipmentId = this.equipmentId;
    model.material = this.material;
    model.model = this.model;
    model.rapidity = this.rapidity;
    model.id = this.id;
    model.rarity = (int)GetRarity();
    model.cost = this.cost;
    model.skills = this.skills;
    model.addedParamByAwake = addedParamByAwake;
    return model;
  }

  public BodyModel ToBodyModel() {
    BodyModel model = new BodyModel();
    model.id = this.id;
    model.def = this.def + addedParamByAwake;
    model.name = this.name;
    model.model = this.model;
    model.material = this.material;
    model.rarity = (int)GetRarity();
    model.cost = this.cost;
    model.skills = this.skills;
    model.addedParamByAwake = addedParamByAwake;
    return model;
  }

  /// <summary>
  /// Copies no attack, defence or hp value and no skills; only identity, model, material, rarity,
  /// cost and the awakening bonus go across.
  /// </summary>
  public AccessoryModel ToAccessoryModel() {
    AccessoryModel model = new AccessoryModel();
    model.id = this.id;
    model.name = this.name;
    model.model = this.model;
    model.material = this.material;
    model.model = this.model;
    model.rarity = (int)GetRarity();
    model.cost = this.cost;
    model.addedParamByAwake = addedParamByAwake;
    return model;
  }

  /// <summary>
  /// Only weapon, body and accessory positions are mapped; any other position value, head included,
  /// returns null, so callers must handle null.
  /// </summary>
  public object ToCharacterAttributeModel()
  {
    if ( position == (int)EQUIPMENT_TYPE.WEAPON )
    {
      return ToWeaponModel();
    }
    else if ( position == (int)EQUIPMENT_TYPE.BODY )
    {
      return ToBodyModel();
    }
    else if ( position == (int)EQUIPMENT_TYPE.ACCESSORY )
    {
      return ToAccessoryModel();
    }

    return null;
  }

  /// <summary>
  /// 装備部位を返す
  /// </summary>
  /// <returns></returns>
  public EQUIPMENT_TYPE GetEquipmentType()
  {
    return (EQUIPMENT_TYPE)position;
  }

  /// <summary>
  /// この武器のメインステータスを返す
  /// </summary>
  /// <returns></returns>
  public MAIN_STATUS_TYPE GetMainType()
  {
    EQUIPMENT_TYPE type = GetEquipmentType ();
    switch ( type )
    {
      case EQUIPMENT_TYPE.WEAPON:
        return MAIN_STATUS_TYPE.ATK;
      case EQUIPMENT_TYPE.HEAD:
      case EQUIPMENT_TYPE.BODY:
        return MAIN_STATUS_TYPE.DEF;
      case EQUIPMENT_TYPE.ACCESSORY:
        // For accessories the checks run in the order atk, def, hp; atk 0, def 5 and hp 30 give
        // DEF, and if none is above 0 the break falls through to UNKNOWN.
        if ( atk > 0 )
          return MAIN_STATUS_TYPE.ATK;
        if ( def > 0 )
          return MAIN_STATUS_TYPE.DEF;
        if ( hp > 0 )
          return MAIN_STATUS_TYPE.HP;
        break;
    }
    return MAIN_STATUS_TYPE.UNKNOWN;
  }

  /// <summary>
  /// メイン値の取得
  /// </summary>
  /// <returns></returns>
  public int GetMainValue()
  {
    MAIN_STATUS_TYPE type = GetMainType ();
    switch ( type )
    {
      case MAIN_STATUS_TYPE.ATK:
        return atk;
      case MAIN_STATUS_TYPE.DEF:
        return def;
      case MAIN_STATUS_TYPE.HP:
        return hp;
    }
    // Reached only for UNKNOWN, so an accessory with no positive stat reports 0.
    return 0;
  }

  /// <summary>
  /// この武器の部位文字列を返す
  /// ※Common_msgに依存
  /// </summary>
  /// <returns></returns>
  public string GetEquipmentString()
  {
    EQUIPMENT_TYPE type = GetEquipmentType ();
    switch ( type )
    {
      case EQUIPMENT_TYPE.WEAPON:
        // Weapons get their weapon-kind label instead of a generic part label, which means a
        // temporary WeaponModel and WeaponParameter are built on every call.
        return GetWeaponString ();
      case EQUIPMENT_TYPE.HEAD:
        return GameString.GetString ( Message.Common_msg.EQUIPMENT_TYPE_HEAD );
      case EQUIPMENT_TYPE.BODY:
        return GameString.GetString ( Message.Common_msg.EQUIPMENT_TYPE_BODY );
      case EQUIPMENT_TYPE.ACCESSORY:
        return GameString.GetString ( Message.Common_msg.EQUIPMENT_TYPE_ACCESORY );
    }
    return string.Empty;
  }

  /// <summary>
  /// この武器の種類文字列を返す
  /// ※Common_msgに依存
  /// </summary>
  /// <returns></returns>
  public string GetWeaponString()
  {
    switch ( ToWeaponModel().ToWeaponParameter().GetWeaponType() )
    {
    case WeaponParameter.TYPE.BLADE:
      return GameString.GetString ( Message.Common_msg.WEAPON_TYPE_BLADE );
    case WeaponParameter.TYPE.GLOVE:
      return GameString.GetString ( Message.Common_msg.WEAPON_TYPE_GLOVE );
    case WeaponParameter.TYPE.HAMMER:
      return GameString.GetString ( Message.Common_msg.WEAPON_TYPE_HAMMER );
    case WeaponParameter.TYPE.LANCE:
      return GameString.GetString ( Message.Common_msg.WEAPON_TYPE_LANCE );
    case WeaponParameter.TYPE.ROD:
      return GameString.GetString ( Message.Common_msg.WEAPON_TYPE_ROD );
    default:
      return string.Empty;
    }
  }

  /// <summary>
  /// レアリティの取得
  /// </summary>
  /// <returns></returns>
  public RARITY_TYPE GetRarity()
  {
    return (RARITY_TYPE)rarity;
  }

  public MATERIAL_TYPE GetMaterialType()
  {
    return (MATERIAL_TYPE)material;
  }

  /// <summary>
  /// 現在の取得経験値割合
  /// </summary>
  /// <returns>The current exp ratio.</returns>
  public float GetCurrentExpRatio ()
  {
    // Progress within the current level; levelExperience 100, nextLevelExperience 200 and
    // currentExperience 150 give 50 / 100 = 0.5. Clamp01 keeps the result within 0 to 1.
    float value = GetCurrentAcquiredExpInCurrentLevel () / ( float )( nextLevelExperience - levelExperience );
    return Mathf.Clamp01 ( value );
  }

  /// <summary>
  /// 次のレベルまでに必要な経験値
  /// </summary>
  /// <returns>The necessary exp for next level.</returns>
  public int GetNecessaryExpForNextLevel ()
  {
    // At max level nothing more is needed; otherwise, with nextLevelExperience 200 and
    // currentExperience 150, the result is 50.
    if ( maxLevel == level ) {
      return 0;
    }

    return nextLevelExperience - currentExperience;
  }

  /// <summary>
  /// 現在のレベルで取得している経験値
  /// </summary>
  /// <returns>The current acquired exp in current level.</returns>
  public int GetCurrentAcquiredExpInCurrentLevel ()
  {
    return currentExperience - levelExperience;
  }

  /// <summary>
  /// 現在の取得スキル経験値割合
  /// </summary>
  /// <returns>The current exp ratio.</returns>
  public float GetCurrentSkillExpRatio ()
  {
    // Same calculation as GetCurrentExpRatio, using the skill-experience fields.
    float value = GetCurrentAcquiredSkillExpInCurrentLevel () / ( float )( nextSkillLevelExperience - skillLevelExperience );
    return Mathf.Clamp01 ( value );
  }

  /// <summary>
  /// 次のスキルレベルまでに必要な経験値
  /// </summary>
  /// <returns>The necessary exp for next level.</returns>
  public int GetNecessarySkillExpForNextLevel ()
  {
    if ( maxSkillLevel == skillLevel ) {
      return 0;
    }

    return nextSkillLevelExperience - currentSkillExperience;
  }

  /// <summary>
  /// 現在のスキルレベルで取得している経験値
  /// </summary>
  /// <returns>The current acquired exp in current level.</returns>
  public int GetCurrentAcquiredSkillExpInCurrentLevel ()
  {
    return currentSkillExperience - skillLevelExperience;
  }

  public string GetImagePath()
  {
    // Every "%s" in model becomes "m1" for MALE; any other gender value, including the default -1,
    // gives "f1".
    if ( gender == (int)GENDER.MALE )
    {
      return model.Replace ( "%s", "m1" );
    }
    else
    {
      return model.Replace ( "%s", "f1" );
    }
  }

  /// <summary>
  /// 無凡品かどうか
  /// </summary>
  /// <returns></returns>
  public bool IsPlain()
  {
    // Types missing from PlainModels, and equipment with a null or empty model, are never plain.
    if ( !PlainModels.ContainsKey ( GetEquipmentType() ) )
    {
      return false;
    }
    string index = PlainModels[ GetEquipmentType() ];
    if ( string.IsNullOrEmpty( model ) )
    {
      return false;
    }
    return model.Contains ( index );
  }

  public bool HasUserElement()
  {
    // usedList must be non-null; an empty list gives false, and the first slot whose canRemove is
    // true gives true.
    foreach ( var slot in usedList )
    {
      if ( slot.canRemove )
      {
        return true;
      }
    }
    return false;
  }

  public List<RARITY_TYPE> GetRarityList()
  {
    List<RARITY_TYPE> ret = new List<RARITY_TYPE> ();

    // Without evList the list holds this rarity and, if nextEquipment is set, its rarity too, so 1
    // or 2 entries; otherwise each evList value is cast to RARITY_TYPE in order.
    if (this.evList == null || this.evList.Count == 0) {
      ret.Add ( (RARITY_TYPE)rarity );
      if ( nextEquipment != null )
      {
        ret.Add ( (RARITY_TYPE)nextEquipment.rarity );
      }
    } else {
      evList.ForEach ( ( e ) =>
      {
        ret.Add ( (RARITY_TYPE)e );
      });
    }

    return ret;
  }

  // 進化段階情報
  public int GetCurrentEvolve()
  {
    // Matches GetRarityList: with no evList the equipment counts as stage 1, otherwise evCr is
    // returned unchanged.
    if (this.evList == null || this.evList.Count == 0) {
      return 1;
    }

    return this.evCr;
  }
}
