/// <summary>
/// Response carrying the player's updated data and myext data.
/// </summary>
public class ExtendBoxModel : BaseModel<ExtendBoxModel> {
  public MyModel my;			//自身のデータ
  public MyExtModel myext;			//myextのデータ
  
  public ExtendBoxModel() {}
}
