/// <summary>
/// Tail attack deals a single ice hit at TailElementAttackPower.
/// </summary>
public class WindDragonTailAttackState : DragonTailAttackState
{
	protected override AttackInfo[] GetTailAttackElem()
	{
		return new AttackInfo[]
		{
			new AttackInfo
			{
				Attack = this.TailElementAttackPower,
				Attributes = AttackAttributes.Ice
			}
		};
	}
}
