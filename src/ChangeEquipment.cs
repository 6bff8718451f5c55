/// <summary>
/// Answer of an equipment change request: only the common error part.
/// </summary>
[System.Serializable]
public class ChangeEquipment : BaseModel<ChangeEquipment>
{
}
