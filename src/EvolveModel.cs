/// <summary>
/// Result of an evolve: the player's refreshed data, the evolved equipment, the character used, an
/// over-limit flag, mannequin equipment and achievements.
/// </summary>
[System.Serializable]
public class EvolveModel : BaseModel<EvolveModel> {
  public MyModel my;						        // 操作対象の装備をしている自分自身の最新データ
  public EquipmentModel evolve;			        // 更新対象の装備情報
  public CharaModel chara;				        // エボルブで使用したキャラクター情報
  public bool overFlag;			// 剣の最大エボルブ数を超える場合はtrue
  public System.Collections.Generic.List<EquipmentModel> mannequinModels;	//マネキン装備一覧
  public AchievementModel achievement;		//実績
}
