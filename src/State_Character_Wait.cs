/// <summary>
/// ターン待機中の処理。
/// </summary>
[StationaryState]
public class State_Character_Wait : State<CharacterBase> {
	
	/// <summary>
	/// コールバック関数: ステートの開始時に呼ばれます。
	/// </summary>
	public override void OnEnter() {
		
		base.OnEnter();

		this.Owner.StopRigidbody();
		// Frozen while waiting; OnExit unfreezes only characters that can be knocked back.
		this.Owner.FreezeRigidbody();

		Player player = this.Owner as Player;
		if (player != null) {
			Logic_Player_Input playerInput = player.GetComponent<Logic_Player_Input>();
			if (playerInput != null) {
				// Clears pending input for player characters; non-players skip this step.
				playerInput.ClearInput();
			}
		}
	}
	
	/// <summary>
	/// コールバック関数: ステートの終了時に呼ばれます。
	/// </summary>
	public override void OnExit() {

		if (this.Owner.CanKnockBack) {
			this.Owner.UnfreezeRigidbody();
		}

		// Every exit from waiting resets the animator to Idle.
		this.Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Idle"));
	}
}
