/*
 * Plain serializable records for elements: categories, pieces, slot shapes, slots, evolution
 * requirements and the element itself, each keeping short public fields with longer-named
 * properties over some of them. Two methods turn one shape into another.
 * ElementModels.ToElementParameter gathers the skills of every element in its list into one
 * parameter object. EvolveRequireElementModel.ToElementModel builds a partial ElementModel from a
 * requirement entry. No state is shared between instances beyond the list references these methods
 * hand on.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ElementCategoryModels : BaseModel<ElementCategoryModels> {
  public List<ElementCategoryModel> categorys;

  public ElementCategoryModels() : base() {
    this.categorys = new List<ElementCategoryModel>();
  }

  /// <summary>
  /// Stores the given list reference as is, so a null argument leaves categorys null.
  /// </summary>
  public ElementCategoryModels(List<ElementCategoryModel> categorys) {
    this.categorys = categorys;
  }
}

[Serializable]
public class ElementCategoryModel {
  public int     id;
  public string  name;
  public string  img;
  public int     imgVer;

  public ElementCategoryModel() : base() {

  }
}

public class ElementEquipResultModel : BaseModel<ElementEquipResultModel> {

  public EquipmentModel         equipment;
  public List<ElementModel>     elements;

  public ElementEquipResultModel() : base() {

  }
}

[Serializable]
public class ElementEvolveResultModel : BaseModel<ElementEvolveResultModel> {
  public MyModel                my;
  public List<ElementModel>     ownElements;
  public List<EvolveElementModel> elements;
  public EquipmentsModel        equipments;
  public AchievementModel       achievement;
  public ElementModel           evolved;
  public bool                   isEject;

  public ElementEvolveResultModel() : base() {

  }
}

[Serializable]
public class ElementModels : BaseModel<ElementModels> {

  public List<ElementModel> elements;

  public ElementModels() : base() {
    this.elements = new List<ElementModel>();
  }

  /// <summary>
  /// Keeps the caller's list itself, not a copy, and accepts null, unlike the parameterless
  /// constructor.
  /// </summary>
  public ElementModels(List<ElementModel> elements) {
    this.elements = elements;

  }

  /// <summary>
  /// Requires elements to be non-null, since ForEach is called on it directly; an empty list gives
  /// a parameter with an empty skill list.
  /// </summary>
  public ElementParameter ToElementParameter() {

    var param = new ElementParameter();
    // The list is created only if the ElementParameter constructor left Skills null, so skills
    // added below append to whatever list is already there.
    if ( param.Skills == null )
    {
      param.Skills = new List<SkillModel>();
    }
    elements.ForEach(( j ) =>
    {
      // Elements with null or empty skills are skipped; for elements holding 2, null and 1 skills,
      // Skills ends with 3 entries in element order, duplicates kept.
      if ( j.skills != null && j.skills.Count > 0 )
      {
        param.Skills.AddRange( j.skills );
      }
    });
    // Assigns the same list object, so later changes to this ElementModels' list show through the
    // parameter.
    param.Elements = elements;
    return param;
  }

}

[Serializable]
public class ElementModel {
  /// <summary>
  /// Sentinel id that marks an element as empty; EmptyElementModel sets it.
  /// </summary>
  public static readonly int      EMPTY_ELEMENT_ID = -1;
  public int                      id;
  public string                   name;
  public string                   desc;
  public int                      categoryId;
  public int                      rarity;
  public int                      count;
  public int                      evolveId;
  public int                      evolvePrice;
  public int                      evolveCount;
  public List<EvolveRequireElementModel> evolves;
  public List<SkillModel>         skills;
  public List<ElementPieceModel>  pieces;
  public string                   mdl;
  public int                      mdlVer;
  public string                   img;
  public int                      imgVer;

  public ElementModel() : base() {

  }

  /// <summary>
  /// Each read builds a new instance whose id is EMPTY_ELEMENT_ID and whose other fields keep their
  /// defaults, so callers may change it without affecting other callers.
  /// </summary>
  public static ElementModel EmptyElementModel {
    get {
      ElementModel model = new ElementModel();

      model.id = EMPTY_ELEMENT_ID; 

      return model;
    }
  }

  /// <summary>
  /// The model, modelVersion, image and imageVersion properties read and write mdl, mdlVer, img and
  /// imgVer directly, so both names always hold the same value.
  /// </summary>
  public string model
  {
    get
    {
      return mdl;
    }
    set
    {
      mdl = value;
    }
  }

  public int modelVersion
  {
    get
    {
      return mdlVer;
    }
    set
    {
      mdlVer = value;
    }
  }

  public string image
  {
      get
      {
        return img;
      }
      set
      {
        img = value;
      }
  }

  public int imageVersion
  {
    get
    {
      return imgVer;
    }
    set
    {
      imgVer = value;
    }
  }

  /// <summary>
  /// Casts the stored int without checking it, so a value that is not defined in RARITY_TYPE still
  /// comes back as that number.
  /// </summary>
  public RARITY_TYPE GetRarity()
  {
    return (RARITY_TYPE)rarity;
  }

  /// <summary>
  /// Integer division drops the remainder: an underlying value of 45 gives 4, and 40 also gives 4.
  /// </summary>
  public static int GetRarityIndex( RARITY_TYPE rarity )
  {
    return (int)rarity / 10;
  }
  
}

[Serializable]
public class ElementPieceModel {
  public int                      id;
  public string                             img;
  public int                                imgVer;
  public ElementSlotShapeModel              slotShape;

  public ElementPieceModel() : base() {

  }

  public string image
  {
      get
      {
        return img;
      }
      set
      {
        img = value;
      }
  }

  public int imageVersion
  {
    get
    {
      return imgVer;
    }
    set
    {
      imgVer = value;
    }
  }
}

[Serializable]
public class ElementSlotModel {
  public int                                sIndex;
  public int                                eId;
  public string                             eName;
  public bool                               canRmv;
  public List<ElementPieceModel>            pieces;

  public ElementSlotModel() : base() {

  }

  /// <summary>
  /// Read-only views of the serialized fields; once deserialized, nothing in this class changes
  /// them.
  /// </summary>
  public int slotIndex {
    get {
      return sIndex;
    }
  }

  public int elementId {
    get {
      return eId;
    }
  }

  public string elementName {
    get {
      return eName;
    }
  }
  public bool canRemove {
    get {
      return canRmv;
    }
  }
}

[Serializable]
public class ElementSlotShapeModel {
  public int                                id;
  public string                             img;
  public int                                imgVer;

  public ElementSlotShapeModel() : base() {

  }

  public string image
  {
      get
      {
        return img;
      }
      set
      {
        img = value;
      }
  }

  public int imageVersion
  {
    get
    {
      return imgVer;
    }
    set
    {
      imgVer = value;
    }
  }
}

[Serializable]
public class EvolveRequireElementModel {
  public int                                id;
  public int                                count;
  public int                                evolveCount;
  public int                                categoryId;
  public int                                rarity;
  public string                             img;
  public int                                imgVer;
  public List<SkillModel>                   skills;

  public EvolveRequireElementModel() : base() {

  }

  public string image
  {
      get
      {
        return img;
      }
      set
      {
        img = value;
      }
  }

  public int imageVersion
  {
    get
    {
      return imgVer;
    }
    set
    {
      imgVer = value;
    }
  }

  /// <summary>
  /// Copies id, rarity, image, image version and skills; count comes from evolveCount rather than
  /// count, and every other field stays at its default. The skills list is shared, not copied.
  /// </summary>
  public ElementModel ToElementModel() {
    ElementModel model = new ElementModel();
    model.id = id;
    model.count = evolveCount;
    model.rarity = rarity;
    model.image = image;
    model.imageVersion = imageVersion;
    model.skills = skills;
    return model;
  }
}
