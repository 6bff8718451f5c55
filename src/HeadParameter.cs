/// <summary>
/// The parameters of an equipped head piece: its skills and material.
/// </summary>
[System.Serializable]
public class HeadParameter : EquipmentParameter
{
}
