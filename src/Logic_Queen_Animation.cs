/// <summary>
/// Maps state names to animator trigger names for the queen. Each of the seven handled names
/// returns itself unchanged, and any other name falls through to the base CharacterAnimation
/// lookup.
/// </summary>
public class Logic_Queen_Animation : CharacterAnimation
{
    #region Queries

    public Queen Owner { get { return (Queen)base.Owner; } }

    #endregion Queries

    #region Implementations

    protected override string _GetTrigger(string stateName)
    {
        // クイーン
        switch (stateName) {
        case "Wait":
            return "Wait";
        case "Damage":
            return "Damage";
        case "Dead":
            return "Dead";
        case "Charge":
            return "Charge";
        case "Attack":
            return "Attack";
        case "Summon":
            return "Summon";
        case "SpreadPoison":
            return "SpreadPoison";
        }

        return base._GetTrigger(stateName);
    }

    #endregion Implementations
}
