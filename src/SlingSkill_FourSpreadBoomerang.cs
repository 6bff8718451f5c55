/*
 * Spread boomerang that fires four projectiles, 90 degrees apart.
 */
using UnityEngine;

public class SlingSkill_FourSpreadBoomerang : SlingSkill_SpreadBoomerang
{
	protected override int COUNT { get { return 4; } }
}
