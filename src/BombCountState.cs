/// <summary>
/// On entry it lowers count, shows the effect for the new number and plays the countdown sound.
/// After the effect's longest duration it either explodes and ends the turn, when count has reached
/// zero, or ends the turn and returns to WAIT.
/// </summary>
public class BombCountState : State<CharacterBase>
{
    public override void OnEnter()
    {
        Bomb owner = Owner as Bomb;
        owner.count--;

        var effect = owner.Effect.CountDownEffect(owner.count);

        // Using the effect's length as the delay holds the outcome back until the number effect
        // has finished.
        float delay = effect.GetMaxDuration();

        owner.Sound.PlayCountDown();

        AIUtil.InvokeAfterSeconds(owner, () =>
        {

            // For example, entering with count 1 lowers it to 0, so this branch queues the
            // explosion.
            if (owner.count <= 0)
            {
                owner.Operator.ExecuteOperations(new BombExplosionOperations(), new FinishTurnOperation());

            }
            else
            {
                owner.Operator.ExecuteOperations(new FinishTurnOperation());
                owner.State.Change(Logic_Character_State.STATE.WAIT);
            }

        }, delay);


    }
    public override void OnExit()
    {

    }
}
