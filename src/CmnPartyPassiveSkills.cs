/*
 * Declares passive skills that raise attack, defence or maximum HP only when a specific piece of
 * the target player's equipment is made of a given material, along with party versions and
 * combined skills. Three abstract bases gate the inherited Apply: attack checks the weapon slot,
 * defence checks the body slot, and maximum HP checks the head slot. Each compares that slot's
 * integer Material with the enum value returned by the abstract type property. Concrete Bone,
 * Crystal, Darklight, Iron and Wood classes supply that value. Party classes either subclass one
 * skill unchanged, adding attributes, or derive from MixedPassiveSkillBase and list component
 * skill types in mixTypes; the last group mixes movement, quick, sling and HP skills with no
 * material limit.
 */
using System;

/// <summary>
/// Adds only attributes: Apply is inherited from BoneDefPassiveSkill, so the buff still requires
/// Bone body equipment on the target.
/// </summary>
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Defence)]
[SkillAttributes.PartyPassiveSkill]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Bone)]
public class BoneDefPartyPassiveSkill : BoneDefPassiveSkill
{
}

/// <summary>
/// Combines Bone maximum HP with Bone defence; the StatusUp flags are joined with bitwise or so the
/// attribute reports both stats.
/// </summary>
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.HP | SkillAttributes.StatusUp.Type.Defence)]
[SkillAttributes.PartyPassiveSkill]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Bone)]
public class BoneMaxHPDefPartyPassiveSkill : MixedPassiveSkillBase
{
	/// <summary>
	/// Lists the non-party component types; their own Apply methods check the head and body slots
	/// respectively against Bone.
	/// </summary>
	public override Type[] mixTypes
	{
		get
		{
			// A new array is built on every get, so each caller receives a separate instance.
			return new Type[2]
			{
				typeof(BoneMaxHPPassiveSkill),
				typeof(BoneDefPassiveSkill)
			};
		}
	}
}

/// <summary>
/// Same Bone head-slot check as BoneMaxHPPassiveSkill; only the party attribute is added, and
/// attribute order carries no meaning.
/// </summary>
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.HP)]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Bone)]
[SkillAttributes.PartyPassiveSkill]
public class BoneMaxHPPartyPassiveSkill : BoneMaxHPPassiveSkill
{
}

/// <summary>
/// Crystal attack plus defence: the weapon and body slots are each tested against Crystal by their
/// own component class.
/// </summary>
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Crystal)]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Attack | SkillAttributes.StatusUp.Type.Defence)]
[SkillAttributes.PartyPassiveSkill]
public class CrystalAtkDefPartyPassiveSkill : MixedPassiveSkillBase
{
	public override Type[] mixTypes
	{
		get
		{
			return new Type[2]
			{
				typeof(CrystalAtkPassiveSkill),
				typeof(CrystalDefPassiveSkill)
			};
		}
	}
}

/// <summary>
/// Three-part Crystal skill; a target with a Crystal weapon but non-Crystal head and body meets
/// only the attack component's condition.
/// </summary>
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Crystal)]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Attack | SkillAttributes.StatusUp.Type.HP | SkillAttributes.StatusUp.Type.Defence)]
[SkillAttributes.PartyPassiveSkill]
public class CrystalAtkMaxHPDefPartyPassiveSkill : MixedPassiveSkillBase
{
	public override Type[] mixTypes
	{
		get
		{
			// The declared length 3 must equal the initializer count, otherwise the array
			// expression does not compile.
			return new Type[3]
			{
				typeof(CrystalAtkPassiveSkill),
				typeof(CrystalMaxHPPassiveSkill),
				typeof(CrystalDefPassiveSkill)
			};
		}
	}
}

/// <summary>
/// Crystal attack plus maximum HP, gated on the weapon and head slots.
/// </summary>
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Crystal)]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Attack | SkillAttributes.StatusUp.Type.HP)]
[SkillAttributes.PartyPassiveSkill]
public class CrystalAtkMaxHPPartyPassiveSkill : MixedPassiveSkillBase
{
	public override Type[] mixTypes
	{
		get
		{
			return new Type[2]
			{
				typeof(CrystalAtkPassiveSkill),
				typeof(CrystalMaxHPPassiveSkill)
			};
		}
	}
}

/// <summary>
/// Inherits the Crystal weapon check unchanged; only marked as a party skill.
/// </summary>
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Attack)]
[SkillAttributes.PartyPassiveSkill]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Crystal)]
public class CrystalAtkPartyPassiveSkill : CrystalAtkPassiveSkill
{
}

/// <summary>
/// Inherits the Crystal body-slot check unchanged.
/// </summary>
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Crystal)]
[SkillAttributes.PartyPassiveSkill]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Defence)]
public class CrystalDefPartyPassiveSkill : CrystalDefPassiveSkill
{
}

/// <summary>
/// Crystal maximum HP plus defence, gated on the head and body slots.
/// </summary>
[SkillAttributes.PartyPassiveSkill]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.HP | SkillAttributes.StatusUp.Type.Defence)]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Crystal)]
public class CrystalMaxHPDefPartyPassiveSkill : MixedPassiveSkillBase
{
	public override Type[] mixTypes
	{
		get
		{
			return new Type[2]
			{
				typeof(CrystalMaxHPPassiveSkill),
				typeof(CrystalDefPassiveSkill)
			};
		}
	}
}

/// <summary>
/// Inherits the Crystal head-slot check unchanged.
/// </summary>
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Crystal)]
[SkillAttributes.PartyPassiveSkill]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.HP)]
public class CrystalMaxHPPartyPassiveSkill : CrystalMaxHPPassiveSkill
{
}

/// <summary>
/// Darklight attack plus defence, checked on weapon and body.
/// </summary>
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Darklight)]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Attack | SkillAttributes.StatusUp.Type.Defence)]
[SkillAttributes.PartyPassiveSkill]
public class DarklightAtkDefPartyPassiveSkill : MixedPassiveSkillBase
{
	public override Type[] mixTypes
	{
		get
		{
			return new Type[2]
			{
				typeof(DarklightAtkPassiveSkill),
				typeof(DarklightDefPassiveSkill)
			};
		}
	}
}

/// <summary>
/// All three Darklight stat components; each is gated on its own slot.
/// </summary>
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Darklight)]
[SkillAttributes.PartyPassiveSkill]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Attack | SkillAttributes.StatusUp.Type.HP | SkillAttributes.StatusUp.Type.Defence)]
public class DarklightAtkMaxHPDefPartyPassiveSkill : MixedPassiveSkillBase
{
	public override Type[] mixTypes
	{
		get
		{
			return new Type[3]
			{
				typeof(DarklightAtkPassiveSkill),
				typeof(DarklightMaxHPPassiveSkill),
				typeof(DarklightDefPassiveSkill)
			};
		}
	}
}

/// <summary>
/// Darklight attack plus maximum HP, checked on weapon and head.
/// </summary>
[SkillAttributes.PartyPassiveSkill]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Attack | SkillAttributes.StatusUp.Type.HP)]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Darklight)]
public class DarklightAtkMaxHPPartyPassiveSkill : MixedPassiveSkillBase
{
	public override Type[] mixTypes
	{
		get
		{
			return new Type[2]
			{
				typeof(DarklightAtkPassiveSkill),
				typeof(DarklightMaxHPPassiveSkill)
			};
		}
	}
}

/// <summary>
/// Party marker over the Darklight weapon-gated attack skill.
/// </summary>
[SkillAttributes.PartyPassiveSkill]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Darklight)]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Attack)]
public class DarklightAtkPartyPassiveSkill : DarklightAtkPassiveSkill
{
}

/// <summary>
/// Party marker over the Darklight body-gated defence skill.
/// </summary>
[SkillAttributes.PartyPassiveSkill]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Defence)]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Darklight)]
public class DarklightDefPartyPassiveSkill : DarklightDefPassiveSkill
{
}

/// <summary>
/// Darklight maximum HP plus defence, checked on head and body.
/// </summary>
[SkillAttributes.PartyPassiveSkill]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.HP | SkillAttributes.StatusUp.Type.Defence)]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Darklight)]
public class DarklightMaxHPDefPartyPassiveSkill : MixedPassiveSkillBase
{
	public override Type[] mixTypes
	{
		get
		{
			return new Type[2]
			{
				typeof(DarklightMaxHPPassiveSkill),
				typeof(DarklightDefPassiveSkill)
			};
		}
	}
}

/// <summary>
/// Party marker over the Darklight head-gated HP skill.
/// </summary>
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.HP)]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Darklight)]
[SkillAttributes.PartyPassiveSkill]
public class DarklightMaxHPPartyPassiveSkill : DarklightMaxHPPassiveSkill
{
}

/// <summary>
/// Iron attack plus defence, checked on weapon and body.
/// </summary>
[SkillAttributes.PartyPassiveSkill]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Iron)]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Attack | SkillAttributes.StatusUp.Type.Defence)]
public class IronAtkDefPartyPassiveSkill : MixedPassiveSkillBase
{
	public override Type[] mixTypes
	{
		get
		{
			return new Type[2]
			{
				typeof(IronAtkPassiveSkill),
				typeof(IronDefPassiveSkill)
			};
		}
	}
}

/// <summary>
/// All three Iron stat components, one slot check each.
/// </summary>
[SkillAttributes.PartyPassiveSkill]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Iron)]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Attack | SkillAttributes.StatusUp.Type.HP | SkillAttributes.StatusUp.Type.Defence)]
public class IronAtkMaxHPDefPartyPassiveSkill : MixedPassiveSkillBase
{
	public override Type[] mixTypes
	{
		get
		{
			return new Type[3]
			{
				typeof(IronAtkPassiveSkill),
				typeof(IronMaxHPPassiveSkill),
				typeof(IronDefPassiveSkill)
			};
		}
	}
}

/// <summary>
/// Iron attack plus maximum HP, checked on weapon and head.
/// </summary>
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Iron)]
[SkillAttributes.PartyPassiveSkill]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Attack | SkillAttributes.StatusUp.Type.HP)]
public class IronAtkMaxHPPartyPassiveSkill : MixedPassiveSkillBase
{
	public override Type[] mixTypes
	{
		get
		{
			return new Type[2]
			{
				typeof(IronAtkPassiveSkill),
				typeof(IronMaxHPPassiveSkill)
			};
		}
	}
}

/// <summary>
/// Party marker over the Iron weapon-gated attack skill.
/// </summary>
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Attack)]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Iron)]
[SkillAttributes.PartyPassiveSkill]
public class IronAtkPartyPassiveSkill : IronAtkPassiveSkill
{
}

/// <summary>
/// Party marker over the Iron body-gated defence skill.
/// </summary>
[SkillAttributes.PartyPassiveSkill]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Defence)]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Iron)]
public class IronDefPartyPassiveSkill : IronDefPassiveSkill
{
}

/// <summary>
/// Iron maximum HP plus defence, checked on head and body.
/// </summary>
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Iron)]
[SkillAttributes.PartyPassiveSkill]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.HP | SkillAttributes.StatusUp.Type.Defence)]
public class IronMaxHPDefPartyPassiveSkill : MixedPassiveSkillBase
{
	public override Type[] mixTypes
	{
		get
		{
			return new Type[2]
			{
				typeof(IronMaxHPPassiveSkill),
				typeof(IronDefPassiveSkill)
			};
		}
	}
}

/// <summary>
/// Party marker over the Iron head-gated HP skill.
/// </summary>
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.HP)]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Iron)]
[SkillAttributes.PartyPassiveSkill]
public class IronMaxHPPartyPassiveSkill : IronMaxHPPassiveSkill
{
}

/// <summary>
/// Attack skill gated on a Bone weapon; Apply compares against the type property, while the
/// attribute repeats the same material, so the two should be kept equal.
/// </summary>
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Attack)]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Bone)]
public class BoneAtkPassiveSkill : MaterialAtkPassiveSkill
{
	/// <summary>
	/// Returned constant is cast to int by MaterialAtkPassiveSkill.Apply and compared with
	/// WeaponParam.Material.
	/// </summary>
	protected override SkillAttributes.MaterialTypeLimitation.Type type
	{
		get
		{
			return SkillAttributes.MaterialTypeLimitation.Type.Bone;
		}
	}
}

/// <summary>
/// Defence skill gated on Bone body equipment.
/// </summary>
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Bone)]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Defence)]
public class BoneDefPassiveSkill : MaterialDefPassiveSkill
{
	protected override SkillAttributes.MaterialTypeLimitation.Type type
	{
		get
		{
			return SkillAttributes.MaterialTypeLimitation.Type.Bone;
		}
	}
}

/// <summary>
/// Maximum HP skill gated on Bone head equipment.
/// </summary>
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Bone)]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.HP)]
public class BoneMaxHPPassiveSkill : MaterialMaxHPPassiveSkill
{
	protected override SkillAttributes.MaterialTypeLimitation.Type type
	{
		get
		{
			return SkillAttributes.MaterialTypeLimitation.Type.Bone;
		}
	}
}

/// <summary>
/// Attack skill gated on a Crystal weapon.
/// </summary>
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Crystal)]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Attack)]
public class CrystalAtkPassiveSkill : MaterialAtkPassiveSkill
{
	protected override SkillAttributes.MaterialTypeLimitation.Type type
	{
		get
		{
			return SkillAttributes.MaterialTypeLimitation.Type.Crystal;
		}
	}
}

/// <summary>
/// Defence skill gated on Crystal body equipment.
/// </summary>
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Crystal)]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Defence)]
public class CrystalDefPassiveSkill : MaterialDefPassiveSkill
{
	protected override SkillAttributes.MaterialTypeLimitation.Type type
	{
		get
		{
			return SkillAttributes.MaterialTypeLimitation.Type.Crystal;
		}
	}
}

/// <summary>
/// Maximum HP skill gated on Crystal head equipment.
/// </summary>
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Crystal)]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.HP)]
public class CrystalMaxHPPassiveSkill : MaterialMaxHPPassiveSkill
{
	protected override SkillAttributes.MaterialTypeLimitation.Type type
	{
		get
		{
			return SkillAttributes.MaterialTypeLimitation.Type.Crystal;
		}
	}
}

/// <summary>
/// Attack skill gated on a Darklight weapon.
/// </summary>
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Darklight)]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Attack)]
public class DarklightAtkPassiveSkill : MaterialAtkPassiveSkill
{
	protected override SkillAttributes.MaterialTypeLimitation.Type type
	{
		get
		{
			return SkillAttributes.MaterialTypeLimitation.Type.Darklight;
		}
	}
}

/// <summary>
/// Defence skill gated on Darklight body equipment.
/// </summary>
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Defence)]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Darklight)]
public class DarklightDefPassiveSkill : MaterialDefPassiveSkill
{
	protected override SkillAttributes.MaterialTypeLimitation.Type type
	{
		get
		{
			return SkillAttributes.MaterialTypeLimitation.Type.Darklight;
		}
	}
}

/// <summary>
/// Maximum HP skill gated on Darklight head equipment.
/// </summary>
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.HP)]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Darklight)]
public class DarklightMaxHPPassiveSkill : MaterialMaxHPPassiveSkill
{
	protected override SkillAttributes.MaterialTypeLimitation.Type type
	{
		get
		{
			return SkillAttributes.MaterialTypeLimitation.Type.Darklight;
		}
	}
}

/// <summary>
/// Attack skill gated on an Iron weapon.
/// </summary>
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Attack)]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Iron)]
public class IronAtkPassiveSkill : MaterialAtkPassiveSkill
{
	protected override SkillAttributes.MaterialTypeLimitation.Type type
	{
		get
		{
			return SkillAttributes.MaterialTypeLimitation.Type.Iron;
		}
	}
}

/// <summary>
/// Defence skill gated on Iron body equipment.
/// </summary>
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Iron)]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Defence)]
public class IronDefPassiveSkill : MaterialDefPassiveSkill
{
	protected override SkillAttributes.MaterialTypeLimitation.Type type
	{
		get
		{
			return SkillAttributes.MaterialTypeLimitation.Type.Iron;
		}
	}
}

/// <summary>
/// Maximum HP skill gated on Iron head equipment.
/// </summary>
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.HP)]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Iron)]
public class IronMaxHPPassiveSkill : MaterialMaxHPPassiveSkill
{
	protected override SkillAttributes.MaterialTypeLimitation.Type type
	{
		get
		{
			return SkillAttributes.MaterialTypeLimitation.Type.Iron;
		}
	}
}

/// <summary>
/// Base for material-limited attack skills: it wraps AttackBuffPassiveSkill.Apply in a
/// weapon-material test and leaves the buff itself to the parent.
/// </summary>
public abstract class MaterialAtkPassiveSkill : AttackBuffPassiveSkill
{
	/// <summary>
	/// Each subclass returns one enum member; Apply uses its integer value, so it must line up with
	/// the integer stored in the equipment's Material.
	/// </summary>
	protected abstract SkillAttributes.MaterialTypeLimitation.Type type { get; }

	/// <summary>
	/// Target, its Parameter and WeaponParam are dereferenced without checks, so all must be
	/// non-null when this is called.
	/// </summary>
	public override void Apply(Player target, SkillModel skill)
	{
		// Example: with type Iron, a player whose weapon Material equals (int)Iron gets the
		// parent's attack buff; any other weapon material skips base.Apply and the call does
		// nothing.
		if (target.Parameter.WeaponParam.Material == (int)type)
		{
			base.Apply(target, skill);
		}
	}
}

/// <summary>
/// Base for material-limited defence skills, testing the body slot before delegating to
/// DefenceBuffPassiveSkill.Apply.
/// </summary>
public abstract class MaterialDefPassiveSkill : DefenceBuffPassiveSkill
{
	protected abstract SkillAttributes.MaterialTypeLimitation.Type type { get; }

	public override void Apply(Player target, SkillModel skill)
	{
		// Only BodyParam is consulted; weapon and head materials have no effect on defence skills.
		if (target.Parameter.BodyParam.Material == (int)type)
		{
			base.Apply(target, skill);
		}
	}
}

/// <summary>
/// Base for material-limited maximum HP skills, testing the head slot before delegating to
/// MaxHPIncreasePassiveSkill.Apply.
/// </summary>
public abstract class MaterialMaxHPPassiveSkill : MaxHPIncreasePassiveSkill
{
	protected abstract SkillAttributes.MaterialTypeLimitation.Type type { get; }

	public override void Apply(Player target, SkillModel skill)
	{
		// A mismatch leaves the target untouched, because there is no else branch.
		if (target.Parameter.HeadParam.Material == (int)type)
		{
			base.Apply(target, skill);
		}
	}
}

/// <summary>
/// Attack skill gated on a Wood weapon.
/// </summary>
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Wood)]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Attack)]
public class WoodAtkPassiveSkill : MaterialAtkPassiveSkill
{
	protected override SkillAttributes.MaterialTypeLimitation.Type type
	{
		get
		{
			return SkillAttributes.MaterialTypeLimitation.Type.Wood;
		}
	}
}

/// <summary>
/// Defence skill gated on Wood body equipment.
/// </summary>
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Wood)]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Defence)]
public class WoodDefPassiveSkill : MaterialDefPassiveSkill
{
	protected override SkillAttributes.MaterialTypeLimitation.Type type
	{
		get
		{
			return SkillAttributes.MaterialTypeLimitation.Type.Wood;
		}
	}
}

/// <summary>
/// Maximum HP skill gated on Wood head equipment.
/// </summary>
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Wood)]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.HP)]
public class WoodMaxHPPassiveSkill : MaterialMaxHPPassiveSkill
{
	protected override SkillAttributes.MaterialTypeLimitation.Type type
	{
		get
		{
			return SkillAttributes.MaterialTypeLimitation.Type.Wood;
		}
	}
}

/// <summary>
/// Wood attack plus defence, checked on weapon and body.
/// </summary>
[SkillAttributes.PartyPassiveSkill]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Wood)]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Attack | SkillAttributes.StatusUp.Type.Defence)]
public class WoodAtkDefPartyPassiveSkill : MixedPassiveSkillBase
{
	public override Type[] mixTypes
	{
		get
		{
			return new Type[2]
			{
				typeof(WoodAtkPassiveSkill),
				typeof(WoodDefPassiveSkill)
			};
		}
	}
}

/// <summary>
/// All three Wood stat components; the attribute lists every flag they cover.
/// </summary>
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Attack | SkillAttributes.StatusUp.Type.HP | SkillAttributes.StatusUp.Type.Defence)]
[SkillAttributes.PartyPassiveSkill]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Wood)]
public class WoodAtkMaxHPDefPartyPassiveSkill : MixedPassiveSkillBase
{
	public override Type[] mixTypes
	{
		get
		{
			return new Type[3]
			{
				typeof(WoodAtkPassiveSkill),
				typeof(WoodMaxHPPassiveSkill),
				typeof(WoodDefPassiveSkill)
			};
		}
	}
}

/// <summary>
/// Wood attack plus maximum HP, checked on weapon and head.
/// </summary>
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Attack | SkillAttributes.StatusUp.Type.HP)]
[SkillAttributes.PartyPassiveSkill]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Wood)]
public class WoodAtkMaxHPPartyPassiveSkill : MixedPassiveSkillBase
{
	public override Type[] mixTypes
	{
		get
		{
			return new Type[2]
			{
				typeof(WoodAtkPassiveSkill),
				typeof(WoodMaxHPPassiveSkill)
			};
		}
	}
}

/// <summary>
/// Party marker over the Wood weapon-gated attack skill.
/// </summary>
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Attack)]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Wood)]
[SkillAttributes.PartyPassiveSkill]
public class WoodAtkPartyPassiveSkill : WoodAtkPassiveSkill
{
}

/// <summary>
/// Party marker over the Wood body-gated defence skill.
/// </summary>
[SkillAttributes.PartyPassiveSkill]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Wood)]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Defence)]
public class WoodDefPartyPassiveSkill : WoodDefPassiveSkill
{
}

/// <summary>
/// Wood maximum HP plus defence, checked on head and body.
/// </summary>
[SkillAttributes.PartyPassiveSkill]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Wood)]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.HP | SkillAttributes.StatusUp.Type.Defence)]
public class WoodMaxHPDefPartyPassiveSkill : MixedPassiveSkillBase
{
	public override Type[] mixTypes
	{
		get
		{
			return new Type[2]
			{
				typeof(WoodMaxHPPassiveSkill),
				typeof(WoodDefPassiveSkill)
			};
		}
	}
}

/// <summary>
/// Party marker over the Wood head-gated HP skill.
/// </summary>
[SkillAttributes.PartyPassiveSkill]
[SkillAttributes.MaterialTypeLimitation(SkillAttributes.MaterialTypeLimitation.Type.Wood)]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.HP)]
public class WoodMaxHPPartyPassiveSkill : WoodMaxHPPassiveSkill
{
}

/// <summary>
/// Pairs the move buff with the unrestricted maximum HP increase; neither component checks
/// material, and the StatusUp attribute carries only the HP flag.
/// </summary>
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.HP)]
[SkillAttributes.PartyPassiveSkill]
public class MaxHPAndMovePartyPassiveSkill : MixedPassiveSkillBase
{
	public override Type[] mixTypes
	{
		get
		{
			return new Type[2]
			{
				typeof(MoveBuffPassiveSkill),
				typeof(MaxHPIncreasePassiveSkill)
			};
		}
	}
}

/// <summary>
/// Quick movement plus the unrestricted maximum HP increase, again with only the HP flag declared.
/// </summary>
[SkillAttributes.PartyPassiveSkill]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.HP)]
public class MaxHPAndQuickPartyPassiveSkill : MixedPassiveSkillBase
{
	public override Type[] mixTypes
	{
		get
		{
			return new Type[2]
			{
				typeof(QuickMovePassiveSkill),
				typeof(MaxHPIncreasePassiveSkill)
			};
		}
	}
}

/// <summary>
/// Uses the plain MaxHPIncrease and DefenceBuff parents, not the material bases, so no equipment
/// slot is checked.
/// </summary>
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.HP | SkillAttributes.StatusUp.Type.Defence)]
[SkillAttributes.PartyPassiveSkill]
public class MaxHPDefPartyPassiveSkill : MixedPassiveSkillBase
{
	public override Type[] mixTypes
	{
		get
		{
			return new Type[2]
			{
				typeof(MaxHPIncreasePassiveSkill),
				typeof(DefenceBuffPassiveSkill)
			};
		}
	}
}

/// <summary>
/// Unrestricted maximum HP increase, marked as a party skill.
/// </summary>
[SkillAttributes.PartyPassiveSkill]
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.HP)]
public class MaxHPIncreasePartyPassiveSkill : MaxHPIncreasePassiveSkill
{
}

/// <summary>
/// Move buff with quick movement; this class declares no StatusUp attribute.
/// </summary>
[SkillAttributes.PartyPassiveSkill]
public class MoveAndQuickPartyPassiveSkill : MixedPassiveSkillBase
{
	public override Type[] mixTypes
	{
		get
		{
			return new Type[2]
			{
				typeof(MoveBuffPassiveSkill),
				typeof(QuickMovePassiveSkill)
			};
		}
	}
}

/// <summary>
/// Party marker over the move buff, with its behaviour inherited unchanged.
/// </summary>
[SkillAttributes.PartyPassiveSkill]
public class MoveBuffPartyPassiveSkill : MoveBuffPassiveSkill
{
}

/// <summary>
/// Party marker over regeneration.
/// </summary>
[SkillAttributes.PartyPassiveSkill]
public class RegenerationPartyPassiveSkill : RegenerationPassiveSkill
{
}

/// <summary>
/// Party marker over the skill point buff.
/// </summary>
[SkillAttributes.PartyPassiveSkill]
public class SkillPointBuffPartyPassiveSkill : SkillPointBuffPassiveSkill
{
}

/// <summary>
/// Party marker over the skill point regenerator.
/// </summary>
[SkillAttributes.PartyPassiveSkill]
public class SkillPointRegeneratorPartyPassiveSkill : SkillPointRegeneratorPassiveSkill
{
}

/// <summary>
/// Sling skill buff plus unrestricted maximum HP.
/// </summary>
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.HP)]
[SkillAttributes.PartyPassiveSkill]
public class SlingSkillAndMaxHPPartyPassiveSkill : MixedPassiveSkillBase
{
	public override Type[] mixTypes
	{
		get
		{
			return new Type[2]
			{
				typeof(SlingSkillBuffPassiveSkill),
				typeof(MaxHPIncreasePassiveSkill)
			};
		}
	}
}

/// <summary>
/// Sling skill buff plus move buff, with no StatusUp attribute.
/// </summary>
[SkillAttributes.PartyPassiveSkill]
public class SlingSkillAndMovePartyPassiveSkill : MixedPassiveSkillBase
{
	public override Type[] mixTypes
	{
		get
		{
			return new Type[2]
			{
				typeof(SlingSkillBuffPassiveSkill),
				typeof(MoveBuffPassiveSkill)
			};
		}
	}
}

/// <summary>
/// Sling skill buff plus the unrestricted attack buff, so no weapon material is required.
/// </summary>
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Attack)]
[SkillAttributes.PartyPassiveSkill]
public class SlingSkillAndAtkPartyPassiveSkill : MixedPassiveSkillBase
{
	public override Type[] mixTypes
	{
		get
		{
			return new Type[2]
			{
				typeof(SlingSkillBuffPassiveSkill),
				typeof(AttackBuffPassiveSkill)
			};
		}
	}
}

/// <summary>
/// Sling skill buff plus the unrestricted defence buff, so no body material is required.
/// </summary>
[SkillAttributes.StatusUp(SkillAttributes.StatusUp.Type.Defence)]
[SkillAttributes.PartyPassiveSkill]
public class SlingSkillAndDefPartyPassiveSkill : MixedPassiveSkillBase
{
	public override Type[] mixTypes
	{
		get
		{
			return new Type[2]
			{
				typeof(SlingSkillBuffPassiveSkill),
				typeof(DefenceBuffPassiveSkill)
			};
		}
	}
}

/// <summary>
/// Sling skill buff plus quick movement.
/// </summary>
[SkillAttributes.PartyPassiveSkill]
public class SlingSkillAndQuickPartyPassiveSkill : MixedPassiveSkillBase
{
	public override Type[] mixTypes
	{
		get
		{
			return new Type[2]
			{
				typeof(SlingSkillBuffPassiveSkill),
				typeof(QuickMovePassiveSkill)
			};
		}
	}
}

/// <summary>
/// Party marker over the sling skill buff, with its behaviour inherited unchanged.
/// </summary>
[SkillAttributes.PartyPassiveSkill]
public class SlingSkillBuffPartyPassiveSkill : SlingSkillBuffPassiveSkill
{
}
