public class Logic_Mole_Status : Logic_Monster_Status
{

    public Mole Owner
    {
        get { return (Mole)base.Owner; }
    }

    #region implemented abstract members of Logic_Monster_Status

    protected override void Die(bool die_by_savedata = false)
    {
        // Base death handling always runs. The death effect is skipped when the death comes from
        // save data, so a restored dead mole shows no effect.
        base.Die(die_by_savedata);

        // NOTE: Skip Dying effect if this death is calling by savedata death
        if (!die_by_savedata)
        {
            Owner.Effect.DieEffect();
        }
    }

    #endregion

} // Logic_Mole_Status
