/*
 * Turns the Minotaur's guard on or off for one turn. Guard and Target are set before entry.
 * OnEnter either drops the guard at once, or faces the target and raises the guard after 0.5 s.
 * After 1 s it returns to WAIT and finishes the turn.
 */
using UnityEngine;

public class MinotaurGuardState : State<CharacterBase> {
    private CharacterBase target;
    private bool guard;

    public Minotaur Owner {
        get {
            return (Minotaur)base.Owner;
        }
    }

    public CharacterBase Target {
        get {
            return target;
        }
        set {
            target = value;
        }
    }

    public bool Guard {
        get {
            return guard;
        }
        set {
            guard = value;
        }
    }

    public override void OnEnter() {
        if (!guard) {
            Owner.Animation.StopGuard();
            Owner.Guard = false;
        } else if (guard) {
            // Turning toward the target is optional; the guard is raised even when no target is
            // set.
            if (target) {
                AIUtil.LookAtTarget(Owner, target, 0.5f);
            }

            UnityUtils.InvokeAfterSeconds(this, 0.5f, () => {
                Owner.Animation.PlayGuard();
                Owner.Guard = true;
            });
        }

        // Execute finish turn operation manually
        UnityUtils.InvokeAfterSeconds(this, 1f, () => {
            Owner.State.Change(Logic_Character_State.STATE.WAIT, execute_transition: true);
            Owner.Operator.ExecuteOperations(new FinishTurnOperation());
        });
    }

    public override void OnExit() {
        // Only the target is cleared on exit. Guard keeps its value until it is set again.
        target = null;
    }
}
