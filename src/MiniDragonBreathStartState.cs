/*
 * Begins a mini dragon's breath wind-up by setting the animator flag, starting the wait effect and
 * making it follow the mouth. After 1 s it switches to the breath-wait state and ends the turn,
 * leaving the attack itself for a later turn.
 */
using UnityEngine;

public class MiniDragonBreathStartState : State<CharacterBase>
{
	public MiniDragonBreathStartState() : base()
    {
    }

    public MiniDragon Owner
    {
        get { return (MiniDragon)base.Owner; }
    }

    public override void OnEnter()
    {
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("BreathStart"), true);
		Owner.Effect.BreathWaitEffect.Begin();
		Owner.Effect.BreathWaitEffect.EffectInstance.GetComponent<Chaser>(true).ChangeTarget( Owner.Mouth );

		// 決められた秒数後に必殺待機状態へ
        this.InvokeAfterSeconds(1f, () =>
		{
            Owner.State.Change(Logic_Character_State.STATE.MINI_DRAGON_BREATH_WAIT, true);
            Owner.Operator.ExecuteOperations(new FinishTurnOperation());
		});
	}
}
