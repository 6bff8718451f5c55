/// <summary>
/// Response model that holds one equipment record in equip.
/// </summary>
public class EquipmentShowDetailModel : BaseModel<EquipmentShowDetailModel> {

  public EquipmentModel         equip;

  public EquipmentShowDetailModel() : base() {

  }
}
