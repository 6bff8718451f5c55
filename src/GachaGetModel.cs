/// <summary>
/// Result of receiving gacha equipment, with achievements, extension data, a present-box flag and a
/// retry token.
/// </summary>
public class GachaGetModel : BaseModel<GachaGetModel> {
  public System.Collections.Generic.List<EquipmentModel> equipments;						//ガチャで生成された装備
  public AchievementModel achievement;													//実績
  public UserMyExtModel myExt;																//プレゼントボックスに含まれているとき、isPresentはtrue。
  public bool isPresent;															        //プレゼントボックスに含まれているか
  public string retryToken;                                                 //リトライトークン
}
