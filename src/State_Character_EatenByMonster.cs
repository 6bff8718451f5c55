/// <summary>
/// 狼に食べられたときのステート。
/// </summary>
/// <remarks>
/// ローグライクの時のみ使われるステート。
/// </remarks>
public class State_Character_EatenByMonster : State<CharacterBase> {

	/// <summary>
	/// ステートが開始したときのコールバック関数。
	/// </summary>
	public override void OnEnter() {
		
		// Switches to waiting before the turn is finished, so the character is already in its idle
		// state when the next turn starts.
		Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
		
		Owner.Operator.ExecuteOperations(new FinishTurnOperation());
	}
}
