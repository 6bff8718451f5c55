/// <summary>
/// Plays the IronGiant death sound, then runs the usual monster death handling.
/// </summary>
public class Logic_IronGiant_Status : Logic_Monster_Status
{
	public IronGiant Owner { get { return (IronGiant)base.Owner; } }

	protected override void Die( bool die_by_savedata = false )
	{
		this.Owner.Sound.PlayDie();
		base.Die( die_by_savedata );
	}
}
