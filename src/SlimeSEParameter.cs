/*
 * Slime sound paths, resolved by the base SEParameter.GetClip under "SE".
 */
using UnityEngine;

public class SlimeSEParameter : SEParameter
{
	public string Slime_Idle;
	public string Slime_Damage;
	public string Slime_Die;
	public string Slime_Attack;
}
