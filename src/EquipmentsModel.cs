/*
 * Serializable collection of equipment, together with synergy rates, combination rates, synergy
 * combinations and an item exposed through a read-only property. Besides holding these lists, it
 * removes equipment by id, counts equipment that is not plain using EquipmentModel.IsPlain, and
 * looks up the rate for a pair of materials. Each of these methods reads or changes the equipments
 * or compoRates list directly and expects it to be non-null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class EquipmentsModel  : BaseModel<EquipmentsModel > {
  public List<EquipmentModel> equipments;
  public List<int> synergyRate;
  public List<CompoRateModel>  compoRates;
  public List<SynergyCombinationModel> synergyCombinations;
  public ItemModel egci;
  public ItemModel elquipmentGenderChangeItem { get { return egci; } }

  public EquipmentsModel() : base() {

  }

  public EquipmentsModel(List<EquipmentModel> equipments, List<int> synergyRate,
    List<CompoRateModel> compoRates, List<SynergyCombinationModel> synergyCombinations,
    ItemModel equipmentGenderChangeItem)  {
    this.equipments = equipments;
    this.synergyRate = synergyRate;
    this.compoRates = compoRates;
    this.synergyCombinations = synergyCombinations;
    egci = equipmentGenderChangeItem;
  }

  /// <summary>
  /// Removes only the first entry with the matching id; if none matches, the list is left
  /// unchanged.
  /// </summary>
  public override void Remove(int id)
  {
    var target = equipments.Where ( c => c.id == id ).FirstOrDefault ();
    if ( target != null )
    {
      equipments.Remove ( target );
    }
  }

  public int WithoutPlainCount()
  {
    var eqList = equipments.FindAll ( x => !x.IsPlain () );
    return eqList.Count ();
  }

  /// <summary>
  /// Returns the rate of the first entry whose baseMaterial equals equipmentMaterial and whose
  /// pairMaterial equals itemMaterial; for example, entries (1,2,30) and (1,3,50) with arguments 1
  /// and 3 return 50, and no match returns 0.
  /// </summary>
  public int GetCompoRate ( int equipmentMaterial, int itemMaterial ) {
    foreach ( CompoRateModel rate in compoRates.Where ( x => {
          return x.baseMaterial == equipmentMaterial;
        } ) ) {
      if ( itemMaterial == rate.pairMaterial ) {
        return rate.rate;
      }
    }

    return 0;
  }

}
