/*
 * Spread boomerang that fires five projectiles, 72 degrees apart.
 */
using UnityEngine;

public class SlingSkill_FiveSpreadBoomerang : SlingSkill_SpreadBoomerang
{
	protected override int COUNT { get { return 5; } }
}
