/// <summary>
/// Response to a follow action: a result string and player data.
/// </summary>
[System.Serializable]
public class FollowModel : BaseModel<FollowModel> {
  public string result;           // 処理結果
  public MyModel my;               // プレイヤー情報
}
