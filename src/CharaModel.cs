using System;
using System.Collections.Generic;

/// <summary>
/// One of the user's characters: its look and the equipment it wears.
/// </summary>
[Serializable]
public class CharaModel
{
	public int id;
	public string name;
	public AvatarModel avatar;
	public WeaponModel weapon;
	public HeadModel head;
	public BodyModel body;
	public AccessoryModel accessory;
}
