/// <summary>
/// A character logic component whose Init override ignores the parameter and sets nothing up.
/// </summary>
public class Logic_Character_Coop : Logic_Character_Base{
	public override void Init(CharacterParameter parameter)
	{
	}
}
