/// <summary>
/// Result of a gacha draw: the created equipment and achievements.
/// </summary>
public class GachaDrawModel : BaseModel<GachaDrawModel> {
	public System.Collections.Generic.List<EquipmentModel> equipments;	//ガチャで生成された装備
  public AchievementModel achievement;                       //実績
}
