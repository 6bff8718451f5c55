/*
 * Holds a weapon, its rarity and a list of rates; points returns that same list, not a copy.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class WeaponSkillPointsModel{
	public int weapon;
	public int rarity;
	public List<float> rates;
	public List<float> points {
		get {
			return rates;
		}
	}
};
