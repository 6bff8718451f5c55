/*
 * Declares the IronGiant's effect set for the base effect logic. UniqueEffects yields the idle,
 * sword, magic, beam, charge and discharge effect paths from Parameter. The death effect is
 * overridden to do nothing.
 */
using System.Collections.Generic;

public class Logic_IronGiant_Effect : Logic_Character_Effect
{
	public IronGiant Owner { get { return (IronGiant)base.Owner; } }

	/// <summary>
	/// Left empty, so no death effect plays for this character.
	/// </summary>
	protected override void DieEffect()
	{
		
	}
	protected override IEnumerable<string> UniqueEffects
	{
		get
		{
			// The sword state activates IronGiant_Sword, which is part of this list.
			yield return Parameter.IronGiant_Idle;
			yield return Parameter.IronGiant_Sword;
			yield return Parameter.IronGiant_MagicFire;
			yield return Parameter.IronGiant_MagicFireExp;
			yield return Parameter.IronGiant_MagicDark;
			yield return Parameter.IronGiant_MagicDarkExp;
			yield return Parameter.IronGiant_Beam;
			yield return Parameter.IronGiant_Charge_01;
			yield return Parameter.IronGiant_Charge_02;
			yield return Parameter.IronGiant_Charge_03;
			yield return Parameter.IronGiant_Discharge;
		}
	}

	public override void Init( CharacterParameter parameter )
	{
		base.Init( parameter );
	}

	private void OnDisable()
	{
		
	}
}
