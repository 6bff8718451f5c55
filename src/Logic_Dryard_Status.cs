/// <summary>
/// Die only forwards its argument to the base monster status.
/// </summary>
public class Logic_Dryard_Status : Logic_Monster_Status
{
    public Dryard Owner { get { return (Dryard)base.Owner; } }

    protected override void Die(bool die_by_savedata = false)
    {
        base.Die(die_by_savedata);
    }
}
