/*
 * Supplies plant-specific sound keys from the owner's PlantSEParameter for idle, damage and death,
 * plus an eat sound. Init must run before these are used, because it caches the owner cast to
 * Plant.
 */
using UnityEngine;

public class Logic_Plant_Sound : Logic_Monster_Sound
{
	private Plant owner_plant;

    public override void Init(CharacterParameter parameter)
    {
        base.Init(parameter);
        owner_plant = (Plant)Owner;
    }

    protected override string IdleSE
    {
        get { return owner_plant.SEParam.Plant_Idle; }
    }

    protected override string DamageSE
    {
        get { return owner_plant.SEParam.Plant_Damage; }
    }

	protected override string DieSE
	{
		get { return owner_plant.SEParam.Plant_Die; }
	}

    public void EatSE()
    {
        PlaySE(owner_plant.SEParam.Plant_Eat);
    }
}
