/// <summary>
/// Maps the cockatrice's animation state names, including its attack and petrify names, to animator
/// triggers with the same names, and passes any other name to the base mapping. This way the Play
/// calls in the cockatrice states resolve to their own triggers.
/// </summary>
public class Logic_Cockatrice_Animation : CharacterAnimation
{
    public Cockatrice Owner { get { return (Cockatrice)base.Owner; } }

    protected override string _GetTrigger(string stateName)
    {
        switch (stateName)
        {
            case "Wait":
                return "Wait";
            case "Damage":
                return "Damage";
            case "Dead":
                return "Dead";
            case "Charge":
                return "Charge";
            case "Peck":
                return "Peck";
            case "Kick":
                return "Kick";
            case "Tail":
                return "Tail";
            case "Petrify_Prepare":
                return "Petrify_Prepare";
            case "Petrify_Execute":
                return "Petrify_Execute";
            default:
                return base._GetTrigger(stateName);
        }
    }
}
