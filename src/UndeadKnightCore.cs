/// <summary>
/// The undead knight's core: shown (with its ghost effect) while the knight lies downed, hidden
/// again when it rises.
/// </summary>
public class UndeadKnightCore
{
	private readonly UndeadKnight _owner;

	public UndeadKnightCore(UndeadKnight owner)
	{
		_owner = owner;
	}

	public void Reveal()
	{
		_owner.Effect.CoreEffect.Begin();
	}

	public void Conceal()
	{
		_owner.Effect.CoreEffect.End();
	}
}
