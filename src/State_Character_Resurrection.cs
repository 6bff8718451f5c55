/*
 * Player state that spends one revive reservation. If the reservation is missing or inactive, or
 * has no uses left, the player just returns to WAIT. Otherwise bad statuses are cleared, the use
 * count drops by one and the Dead animator flag is set. The player then goes back to its previous
 * state, and the turn ends if it is this player's.
 */
using UnityEngine;

/// <summary>
/// 復活時の処理
/// </summary>
public class State_Character_Resurrection : StateWithSession {

	Player _owner;
	public Player Owner { get { return this._owner; } }

	private void Awake() {
		this._owner = this.GetComponent<Player>();
	}
	
	public override void OnEnter() {

		if (null == this._owner) {
			return;
		}
		if (null == this._owner.CachedReviveReservation) {
			this._owner.State.Change(Logic_Character_State.STATE.WAIT, true);
			return;
		}
		if (!this._owner.CachedReviveReservation.IsActive || 0 >= this._owner.CachedReviveReservation.EnabledCount) {
			this._owner.State.Change(Logic_Character_State.STATE.WAIT, true);
			return;
		}
		
		// 正常ステータスに戻す
		this._owner.CancelAllBadStatus();
		
		this._owner.CachedReviveReservation.UpdateCollider(false);
		this._owner.CachedReviveReservation.EnabledCount--;
		this._owner.SpeedCounter.Priority = 21;
		
		this.Owner.CacheAnimator.SetBool (AnimatorHashes.GetHash ("Dead"), true);
		this._owner.CachedReviveReservation.Reservation();
		this._owner.Status.m_Resurrection = true;
		this.Owner.Operator.ExecuteOperations(new CharacterStateOperation()
		{
			State = this.Owner.State.Prev
		});
		// The turn is finished only when the resurrected player is the current character.
		if (Singleton<BattleManager>.I.CurrentCharacter.Equals(this._owner)) {
			this._owner.Operator.ExecuteOperations(new FinishTurnOperation());
		}
	}
	
	public override void OnExit() {
		this.Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Dead"), false);
		base.OnExit();
	}
}
