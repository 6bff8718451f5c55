/// <summary>
/// The roar every mini dragon gives when it appears; it then waits for its turn.
/// </summary>
public class MiniDragonRoarState : State<CharacterBase>
{
	const float ROAR_TIME = 1.5f;

	public override void OnEnter()
	{
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Roar"), true);
		UnityUtils.InvokeAfterSeconds(this, ROAR_TIME, () =>
		{
			Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Roar"), false);
			Owner.State.Change(Logic_Character_State.STATE.WAIT);
		});
	}
}
