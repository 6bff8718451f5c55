/// <summary>
/// 石化状態。
/// </summary>
[StationaryState]
public class State_Character_Petrified : State<CharacterBase> {

	/// <summary>
	/// ステートが開始したときのコールバック関数。
	/// </summary>
	public override void OnEnter() {
		
		// A petrified character takes no action: it switches straight to WAIT, then ends the turn.
		Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
		
		Owner.Operator.ExecuteOperations(new FinishTurnOperation());
	}
}
