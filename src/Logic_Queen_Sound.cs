/// <summary>
/// Supplies the queen's sound keys from the owner's QueenSEParameter. The idle, damage and die keys
/// override the monster sound base, and two extra public methods play the spread-poison and summon
/// keys through the inherited PlaySE.
/// </summary>
public class Logic_Queen_Sound : Logic_Monster_Sound
{
    #region Queries

    public Queen Owner
    {
        get { return (Queen)base.Owner; }
    }

    #endregion Queries

    #region Implementations

    protected override string IdleSE { get { return Owner.SEParam.Queen_Idle; } }
    protected override string DamageSE { get { return Owner.SEParam.Queen_Damage; } }
    protected override string DieSE { get { return Owner.SEParam.Queen_Die; } }

    #endregion Implementations

    #region SE

    public void PlaySE_SpreadPoison()
    {
        PlaySE(Owner.SEParam.Queen_SpreadPoison);
    }

    public void PlaySE_Summon()
    {
        PlaySE(Owner.SEParam.Queen_Summon);
    }

    #endregion SE
}
