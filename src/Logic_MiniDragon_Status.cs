/// <summary>
/// MiniDragon status that, after base death handling, plays the die effect unless die_by_savedata
/// is true.
/// </summary>
public class Logic_MiniDragon_Status : Logic_Monster_Status
{
    public MiniDragon Owner
    {
        get { return (MiniDragon)base.Owner; }
    }

    protected override void Die(bool die_by_savedata = false)
    {
        base.Die(die_by_savedata);
        if (!die_by_savedata)
        {
            Owner.Effect.DieEffect();
        }
    }
}
