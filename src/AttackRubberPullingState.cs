/*
 * Handles the player's aiming phase before an attack. While the rubber is pulled, it shows the
 * waiting animation and dust effect and closes the turn list; on release, it launches the attack
 * state for the weapon type. _completed guards every rubber callback, so nothing runs after a
 * countdown-death turn, after release or after exit. When a Logic_Player_AttackTutorial is
 * present, the release must match the tutorial's direction and power, or the pull is cancelled.
 */
using UnityEngine;

public class AttackRubberPullingState : State_Player_RubberPulling {
	/// <summary>
	/// True once the pull is resolved: set on a countdown-death turn, on release and on exit, and
	/// cleared on normal entry or after a failed tutorial shot.
	/// </summary>
	private bool _completed;
    private Menu_TurnList turnList;
    /// <summary>
    /// Cleared on the first exit, so the battle-start voice plays only on this instance's first
    /// entry.
    /// </summary>
    private bool first_turn = true;

    public bool FirstTurn { get { return first_turn; } }

    ComboCounter ComboCounter { get { return Owner.ComponentCache.GetComponent<ComboCounter>(false); } }

	// Update is called once per frame
	protected override void Update () {
		base.Update ();
    }

	public override void OnEnter () {
		base.OnEnter ();
		
		Player player = Owner as Player;
		
		// 攻撃直前でターンが終了したら攻撃を行わず終了
		if ( player != null && player.Status.IsCountDownDeathInvokeTurn ) {
			_completed = true;
			return ;
		}

		if (player != null && player.WeaponControl != null) {
			player.WeaponControl.SetParent(player.CharacterGenerator.RightWeaponNull);
			player.WeaponControl.SetEffectCenter(null);
            if (first_turn) { player.Sound.PlayVoice(Singleton<Sounds>.I.VoiceParameter.battle_start); }
        }
        // The body stays stopped and frozen while aiming; release unfreezes it before the attack
        // state takes over.
        Owner.StopRigidbody();
        Owner.FreezeRigidbody();
        GUIManager.GetMenu<Menu_FaceInGame>(false).UpdateUI();
        turnList = GUIManager.GetMenu<Menu_TurnList>(false);
        if (Owner.Sync != null) {
            // Sync stays off for the whole pull and is switched back on in OnExit.
            Owner.Sync.enabled = false;
        }
        _completed = false;
	}

	public override void OnExit () {
		base.OnExit ();

		first_turn = false;
		
        // WaitLoopエフェクトを終了させます
        if ( EffectPlayer ) {
            EffectPlayer.GetLoopedEffect( RubberEffectID.AttackWaitingDust ).End();
        }

        if (Owner.Sync != null) {
            Owner.Sync.enabled = true;
        }
		
		_completed = true;
    }

	protected override void OnRubberPull () {
		if (_completed) return;

		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash ("AttackWait"), true );

		/* ターンリストを閉じる */
		turnList.CloseTurnList(null);

		// チャージ時間に対応するWaitLoopエフェクトを再生
		if ( EffectPlayer ) {
			EffectPlayer.GetLoopedEffect( RubberEffectID.AttackWaitingDust ).Begin();
		}
	}

	protected override void OnRubberCancel () {
		if (_completed) return;

		Owner.CacheAnimator.SetBool (AnimatorHashes.GetHash ("AttackWait"), false);

		/* ターンリストを開く */
		turnList.OpenTurnList(false);
		
		// Waitingエフェクトを除去
		if ( EffectPlayer ) {
			EffectPlayer.GetLoopedEffect( RubberEffectID.AttackWaitingDust ).End();
		}
	}

	protected override void OnRubberRelease () {
		if (_completed) return;
		Owner.UnfreezeRigidbody();
		_completed = true;
		
		/* ターンリストを閉じる */
		turnList.CloseTurnList(null);
		
        // Waitingエフェクトを除去
        if ( EffectPlayer ) {
            EffectPlayer.GetLoopedEffect( RubberEffectID.AttackWaitingDust ).End();
        }

        /* ここでアンドゥ出来ない */
		Logic_Player_AttackTutorial logic = Owner.GetComponent<Logic_Player_AttackTutorial>();
		if (logic) {
			// Example: aiming 45 degrees off the tutorial direction with power 1.2 against 1.0
			// passes both checks (45 <= 60, 0.2 <= 0.7); 61 degrees, or a power gap of 0.8, fails.
			if (Vector3.Angle (Owner.Move.MoveDir, logic.AttackDirection) <= 60f
				&& Mathf.Abs(this.Sling.Power - logic.Power) <= 0.7f) {
				// On success, the shot snaps to the tutorial's exact direction and power.
				SetAttackDirection (logic.AttackDirection);
				this.Sling.RawPower = logic.Power;
				logic.OnAttackSucceeded();
				ChangeIntoAttackState ();
			}
			else {
				// Clearing _completed before the cancel lets the player pull again.
				_completed = false;
				CancelRubberPulling ();
				logic.OnAttackFailed (Owner.Move.MoveDir, this.Sling.Power);
				return;
			}
		} else {
			ChangeIntoAttackState ();
        	// The last-attacked turn is recorded only on the non-tutorial path.
        	Owner.TurnNumberLastAttacked = Singleton<BattleManager>.I.TurnNo;
		}
    }

	private void ChangeIntoAttackState () {
		// A weapon type outside these five leaves the player in this state.
		switch (Owner.ComponentCache.GetComponent<WeaponControl>(true).Type) {
		case WeaponParameter.TYPE.BLADE :
			Owner.State.Change (Logic_Character_State.STATE.PLAYER_ATTACK_BLADE, true);
			break;
		case WeaponParameter.TYPE.GLOVE :
			Owner.State.Change (Logic_Character_State.STATE.PLAYER_ATTACK_GLOVE, true);
			break;
		case WeaponParameter.TYPE.HAMMER :
			Owner.State.Change (Logic_Character_State.STATE.PLAYER_ATTACK_HAMMER, true);
			break;
		case WeaponParameter.TYPE.LANCE :
			Owner.State.Change (Logic_Character_State.STATE.PLAYER_ATTACK_LANCE, true);
			break;
		case WeaponParameter.TYPE.ROD :
			Owner.State.Change (Logic_Character_State.STATE.PLAYER_ATTACK_ROD, true);
			break;
		}
	}
	
	void SetAttackDirection (Vector3 direction) {
		Owner.Move.MoveDir = direction;
		Owner.CacheTrans.rotation = Quaternion.LookRotation(direction);
	}
}
