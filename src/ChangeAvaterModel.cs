/// <summary>
/// Answer of "/chara/changeavatar": the character with its new look.
/// </summary>
[System.Serializable]
public class ChangeAvaterModel : BaseModel<ChangeAvaterModel>
{
	public CharaModel chara;
}
