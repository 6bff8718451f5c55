/// <summary>
/// Counts the turns a downed undead knight has left before it rises; null while none is pending.
/// </summary>
public class ResurrectionTrigger
{
	public int? RemainingTurnsToResurrect { get; set; }

	/// <summary>
	/// One turn passes; true (and no longer pending) when the knight is to rise now.
	/// </summary>
	public bool CountDown()
	{
		if (!RemainingTurnsToResurrect.HasValue)
			return false;

		RemainingTurnsToResurrect--;
		if (RemainingTurnsToResurrect > 0)
			return false;

		RemainingTurnsToResurrect = null;
		return true;
	}
}
