/// <summary>
/// Queen status over monster status; the Die override forwards directly to the base and passes
/// die_by_savedata along unchanged.
/// </summary>
public class Logic_Queen_Status : Logic_Monster_Status
{
    #region Queries

    public Queen Owner { get { return (Queen)base.Owner; } }

    #endregion Queries

    #region Commands

    protected override void Die(bool die_by_savedata = false)
    {
        base.Die(die_by_savedata);
    }

    #endregion Commands
}
