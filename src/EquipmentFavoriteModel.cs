/// <summary>
/// Response model that carries a single string result.
/// </summary>
public class EquipmentFavoriteModel : BaseModel<EquipmentFavoriteModel> {
	public string result;

	public EquipmentFavoriteModel() : base() {
		
	}
}
