/*
 * Sends direct damage into the frog's sleep bubble while FrogSleepState reports a bubble, and
 * passes every other operation to the base operator.
 */
using UnityEngine;
using System.Linq;

public class FrogOperator : CharacterOperator
{
    Frog _owner;
    FrogSleepState sleep_state;
    FrogSleepState SleepState
    {
        get
        {
            if (sleep_state == null)
            {
                sleep_state = GetComponent<FrogSleepState>();
            }

            return sleep_state;
        }
    }
    private bool isSleeping() {
        if (_owner==null) {
            _owner=GetComponent<Frog>();
        }
        var state=_owner.GetComponent<FrogSleepState>();
        return state.Bubble;
    }

    protected override bool ExecuteOperation(Operation operation) {
        if (operation is DirectDamageOperation && isSleeping()) {
            var op=(DirectDamageOperation)operation;
            // Damage is capped at DamageUtils.MAX_DAMAGE before it reaches the bubble; true is
            // returned without base handling.
            var dmg=(int)Mathf.Min(op.Damage,DamageUtils.MAX_DAMAGE);
            SleepState.DamageToBubble(op.Attacker,dmg);
            return true;            
        }
        return base.ExecuteOperation(operation);
    }
}
