/// <summary>
/// 空の状態を表すステート。
/// </summary>
public class State_Character_Empty : State<CharacterBase> {
}
