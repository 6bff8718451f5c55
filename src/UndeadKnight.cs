/// <summary>
/// The undead knight (and its variants and the skeleton reapers): a monster whose HP reaching zero
/// only downs it with its core showing; unless the core is broken it rises again on its next
/// turn.
/// </summary>
public class UndeadKnight : Monster
{
	private readonly ResurrectionTrigger _resurrectionTrigger = new ResurrectionTrigger();
	private UndeadKnightCore _core;

	public new UndeadKnightParameter Parameter { get { return (UndeadKnightParameter)base.Parameter; } }

	public new UndeadKnightSEParameter SEParam { get { return (UndeadKnightSEParameter)monster_separameter; } }

	public new Logic_UndeadKnight_Effect Effect { get { return (Logic_UndeadKnight_Effect)base.Effect; } }

	public ResurrectionTrigger ResurrectionTrigger { get { return _resurrectionTrigger; } }

	public UndeadKnightCore Core { get { return _core ?? (_core = new UndeadKnightCore(this)); } }

	public override ICharacterAI AddAI()
	{
		var ai = GetComponent<UndeadKnightAI>();
		if (ai != null)
			return ai;

		return gameObject.AddComponent<UndeadKnightAI>();
	}
}
