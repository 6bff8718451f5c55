/// <summary>
/// Minotaur status that, on death, also plays the owner's die effect unless the death comes from
/// restoring save data.
/// </summary>
public class Logic_Minotaur_Status : Logic_Monster_Status
	{
		public Logic_Minotaur_Status()
		{
		}

		public Minotaur Owner
		{
			get
			{
				return (Minotaur)base.Owner;
			}
		}

		protected override void Die(bool die_by_savedata = false)
		{
			base.Die(die_by_savedata);
			if (!die_by_savedata)
			{
				this.Owner.Effect.DieEffect();
			}
		}
	}
