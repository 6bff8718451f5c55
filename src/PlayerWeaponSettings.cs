/*
 * Derives the weapon level from the owning Player's weapon rarity, fetched in Awake: LE, S and SS
 * give High, and every other rarity gives Low.
 */
using UnityEngine;

public class PlayerWeaponSettings : WeaponSettings
{
	private Player _owner;

	public override WeaponLevel WeaponLevel
	{
		get
		{
			switch (_owner.Parameter.WeaponParam.Rarity)
			{
			case RARITY_TYPE.LE:
				return global::WeaponLevel.High;
			case RARITY_TYPE.S:
			case RARITY_TYPE.SS:
				return global::WeaponLevel.High;
			default:
				return global::WeaponLevel.Low;
			}
		}
	}

	private void Awake()
	{
		_owner = GetComponent<Player>();
	}
}
