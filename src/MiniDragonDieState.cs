/*
 * Mini dragon death ends the breath wait effect before the shared character death runs, so a
 * wind-up effect does not outlive the dragon.
 */
using UnityEngine;

public class MiniDragonDieState : State_Character_Die
{
    public MiniDragonDieState() : base()
    {
    }

    public new MiniDragon Owner
    {
        get { return (MiniDragon) base.Owner; }
    }

    public override void OnEnter()
    {
        Owner.Effect.BreathWaitEffect.End();
        base.OnEnter();
    }
}
