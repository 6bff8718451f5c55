/// <summary>
/// キャラクターのスタンが開始した瞬間のステート。
/// </summary>
public class State_Character_Stunned : State<CharacterBase> {
	
	/// <summary>
	/// コールバック関数: ステートの開始時に呼ばれます。
	/// </summary>
	public override void OnEnter() {
		
		// Only the base handling runs here; nothing is specific to the moment of stunning.
		base.OnEnter();
	}
	
	/// <summary>
	/// コールバック関数: ステートの終了時に呼ばれます。
	/// </summary>
	public override void OnExit() {
		
		base.OnExit();
	}
}
